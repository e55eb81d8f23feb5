using UnityEngine;

namespace MiniGame2 {

public class KnightAttack : MonoBehaviour {
	void OnTriggerEnter2D (Collider2D other) {
		// Only colliders carrying EnemyVertical are hit and anything else is ignored.
		if ( other.gameObject.GetComponent<EnemyVertical>() != null ) {
			other.gameObject.GetComponent<EnemyVertical>().Hit();
		}
	}
}
}
