/*
 * Anything that collides is destroyed, except the player, whose KnightVertical is told it was hit.
 */
using UnityEngine;

public class DeathZoneVertical : MonoBehaviour {

	void OnCollisionEnter2D (Collision2D other) {
		if ( other.gameObject.tag == "Player" ) {
			other.gameObject.GetComponent<KnightVertical>().Hit();
		} else {
			Destroy(other.transform.gameObject);
		}
	}
}
