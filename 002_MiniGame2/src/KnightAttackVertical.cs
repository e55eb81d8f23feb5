/*
 * Calls Hit on any EnemyVertical whose collider enters this trigger.
 */
using UnityEngine;

public class KnightAttackVertical : MonoBehaviour {

	void OnTriggerEnter2D (Collider2D other) {
		if ( other.gameObject.GetComponent<EnemyVertical>() != null ) {
			other.gameObject.GetComponent<EnemyVertical>().Hit();
		}
	}
}
