/*
 * Deals area damage to the knight when the head's ray touches a player collider. It passes the
 * horizontal distance from the ray's left edge and the side the player is on, then reports the hit
 * to BossHead so RayDone skips the crystal rays.
 */
using UnityEngine;

[System.Serializable]
public class BossHeadRay : MonoBehaviour {
    public BossHead head;
    public float damage;
    
    public virtual void OnTriggerEnter2D(Collider2D other) {
	    if (other.transform.parent != null) {
            if (other.transform.parent.tag == "Player") { 
                if ((KnightHit)other.transform.GetComponentInParent(typeof(KnightHit)) != null) {
                    float dist = -1;
                    var circleCollider = (CircleCollider2D)GetComponent(typeof(CircleCollider2D));
                    
                    // Measured from the collider's left bound: bounds.min.x of -3 and a player x
                    // of 1 give 4.
                    dist = other.transform.position.x - circleCollider.bounds.min.x;
                    
                    var isLeft = true;
                    
                    // isLeft stays true when the player is at or left of the ray's centre.
                    if (other.transform.position.x > transform.position.x) {
                        isLeft = false;
                    }
                    
                    ((KnightHit)other.transform.GetComponentInParent(typeof(KnightHit))).InsideAreaDamage(gameObject, (int)damage, dist, isLeft);
                    
                    head.PlayerHit(true);
                }
            }
	    }
    }
}
