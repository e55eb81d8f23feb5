/*
 * Base for hazards. It caches the Player-tagged object in Awake and calls Hit on the
 * KnightVertical of any player it collides with.
 */
using UnityEngine;

public class EnemyBaseVertical : MonoBehaviour {

	protected GameObject player;

	void Awake () {
		player = GameObject.FindGameObjectWithTag("Player");
	}
	
	protected virtual void OnCollisionEnter2D (Collision2D other) {
		if( other.gameObject.tag == "Player" ) {
			other.gameObject.GetComponent<KnightVertical>().Hit();
		}
	}
}
