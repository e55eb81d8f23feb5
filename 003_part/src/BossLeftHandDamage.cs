/*
 * Applies a heavy hit to the knight whose player-tagged parent the hand's trigger touches; the
 * float damage is truncated, so 7.9 deals 7.
 */
using UnityEngine;

[System.Serializable]
public class BossLeftHandDamage : MonoBehaviour {
    public float damage;
    
    public virtual void OnTriggerEnter2D(Collider2D other) {
	    if (other.transform.parent != null) {
            if (other.transform.parent.tag == "Player") { 
                if ((KnightHit)other.transform.GetComponentInParent(typeof(KnightHit)) != null) {
                    ((KnightHit)other.transform.GetComponentInParent(typeof(KnightHit))).WasHit(gameObject, (int)damage, true);
                }
            }
	    }
    }
}
