/*
 * A walker that moves along its local x at speed and hurts the player through the base class. It
 * turns around on side contacts. Hit plays the attack sound, freezes its physics and collider, and
 * starts the die animation. Only HitDone destroys the object.
 */
using UnityEngine;

public class EnemyVertical : EnemyBaseVertical {

	// Speed
	public float speed;
	// Animation
	private Animator animator;
	
	private const string ANIM_TRIGGER_DIE = "die";
	private GameControllerVertical gameController;
	
	void Start () {
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameControllerVertical>();
		animator = GetComponent<Animator>();
	}
	
	void Update () {
		transform.Translate(Vector2.right * speed * Time.deltaTime);
	}
	
	protected override void OnCollisionEnter2D (Collision2D other) {
		base.OnCollisionEnter2D(other);
		
		if( other.gameObject.tag != "Enemy" ) {
			// A contact whose normal y is exactly 1 does not reverse it, as with resting on a
			// floor. Any other non-enemy contact flips both speed and sprite scale.
			if( other.contacts[0].normal.y != 1)
			{
				speed *= -1;
				Vector3 theScale = transform.localScale;
				theScale.x *= -1;
				transform.localScale = theScale;
			}
		}
	}
	
	public virtual void Hit () {
		Debug.Log("enemy die");
		gameController.StartCoroutine( gameController.SetSound(gameController.attackSound) );
		// Making it kinematic and disabling the collider stops further collisions and hits while
		// the die animation plays.
		GetComponent<Rigidbody2D>().isKinematic = true;
		GetComponent<BoxCollider2D>().enabled = false;
		speed = 0;
		animator.SetTrigger(ANIM_TRIGGER_DIE);
	}
	
	public void HitDone () {
		Destroy(gameObject);
	}
}
