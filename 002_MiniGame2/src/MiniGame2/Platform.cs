/*
 * Switches off the platform's solid collider while a non-trigger BoxCollider2D is inside this
 * trigger, and back on when it leaves. Entering colliders must carry a BoxCollider2D.
 */
using UnityEngine;

namespace MiniGame2 {
	public class Platform : MonoBehaviour {

		public BoxCollider2D collider;

		void OnTriggerEnter2D (Collider2D other) {
			if ( ! other.GetComponent<BoxCollider2D>().isTrigger ) {
				collider.enabled = false;
			}
		}

		void OnTriggerExit2D (Collider2D other) {
			if ( ! other.GetComponent<BoxCollider2D>().isTrigger ) {
				collider.enabled = true;
			}
		}
	}
}
