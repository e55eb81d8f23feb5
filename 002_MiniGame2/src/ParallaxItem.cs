using UnityEngine;

/// <summary>
/// A background item of the arcade. It records where it starts, and ResetPosition puts it back
/// there when the camera returns.
/// </summary>
public class ParallaxItem : MonoBehaviour {

	private Vector3 startPosition;

	void Start () {
		startPosition = transform.position;
	}

	public void ResetPosition () {
		transform.position = startPosition;
	}
}
