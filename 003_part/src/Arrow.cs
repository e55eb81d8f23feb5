/*
 * A projectile trigger that logs each contact. On touching an object tagged PlayerCollision, it
 * calls WasHit on that object's parent's KnightHit with itself, 1 and false, then destroys its own
 * parent.
 */
#pragma warning disable 168, 219, 414
public class Arrow : UnityEngine.MonoBehaviour {
	public virtual void Awake() {
	}
	
	public virtual void Update() {
	}
	
	public virtual void OnTriggerEnter2D(UnityEngine.Collider2D other) {
		UnityEngine.Debug.Log("HIT " + other.gameObject.name);
		if (other.gameObject.tag == "PlayerCollision") {
			// If the parent has no KnightHit, the call is skipped but the arrow is still
			// destroyed.
			if ((KnightHit)other.gameObject.transform.parent.GetComponent(typeof(KnightHit))) {
				((KnightHit)other.gameObject.transform.parent.GetComponent(typeof(KnightHit))).WasHit(gameObject, 1, false);
			}
			Destroy(transform.parent.gameObject);
		}
	}
	
	public virtual void Main() {
	}
	
	public UnityEngine.GameObject controller;
	
	public UnityEngine.BoxCollider2D colliderIgnore;
	
	UnityEngine.Rigidbody arrowRigidbody;
}
