/*
 * Makes the camera follow the object tagged Player, found by tag on the first frames where it
 * exists. X is clamped between the LimitLeft and LimitRight transforms, Y follows the player
 * exactly, and Z keeps the camera's own depth. GoBack stops following, resets every parallax item
 * and glides the camera back to where it started. The speed is chosen so the trip always lasts
 * goBackDuration. Following resumes only when the camera has arrived.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CameraControllerVertical : MonoBehaviour {

	public ParallaxItem[] parallaxItems;
	public GameObject levelRoot;
	public GameObject cameraEnd;
	public float goBackDuration;

	private Vector2 initialBottomLeftCorner;
	private Vector3 initialPosition;
	public float cameraRightLimitX;

	private GameObject player;
	private SpriteRenderer spriteRenderer;
	private float playerLimitX;
	private bool isActive = true;

	public float OffsetX;
	public float OffsetY;

	void Start () {
		initialPosition = transform.position;
		// The screen's bottom-right corner in world space is the camera's right edge. Its distance
		// from the camera centre is half the view width. Example: camera at x 0 with the edge at
		// 8.9 and cameraEnd at 100 gives a limit of 91.1.
		Vector2 bottomRightCorner = (Vector2) Camera.main.ScreenToWorldPoint( new Vector2(Screen.width, 0));
		float cameraWidth = Mathf.Abs(bottomRightCorner.x - transform.position.x);
		cameraRightLimitX = cameraEnd.transform.position.x - cameraWidth;
	}
	
	void Update () {
		if ( player == null ) {
			player = GameObject.FindGameObjectWithTag("Player");
			if ( player != null ) {
				spriteRenderer = player.GetComponentInChildren<SpriteRenderer>();
			}
		} else if ( isActive ) {
			transform.position = new Vector3(Mathf.Clamp(player.transform.position.x,LimitLeft.position.x,LimitRight.position.x), player.transform.position.y,transform.position.z);
		}
	}

	public void GoBack () {
		isActive = false;
		StartCoroutine(CoGoBack());
	}

	private IEnumerator CoGoBack () {
		// Parallax reset
		for ( int i = 0; i < parallaxItems.Length; i++ ) {
			parallaxItems[i].ResetPosition();
		}

		float distance = Vector3.Distance(transform.position, initialPosition);
		// Speed is distance over duration, so 10 units with a goBackDuration of 2 moves 5 units
		// per second.
		float delta = distance/goBackDuration;
		// MoveTowards never overshoots, so the position ends up exactly equal to initialPosition
		// and the loop ends.
		while ( transform.position != initialPosition ) {
			transform.position = Vector3.MoveTowards(transform.position,initialPosition,Time.deltaTime*delta);
			yield return null;
		}
		isActive = true;
	}
	public Transform LimitLeft;
	public Transform LimitRight;
}
