/*
 * Marks the parent knight grounded while touching Ground or Wall triggers, allowing a new jump
 * once it is not rising. Leaving any trigger clears grounded.
 */
using UnityEngine;

public class KnightFoot : MonoBehaviour {

	private KnightVertical knight;

	void Awake () {
		knight = GetComponentInParent<KnightVertical>();
	}

	void OnTriggerStay2D (Collider2D other) {
		if ( other.tag == "Ground" || other.tag == "Wall" ) {
			knight.isGrounded = true;
			if ( knight.rigidbody2D.velocity.y <= 0 ) {
				knight.hasJumped = false;
			}
		}
	}

	void OnTriggerExit2D (Collider2D other) {
		knight.isGrounded = false;
	}
}
