#pragma warning disable 168, 219, 414
public class Arrow : UnityEngine.MonoBehaviour {
	public virtual void Awake() {
	}
	
	public virtual void Update() {
	}
	
	public virtual void OnTriggerEnter2D(UnityEngine.Collider2D other) {
		UnityEngine.Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition("HIT ", ((UnityEngine.Object)((UnityEngine.Component)other).gameObject).name));
		// Only the PlayerCollision object counts. KnightHit is looked up on its parent, and the
		// arrow's parent object is destroyed even when no KnightHit is found.
		if (((UnityEngine.Component)other).gameObject.tag == "PlayerCollision") {
			if ((bool)((KnightHit)((UnityEngine.Component)((UnityEngine.Component)other).gameObject.transform.parent).GetComponent(typeof(KnightHit)))) {
				((KnightHit)((UnityEngine.Component)((UnityEngine.Component)other).gameObject.transform.parent).GetComponent(typeof(KnightHit))).WasHit(((UnityEngine.Component)this).gameObject, 1, false);
			}
			UnityEngine.Object.Destroy((UnityEngine.Object)((UnityEngine.Component)((UnityEngine.Component)this).transform.parent).gameObject);
		}
	}
	
	public virtual void Main() {
	}
	
	public UnityEngine.GameObject controller;
	
	public UnityEngine.BoxCollider2D colliderIgnore;
	
	UnityEngine.Rigidbody arrowRigidbody;
}
