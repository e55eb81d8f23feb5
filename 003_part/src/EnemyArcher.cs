/*
 * Drives a 2D archer enemy as a frame-by-frame state machine. Update first turns the signed
 * currentSpeed toward currentTargetPosition, then runs the handler for the current state: patrol,
 * load, shoot or search. Movement only ever changes x, and facing is stored as the sign of
 * localScale.x. Loading, shooting and hit reactions park the machine in NONE until the public
 * LoadDone, ShootDone or HitDone is called, and that call picks the next state. Timed pauses run
 * as coroutines, and each path that cancels them with StopAllCoroutines also clears the wait flags
 * and resumes the animation those coroutines would have restored.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EnemyArcher : EnemyBase, ICombatable {
	/// <summary>
	/// NONE makes Update skip all per-frame handlers, which holds the archer still while a load,
	/// shot or hit animation plays.
	/// </summary>
	public enum EnemyState { NONE, PATROL, LOAD, SHOOT, SEARCH }
	public enum EnemyDirection { LEFT, RIGHT }
	public EnemyArcherAnimation enemyAnimation;
	public AudioEffectsComponent audioController;
	public GameObject[] waypoints;
	/// <summary>
	/// Set when there are no waypoints or when the player entered the overhead box. LOAD and SHOOT
	/// then keep the archer in place and test the overhead box instead of shootRange, and they
	/// return it to PATROL once the player leaves that box.
	/// </summary>
	private bool isSentinel;
	public EnemyDirection sentinelDirection;
	public float health = 100;
	public float damage = 10;
	public float patrolSpeed = 1;
	public float runSpeed = 3;
	public float walkBackwardsSpeed = 1;
	/// <summary>
	/// Range sizes are the full width and height of a box centred on the archer, so (10, 2) means
	/// the player must be under 5 units away horizontally and under 1 unit vertically.
	/// </summary>
	public Vector2 shootRange = new Vector2(10, 2);
	public Vector2 closeRange = new Vector2(3, 2);
	public Vector2 heightRange = new Vector2(2, 2);
	/// <summary>
	/// Offset of the overhead box's centre from the archer. With the defaults the box spans x
	/// within 1 unit and y from 2 to 4 units above.
	/// </summary>
	public Vector2 heightRangePosition = new Vector2(0, 3);
	public float patrolWaitMin = 1;
	public float patrolWaitMax = 3;
	public float searchWaitMin = 1;
	public float searchWaitMax = 3;
	public float shootWaitMin = 1;
	public float shootWaitMax = 2;
	public float hitEffectAmount = 0.3f;
	public float hitEffectDuration = 0.2f;
	public GameObject arrow;
	public GameObject arrowOrigin;
	public float arrowForce = 1;
	public BoxCollider2D bodyCollider;
	private float MIN_REACH_DISTANCE;
	private GameObject player;
	private GameObject playerBody;
	private EnemyHealth enemyHealthSprite;
	private EnemyState currentState;
	/// <summary>
	/// Starts at 0, so the first EnterPatrol heads to waypoint 1. With three waypoints the order is
	/// 1, 2, 0, 1, and with one waypoint the index stays 0.
	/// </summary>
	private int currentWaypoint;
	/// <summary>
	/// Only its x matters for movement. UpdateSpeed, UpdateDirection and the reach checks all
	/// compare against it.
	/// </summary>
	private Vector2 currentTargetPosition;
	private Vector2 initialPosition;
	private Vector2 playerLastSeenPosition;
	private float currentSpeed;
	/// <summary>
	/// Never cleared in this class. From the moment it is set, the range checks ignore which way
	/// the archer faces.
	/// </summary>
	private bool playerSeen;
	private bool isPatrolWaiting;
	private bool isSearchWaiting;
	private bool isShootWaiting;
	private bool isShooting;
	private bool isHit;
	private bool isDead;
	private bool isGone;
	
	// Constructor
	public EnemyArcher() {
		MIN_REACH_DISTANCE = .1f;
	}
	
	// Unity Functions
	public virtual void Awake() {
		player = GameObject.FindGameObjectWithTag("Player");
		// Arrows aim at this child's position, while every range check uses the player's root
		// transform.
		playerBody = player.transform.Find("PlayerCollision").gameObject;
	}
	
	public virtual void Start () {
		enemyHealthSprite = (EnemyHealth)GetComponentInChildren(typeof(EnemyHealth));
		if(enemyHealthSprite != null) {
			enemyHealthSprite.Show(false);
			enemyHealthSprite.SetMaxHealth(health);
		}
		// The sentinel patrol returns here when the archer has no waypoints.
		initialPosition = transform.position;
		EnterPatrol();
	}
	
	public virtual void Update () {
		// Runs before the state handler, so the x step taken this frame already points toward the
		// newest target.
		UpdateSpeed();
		switch(currentState) {
		case EnemyState.NONE: break;
		case EnemyState.PATROL: PatrolUpdate(); break;
		case EnemyState.LOAD: LoadUpdate(); break;
		case EnemyState.SHOOT: ShootUpdate(); break;
		case EnemyState.SEARCH: SearchUpdate(); break;
		}
	}
	
	// State Functions:
	
	// PATROL State
	public virtual void EnterPatrol() {
		DebugMessage("Enter Patrol");
		enemyAnimation.Idle();
		enemyAnimation.Run(false);
		isPatrolWaiting = false;
		isSentinel = false;
		if(waypoints != null && waypoints.Length > 0) {
			if(currentWaypoint < waypoints.Length - 1) {
				currentWaypoint++;
			} else {
				currentWaypoint = 0;
			}
			currentTargetPosition = waypoints[currentWaypoint].transform.position;
		} else {
			isSentinel = true;
			// A player already spotted keeps the current facing instead of snapping back to the
			// sentinel's direction.
			if(!playerSeen) SetDirection(sentinelDirection);
			currentTargetPosition = initialPosition;
		}
		SetSpeed(patrolSpeed);
		UpdateDirection(false);
		currentState = EnemyState.PATROL;
	}
	
	private void PatrolUpdate() {
		if(!isPatrolWaiting) {
			float side = Mathf.Sign(transform.position.x - currentTargetPosition.x);
			float newX = transform.position.x + (currentSpeed * Time.deltaTime); // 1 = uniform speed
			transform.position = new Vector3(newX, transform.position.y, transform.position.z);
			
			// PatrolWait sets isPatrolWaiting at once, so this branch runs only one frame per
			// waypoint. A step that carries the archer past the target also counts as reaching it.
			if(Mathf.Abs(transform.position.x - currentTargetPosition.x) < MIN_REACH_DISTANCE || Mathf.Sign(newX - currentTargetPosition.x) != side) {
				if(!isSentinel) {
					StartCoroutine(PatrolWait());
				} else {
					// With no PatrolWait to set isPatrolWaiting, a sentinel at its start point
					// re-enters this branch every frame, holding speed zero and the sentinel
					// direction.
					SetSpeed(0);
					SetDirection(sentinelDirection);
					// do nothing
				}
			}
		}
			
		if(IsPlayerWithinRange(shootRange)) {
			DebugMessage("Player is in View Range");
			isSentinel = false;
			if(!playerSeen) playerSeen = true;
			// Cancels a running PatrolWait so it cannot call EnterPatrol after loading has begun,
			// and a ShootWait left running by a sentinel's return to patrol, whose pause ends here.
			StopAllCoroutines();
			isShootWaiting = false;
			enemyAnimation.Resume();
			EnterLoad();
		}
		// Checked after the shoot-range test, so when both hold, isSentinel ends up true and the
		// archer fires from where it stands.
		if(IsPlayerInsideHeightRange())  {
			DebugMessage("Player is inside Height Range");
			isSentinel = true;
			if(!playerSeen) playerSeen = true;
			StopAllCoroutines();
			isShootWaiting = false;
			enemyAnimation.Resume();
			EnterLoad();
		}
	}
	
	// Wait for a given time before heading towards next waypoint
	
	private IEnumerator PatrolWait() {
		DebugMessage("Patrol Wait");
		isPatrolWaiting = true;
		SetSpeed(0);
		
		yield return new WaitForSeconds(Random.Range(patrolWaitMin, patrolWaitMax));
		
		EnterPatrol();
	}
	
	// LOAD State
	private void EnterLoad() {
		DebugMessage("Enter Load");
		SetSpeed(runSpeed);
		enemyAnimation.Run(true);
		currentState = EnemyState.LOAD;
	}
	
	private void LoadUpdate() {
		if(!isSentinel) {
			if(IsPlayerWithinRange(shootRange)) {
			// Stored for SEARCH, which runs to this spot once the player leaves shootRange.
			playerLastSeenPosition = player.transform.position;
			if(IsPlayerWithinRange(closeRange)) {
				// Inside closeRange the archer runs away at the runSpeed set by EnterLoad, facing
				// the way it runs. It only loads once the player is outside closeRange.
				SetTargetAwayFromPlayer();
				UpdateSpeed();
				UpdateDirection(false);
				
				float newX = transform.position.x + (currentSpeed * Time.deltaTime); // 1 = uniform speed
				transform.position = new Vector3(newX, transform.position.y, transform.position.z);
				
			} else {
				Load();
			}
		} else {
			EnterSearch();
		}
		} else {
			if(IsPlayerInsideHeightRange()) {
				// Facing backwards from a target placed away from the player turns the sentinel
				// toward the player.
				SetTargetAwayFromPlayer();
				UpdateDirection(true);
				Load();
			} else {
				EnterPatrol();
			}
		}
	}
	
	private void Load() {
		DebugMessage("Load");
		// LoadDone later moves the archer on to SHOOT.
		currentState = EnemyState.NONE;
		SetSpeed(0);
		currentTargetPosition = player.transform.position;
		UpdateDirection(false);
		enemyAnimation.Load();
	}
	
	public virtual void LoadDone() {
		DebugMessage("Load Done");
		EnterShoot();
	}
	
	// SHOOT State
	private void EnterShoot () {
		DebugMessage("Enter Shoot");
		currentState = EnemyState.SHOOT;
	}
	
	private void ShootUpdate() {
		if(!isSentinel) {
			if(IsPlayerWithinRange(shootRange)) {
			playerLastSeenPosition = player.transform.position;
			if(IsPlayerWithinRange(closeRange)) {
				// Stepping back cancels a pending ShootWait, so the pause and wait flag that
				// ShootWait would clear are cleared here.
				StopAllCoroutines();
				isShootWaiting = false;
				enemyAnimation.Resume();
				SetSpeed(walkBackwardsSpeed);
				enemyAnimation.Run(false);
				
				SetTargetAwayFromPlayer();
				UpdateSpeed();
				// Backwards facing keeps the archer looking at the player while it steps away at
				// walkBackwardsSpeed.
				UpdateDirection(true);
				
				float newX = transform.position.x + (currentSpeed * Time.deltaTime); // 1 = uniform speed
				transform.position = new Vector3(newX, transform.position.y, transform.position.z);
					
			} else {
				if(!isShootWaiting) Shoot();
			}
		} else {
			EnterSearch();
		}
		} else {
			if(IsPlayerInsideHeightRange()) {
				SetTargetAwayFromPlayer();
				UpdateDirection(true);
					if(!isShootWaiting) Shoot();
			} else {
				EnterPatrol();
			}
		}
	}

	private void Shoot() {
		DebugMessage("Shoot");
		currentState = EnemyState.NONE;
		SetSpeed(0);
		if(!isShooting) enemyAnimation.Shoot();
		else enemyAnimation.Resume();

		// Each call spawns exactly one arrow. The arrow's controller and ignored collider point
		// back at this archer.
		GameObject bullet = (GameObject)Instantiate(arrow, arrowOrigin.transform.position, Quaternion.identity);
		Arrow bulletScript = (Arrow)bullet.GetComponentInChildren(typeof(Arrow));
		bulletScript.controller = gameObject;
		bulletScript.colliderIgnore = bodyCollider;
		Rigidbody bulletRigidbody = (Rigidbody)bullet.GetComponent(typeof(Rigidbody));
		// Converting to Vector2 drops z. The impulse is the raw vector times arrowForce, so
		// farther targets get harder shots. For a vector (4, 3), the arrow is rotated 36.87
		// degrees about z and pushed by (4, 3) × arrowForce.
		Vector2 shootVector = playerBody.transform.position - bullet.transform.position; 
		float angle = Mathf.Atan2(shootVector.y, shootVector.x) * Mathf.Rad2Deg;
		Quaternion q = 
			Quaternion.AngleAxis (angle, Vector3.forward);
		bullet.transform.rotation = q;
		bulletRigidbody.AddForce(shootVector * arrowForce, ForceMode.Impulse);
	}
	
	public virtual void ShootDone() {
		DebugMessage("Shoot Done");
		// ShootWait runs to its first yield inside this call, so isShootWaiting is already true
		// when SHOOT resumes, and ShootUpdate cannot fire again until the random delay ends.
		StartCoroutine(ShootWait());
		EnterShoot();
	}
	
	// Wait to take aim for a given time before Shooting again
	
	private IEnumerator ShootWait() {
		DebugMessage("Shoot Wait");
		isShootWaiting = true;
		enemyAnimation.Pause();
		
		yield return new WaitForSeconds(Random.Range(shootWaitMin, shootWaitMax));
		
		enemyAnimation.Resume();
		isShootWaiting = false;
	}
	
	// SEARCH State
	private void EnterSearch() {
		DebugMessage("Enter Search");
		// Leaving for SEARCH drops any aiming pause, so the run animation is not left frozen.
		StopAllCoroutines();
		enemyAnimation.Resume();
		isShootWaiting = false;
		enemyAnimation.Idle();
		 // Search heads to the last point where the player was inside shootRange.
		 currentTargetPosition = playerLastSeenPosition;
		 SetSpeed(runSpeed);
		 enemyAnimation.Run(true);
		 
		 currentState = EnemyState.SEARCH;
	}
	
	private void SearchUpdate() {
		 if(!isSearchWaiting) {
			 float side = Mathf.Sign(transform.position.x - currentTargetPosition.x);
			 float newX = transform.position.x + (currentSpeed * Time.deltaTime); // 1 = uniform speed
			 transform.position = new Vector3(newX, transform.position.y, transform.position.z);
			 
			// Reaching the target (or stepping past it) starts SearchWait, and isSearchWaiting
			// stops the next frames from starting another.
			if(Mathf.Abs(transform.position.x - currentTargetPosition.x) < MIN_REACH_DISTANCE || Mathf.Sign(newX - currentTargetPosition.x) != side) {
				StartCoroutine(SearchWait());
			}
		 }
		 
		// This check runs even during SearchWait, so spotting the player cancels the wait before
		// it can call EnterPatrol.
		if(IsPlayerWithinRange(shootRange)) {
			StopAllCoroutines();
			isSearchWaiting = false;
			EnterLoad();
		}
	}
		
	// Wait for a given time before heading back to patrol
	private IEnumerator SearchWait() {
		DebugMessage("Search Wait");
		isSearchWaiting = true;
		SetSpeed(0);
		
		yield return new WaitForSeconds(Random.Range(searchWaitMin, searchWaitMax));
		
		isSearchWaiting = false;
		EnterPatrol();
	}
	
	/// <summary>
	/// Ignored once the archer is dead or disappearing. The damage parameter hides the damage
	/// field, so the incoming amount is what gets subtracted.
	/// </summary>
	public virtual void WasHit(GameObject opponent, int damage, bool isHeavy) {
	if(!isDead && !isGone) {
		DebugMessage("I was hit by " + opponent.name + " with " + damage + " of damage");
		if(!playerSeen) playerSeen = true;
		// Stops every wait or displacement coroutine, so a second hit during a knockback ends that
		// knockback; the wait flags those coroutines would clear are cleared here.
		StopAllCoroutines();
		isShootWaiting = false;
		isSearchWaiting = false;
		enemyAnimation.Resume();
		currentState = EnemyState.NONE;
			SetSpeed(0);
			health =  health - damage;
			// Dying does not stop this hit's animation and knockback. HitDone then starts
			// Disappear.
			if(health <= 0) {
				isDead = true;
				enemyAnimation.IsDead(true);
			}
			if(!isHeavy) audioController.PlayDamageDefault();
			else audioController.PlayDamageHeavy();
			if(enemyHealthSprite != null) enemyHealthSprite.SetCurrentHealth(health);
			// isHit blocks a new hit animation and knockback until HitDone, though damage and
			// sound still apply.
			if(!isHit) {
				isHit = true;
				enemyAnimation.Hit();
				// True when the archer faces the player. DoDisplacement then moves it the other
				// way, so the knockback always carries it away from the player.
				bool playerIsReversed = false;
				EnemyDirection direction = GetDirection();
				if((direction == EnemyDirection.LEFT && player.transform.position.x < transform.position.x)
						|| (direction == EnemyDirection.RIGHT && player.transform.position.x > transform.position.x)) {
					playerIsReversed = true;
				}
				Displace(hitEffectAmount, hitEffectDuration, playerIsReversed, true);
			}
		}
	}
	
	public virtual void HitDone() {
		DebugMessage("Hit Done");
		isHit = false;
		// A dead archer that is already gone does nothing here. A living one goes straight back to
		// loading a shot.
		if(isDead && !isGone) {
			Disappear();
		} else if(!isDead) {
			EnterLoad();
		}
	}
	
	public virtual void HitOpponent(GameObject opponent) {
		Debug.Log(opponent.name + " " + gameObject);
		// The float damage field is truncated to int, so 10.7 would deal 10.
		ICombatable o = (ICombatable)opponent.GetComponentInParent(typeof(ICombatable));
		o.WasHit(gameObject, (int)damage, false);
	}
	
	public virtual void Disappear() {
		DebugMessage("Disappear");
		isGone = true;
		SetSpeed(0);
		currentState = EnemyState.NONE;
		// Stops a knockback still in progress. The only coroutine left is the one started next,
		// which deactivates the object after 1.5 seconds.
		StopAllCoroutines();
		audioController.PlayDeathAndDisappear();
		StartCoroutine(WaitToDisappear(1.5f));
		if(enemyHealthSprite != null) enemyHealthSprite.Show(false);
	}
	
	public virtual IEnumerator WaitToDisappear(float duration) {
		yield return new WaitForSeconds(duration);
		gameObject.SetActive(false);
	}
	
	// Other Functions
	
	public override void EnemyIsLocked(bool locked) {
		// Shows the health bar while locked and hides it when unlocked. A dead archer's bar is
		// left as it is.
		if(!isDead && enemyHealthSprite != null) enemyHealthSprite.Show(locked);
	}
	
	/// <summary>
	/// Only the magnitude reaches the animation. The sign is set toward the target by UpdateSpeed
	/// on the next frame.
	/// </summary>
	public virtual void SetSpeed(float speed) {
		currentSpeed = speed;
		enemyAnimation.SetSpeed(Mathf.Abs(speed));
	}
	
	public virtual void UpdateSpeed() {
		EnemyDirection currentDirection = GetDirection();
		// Flips the sign when the speed points away from the target. When x is equal, neither test
		// fails, so the sign stays. Mathf.Sign returns 1 for zero, so a speed of zero counts as
		// moving right.
		if(((currentTargetPosition.x >= transform.position.x) && Mathf.Sign(currentSpeed) == 1) // Moving to the right
			|| ((currentTargetPosition.x <= transform.position.x) && Mathf.Sign(currentSpeed) == -1)) { // Moving to the left
			// Do nothing, it's already moving in the right direction
		} else {
			currentSpeed *= -1;
		}
	}
	
	public virtual void SetDirection(EnemyDirection direction) {
		Vector3 tempScale = transform.localScale;
        // A scale x of 1 faces left and -1 faces right, matching the way GetDirection reads it
        // back.
        if(direction == EnemyDirection.LEFT) {
			transform.localScale = new Vector3(1, tempScale.y, tempScale.z);
		} else {
			transform.localScale = new Vector3(-1, tempScale.y, tempScale.z);
		}
	}
	
	public virtual void UpdateDirection(bool backwards) {
		Vector3 tempScale = transform.localScale;
		int x = 1; // WILL KEEP THIS AS THE DEFAULT
        // Faces the target, or away from it when backwards is set. For example, a target to the
        // right with backwards set gives scale 1, facing left.
        if(currentTargetPosition.x >= transform.position.x) { // Target is at the right
			if(!backwards) x = -1;
		} else { // Target is at the left
			if(backwards) x = -1;
		}
		transform.localScale = new Vector3(x, tempScale.y, tempScale.z);
    }
	
	public virtual EnemyDirection GetDirection() {
		EnemyDirection currentDirection = EnemyDirection.LEFT;
		// Compares for exactly -1, so any other scale value reads as LEFT.
		if(transform.localScale.x == -1) currentDirection = EnemyDirection.RIGHT;
		return currentDirection;
	}
	
	public virtual void SetTargetAwayFromPlayer() {
		// Returns a point one unit to the side away from the player. LoadUpdate and ShootUpdate
		// call this every frame, so the point keeps moving ahead of the archer as it retreats.
		float targetX = transform.position.x;
		if(IsPlayerLeft()) {
			targetX += 1;
		} else {
			targetX -= 1;
		} 
        currentTargetPosition = new Vector3(targetX, transform.position.y, transform.position.z);   
	}
	
	public virtual bool IsPlayerWithinRange(Vector2 range) {
		bool playerIsWithinRange = false;
		if(Mathf.Abs(transform.position.x - player.transform.position.x) < range.x / 2 
			&& Mathf.Abs(transform.position.y - player.transform.position.y) < range.y / 2) {
			// Before the player is first spotted, they only count when they are in front of the
			// archer.
			if(!playerSeen) {
				EnemyDirection currentDirection = GetDirection();
				if((currentDirection == EnemyDirection.LEFT && player.transform.position.x < transform.position.x)
					|| (currentDirection == EnemyDirection.RIGHT && player.transform.position.x > transform.position.x)) {
					playerIsWithinRange = true;
				}
			} else {
				playerIsWithinRange = true;
			}
		}
		return playerIsWithinRange;
	}
	
	private bool IsPlayerInsideHeightRange() {
		bool playerIsInside = false;
		// Bounds are exclusive. With the defaults, the player's x must be within 1 unit of the
		// archer and their y strictly between 2 and 4 units above it.
		if(player.transform.position.x > transform.position.x + heightRangePosition.x - (heightRange.x / 2) 
		&& player.transform.position.x < transform.position.x + heightRangePosition.x + (heightRange.x / 2) 
		&& player.transform.position.y > transform.position.y + heightRangePosition.y - (heightRange.y / 2) 
		&& player.transform.position.y < transform.position.y + heightRangePosition.y + (heightRange.y / 2)) {
			if(!playerSeen) {
				EnemyDirection currentDirection = GetDirection();
				if((currentDirection == EnemyDirection.LEFT && player.transform.position.x < transform.position.x)
					|| (currentDirection == EnemyDirection.RIGHT && player.transform.position.x > transform.position.x)) {
					playerIsInside = true;
				}
			} else {
				playerIsInside = true;
			}
		}	
		return playerIsInside;
	}
	
	public virtual bool IsPlayerLeft() {
		bool isLeft = false;
		if(player.transform.position.x < transform.position.x) {
			isLeft = true;
		}
		return isLeft;
	}
	
	public virtual void Displace(float amount, float duration, bool inReverse, bool wasHit) {
		StartCoroutine(DoDisplacement(amount,duration, inReverse, wasHit));
	}
	
	public virtual IEnumerator DoDisplacement(float amount, float duration, bool inReverse, bool wasHit) {
		// Speed is amount over duration. For example, 0.3 over 0.2 seconds gives 1.5 units per
		// second, about 0.3 units in total.
		float delta = amount / duration;
		float currentPosition = transform.position.x;
		float initialTime = Time.time;
		// GetDirection only returns LEFT or RIGHT, so exactly one loop runs. Facing right with
		// inReverse set, or facing left without it, moves the archer left.
		if((GetDirection() == EnemyDirection.RIGHT && inReverse == true)
			|| (GetDirection() == EnemyDirection.LEFT && inReverse == false)) {
			while(Time.time < initialTime + duration) {
				float newX = transform.position.x - (delta * Time.deltaTime);
				transform.position = new Vector3(newX, transform.position.y, transform.position.z);
				yield return 0;
			}
		} else if((GetDirection() == EnemyDirection.RIGHT && inReverse == false)
			|| (GetDirection() == EnemyDirection.LEFT && inReverse == true)) {
			while(Time.time < initialTime + duration) {
				float newX = transform.position.x + (delta * Time.deltaTime);
				transform.position = new Vector3(newX, transform.position.y, transform.position.z);
				yield return 0;
			}
		}
	}
	
	// Miscelanous
	public virtual void OnDrawGizmosSelected() {
		// Shoot range
		Gizmos.color = Color.yellow;
   		// The boxes use the same full sizes as IsPlayerWithinRange and IsPlayerInsideHeightRange,
   		// so they show the exact trigger areas.
   		Gizmos.DrawWireCube (transform.position, new Vector3(shootRange.x, shootRange.y, 0));
   		
   		// Close range
		Gizmos.color = Color.red;
   		Gizmos.DrawWireCube (transform.position, new Vector3(closeRange.x, closeRange.y, 0));
   		
   		// Height range
		Gizmos.color = Color.blue;
   		Gizmos.DrawWireCube (transform.position + (Vector3)heightRangePosition, new Vector3(heightRange.x, heightRange.y, 0));
	}
	
}
