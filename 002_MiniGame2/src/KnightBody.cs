/*
 * While touching a Wall-tagged trigger, it tells the parent KnightVertical a wall is beside it and
 * on which side (+1 right, -1 left). Leaving any trigger clears the flag.
 */
using UnityEngine;

public class KnightBody : MonoBehaviour {

	private KnightVertical knight;

	void Awake () {
		knight = GetComponentInParent<KnightVertical>();
	}

	void OnTriggerStay2D (Collider2D other) {
		if ( other.tag == "Wall" ) {
			if ( other.transform.position.x > transform.position.x ) {
				knight.wallBumpSide = 1;
			} else {
				knight.wallBumpSide = -1;
			}
			knight.wallBump = true;
		}
	}

	void OnTriggerExit2D (Collider2D other) {
		knight.wallBump = false;
	}
}
