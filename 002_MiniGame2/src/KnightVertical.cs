using UnityEngine;

/// <summary>
/// Input is read in Update and physics is applied in FixedUpdate. While isDead or isAttacking is
/// set, no input is read at all.
/// </summary>
public class KnightVertical : MonoBehaviour {

	#region Variables
	private KnightAnimationVertical knightAnimation; // -> Animation for Knight (Scripted)

	public GameControllerVertical gameController;

	// Buttons and input
	public string buttonWalk;
	public string buttonJump;
	public string buttonAttack;
	private bool isFacingRight = true;
	// Movement and Jump
	public float speed; // -> Character movement speed
	private float actualSpeed;
	private float inputHorizontal;
	private float minHorzInput = 0.5f;
	public bool wallBump = false;
	public float wallBumpSide = 0; // -> Right side +, left -
	public float jumpForce; // -> Jump force added each step (keep adding until jumpForceMax is reached)
	public float jumpForceMax; // -> Max jump force to reach
	public float jumpMinFactor; // -> Factor used with jumpForceMax to set a min value in jump
	private float jumpTotalForce = 0f;
	public bool isJumping = false; // -> Is jump held?
	public bool hasJumped = false; // -> To prevent 2-step jump
	// Ground detection
	public LayerMask layerMask;
	private bool jump;
	private float rayLength = 0.7f;
	public bool isGrounded;
	private Vector2 jumpVelocity;
	private float jumpAxis;
	private RaycastHit2D hit;
	// Attack
	public bool isAttacking = false; // -> Are we attacking with the sword?
	// Death
	public bool isDead = false; // -> Are we dead?
	private Vector2 initialPosition = Vector2.zero; // -> Initial position (saved at start)
	// Collider
	private BoxCollider2D boxCollider;
	public bool isInvincible;
	#endregion

	#region Mono
	void Awake () {
		// Get KnightAnimation component (if not added it will be null)
		knightAnimation = GetComponentInChildren<KnightAnimationVertical>();
		boxCollider = GetComponent<BoxCollider2D>();
	}

	void Start () {
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameControllerVertical>();
		StartGame();
	}
	#endregion

	#region Game Actions
	public void StartGame () {
		Debug.Log("StartGame");
		isAttacking = false;
		isJumping = false;
		wallBump = false;
		isGrounded = true;
		actualSpeed = 0;
		// A zero initialPosition means no spawn point has been stored yet. The first call records
		// the spawn and later calls move back to it. A spawn exactly at the world origin is stored
		// again on every call.
		if ( initialPosition == Vector2.zero ) {
			initialPosition = transform.position;
		} else {
			transform.position = initialPosition;
		}
		isDead = false;
	}

	public void ExitGame () {
		Debug.Log("ExitGame");
	}
	#endregion

	#region Update and Input
	void Update () {
		if ( !isDead && !isAttacking ) {
			// Read Input
			inputHorizontal = Input.GetAxisRaw(buttonWalk);
			// Apply sign only if there is movement
			if (inputHorizontal < -minHorzInput || inputHorizontal > minHorzInput)
			{
				actualSpeed = Mathf.Sign(inputHorizontal) * speed;
				UpdateDirection(inputHorizontal);
			}
			else
			{
				actualSpeed = 0;
			}
			// Jumping is allowed on the ground, and also in the air before any jump has been used,
			// for example after walking off a ledge.
			if ( isGrounded || (!isGrounded && !hasJumped ) ) {
				// Velocity Knight Walk Animation -> Always positive values
				knightAnimation.SetVelocityHorz(Mathf.Abs(actualSpeed));
				knightAnimation.SetVelocityVert(0);
				if ( Input.GetButtonDown(buttonJump) ) {
					Debug.Log("JUMP!!!");
					StartCoroutine( gameController.SetSound(gameController.jumpSound) );
					hasJumped = true;
					isJumping = true;
				}
			} else {				
				knightAnimation.SetVelocityHorz(0);
				if (!isAttacking)
				knightAnimation.SetVelocityVert(rigidbody2D.velocity.y);
			}
			// Releasing the button stops the held boost, but FixedUpdate may still add force up to
			// the minimum jump.
			if ( isJumping && Input.GetButtonUp(buttonJump) ) { // We reached to max height
				isJumping = false;
			}
			// Attack
			if ( Input.GetButtonDown(buttonAttack) ) {
				isAttacking = true;
				// Horizontal velocity is zeroed at the start of the swing. FixedUpdate then leaves
				// it alone while the knight is grounded and attacking.
				rigidbody2D.velocity = new Vector2(0,rigidbody2D.velocity.y);
				knightAnimation.Attack();
			}

			// Kill Zone
			if ( transform.localPosition.y < 0) {
				Hit ();
			}
		}
	}

	public void AttackDone () {
		isAttacking = false;
	}

	void FixedUpdate () {
		// A grounded attack freezes horizontal control, but an airborne attack keeps applying the
		// last speed.
		if (!isAttacking || (isAttacking && !isGrounded))
		{
			// At a wall, speed is applied only when it points away from the wall. With
			// wallBumpSide +1 (wall on the right), only negative speed passes.
			if (!wallBump ||
				(wallBump && wallBumpSide > 0 && actualSpeed < 0) ||
				(wallBump && wallBumpSide < 0 && actualSpeed > 0) )
			{
				rigidbody2D.velocity = new Vector2(actualSpeed, rigidbody2D.velocity.y);
			}
		}

		// While the button is held, each physics step adds one jumpForce impulse until the total
		// reaches jumpForceMax. With force 2 and max 10 that is 5 impulses.
		if ( isJumping ) { // AddForce method
			if ( jumpTotalForce < jumpForceMax ) {
				rigidbody2D.AddForce(Vector2.up * jumpForce, ForceMode2D.Impulse);
				jumpTotalForce += jumpForce;
			}
		} else { // Ease Jump
			// A short tap is topped up to jumpForceMax * jumpMinFactor. With 10 * 0.4 = 4 and
			// force 2, a tap still gets 2 impulses.
			if ( jumpTotalForce > 0 && jumpTotalForce < (jumpForceMax * jumpMinFactor) ) { // We reached a minimum jump
				rigidbody2D.AddForce(Vector2.up * jumpForce, ForceMode2D.Impulse); // Simulate one more step
				jumpTotalForce += jumpForce;
			} else {
				// The total resets only after release, so the next press starts from zero.
				jumpTotalForce = 0; // Restart force
			}
		}
	}
	#endregion

	#region Auxiliary methods
	private void UpdateDirection (float inputHorizontal) {
		Vector3 theScale = transform.localScale;
		// Flip object on the X axis when we press left or right
		if ( inputHorizontal > 0) {
			transform.localScale = new Vector3(1,theScale.y,theScale.z);
		} else {
			transform.localScale = new Vector3(-1,theScale.y,theScale.z);
		}
	}

	void OnCollisionStay2D(Collision2D other) {
		for (int i=0; i<other.contacts.Length; i++) {
			// Only an exactly horizontal normal sets wallBump here, while exit clears it on any
			// nonzero x.
			if (Mathf.Abs(other.contacts[i].normal.x) == 1) {
				wallBump = true;
			}
		}
	}

	void OnCollisionExit2D(Collision2D other) {
		for (int i=0; i<other.contacts.Length; i++) {
			if (other.contacts[i].normal.x != 0) { // Horizontal
				wallBump = false;
			}
		}
	}
	#endregion

	#region Death
	/// <summary>
	/// Ignored while invincible or already dead, so each life ends once.
	/// </summary>
	public void Hit () {
		if (!isInvincible && !isDead) {
			// Don't get hit twice
			isDead = true;	
			actualSpeed = 0;
			knightAnimation.Die();
		}
	}

	/// <summary>
	/// Restores the spawn state before reporting the death, then clears the animation triggers.
	/// </summary>
	public void DieDone () {
		Debug.Log("DieDone");
		isAttacking = false;
		isJumping = false;
		wallBump = false;
		isGrounded = true;
		actualSpeed = 0;
		transform.position = initialPosition;
		isDead = false;

		// Looked up again in case Start has not yet set the controller.
		if ( !gameController ) {
			gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameControllerVertical>();
		}

		gameController.PlayerDied();

		knightAnimation.ResetTriggers();
	}
	#endregion

	#region Interactions
	/// <summary>
	/// Sets isDead without the death animation, which blocks input and makes Hit return early.
	/// </summary>
	public void StopPlayer () {
		Debug.Log("StopPlayer");
		isAttacking = false;
		isJumping = false;
		wallBump = false;
		isGrounded = true;
		actualSpeed = 0;
		knightAnimation.SetVelocityHorz(Mathf.Abs(actualSpeed));
		knightAnimation.SetVelocityVert(0);
		isDead = true;
	}

	public void ActivePlayer () {
		Debug.Log("ActivePlayer");
		isAttacking = false;
		isJumping = false;
		wallBump = false;
		isGrounded = true;
		actualSpeed = 0;
		// Unlike StopPlayer, this tolerates a missing KnightAnimation.
		if ( knightAnimation ) {
			knightAnimation.SetVelocityHorz(Mathf.Abs(actualSpeed));
			knightAnimation.SetVelocityVert(0);
		}
		isDead = false;
	}
	#endregion
}
