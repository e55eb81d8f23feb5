/*
 * Drives a side-scrolling melee enemy as a small state machine: each Update first matches the
 * speed sign to the facing, then runs the patrol, chase or search step, while NONE leaves progress
 * to public callbacks. Patrol walks the waypoints in a cycle and raises an alert on first sight of
 * the player. Chase follows the player, may pause or step back, and attacks inside attack range or
 * searches the last seen spot once the player leaves view. During alert, attack, step-back and hit
 * the state stays NONE, and AlertDone, AttackDone, StepBackDone and HitDone lead back to chase or
 * attack. Movement is along x only, facing lives in the sign of localScale.x, and timed moves are
 * coroutines, so StopAllCoroutines in a transition also cancels pending waits, pushes and
 * step-backs.
 */
using System.Collections;
using System;
using UnityEngine;
[Serializable]
public class EnemyController : EnemyBase, ICombatable
{
	/// <summary>
	/// NONE is the default value of currentState, so the enemy idles until EnterPatrol or
	/// EnterChase is called; alert, attack and hit also park it here.
	/// </summary>
	public enum EnemyState { NONE, PATROL, CHASE, SEARCH }
	public enum EnemyDirection { LEFT, RIGHT }
	public EnemyAnimation enemyAnimation;
	public AudioEffectsComponent audioController;
	/// <summary>
	/// Visited in a cycle by EnterPatrol; only their x positions matter.
	/// </summary>
	public GameObject[] waypoints;
	/// <summary>
	/// Current hit points; Start passes the initial value to the health bar as its maximum.
	/// </summary>
	public float health = 100;
	public float damage = 10;
	public float patrolSpeed = 1;
	public float chaseSpeed = 3;
	/// <summary>
	/// Ranges are full width and height of a box centred on the enemy; IsPlayerWithinRange halves
	/// them, so (6, 2) means within 3 units horizontally and 1 vertically.
	/// </summary>
	public Vector2 viewRange = new Vector2(6, 2);
	public Vector2 attackRange = new Vector2(1.5f, 2);
	/// <summary>
	/// Added to attackRange.x for the wider step-back band in ChaseUpdate: 1.5 + 1 gives 1.25 units
	/// on each side.
	/// </summary>
	public float evadeRange = 1;
	public float patrolWaitMin = 1;
	public float patrolWaitMax = 3;
	public float searchWaitMin = 1;
	public float searchWaitMax = 3;
	public float chaseWaitTime = 1;
	/// <summary>
	/// Chance fields are percentages tested by TakeTheChance.
	/// </summary>
	public int chaseWaitChance = 30;
	public float attackComboChance = 50;
	public float attackStepBackChance = 30;
	public float attackPauseWaitTime = 0.5f;
	public float attackDisplacementAmount = 0.5f;
	public float attackDisplacementDuration = 0.2f;
	public float stepBackAmount = 1;
	public float stepBackDuration = 0.3f;
	public float hitEffectAmount = 0.3f;
	public float hitEffectDuration = 0.2f;
	public GameObject broadcastDestination;
	public string broadcastFunction;
	public string broadcastMessage;
	private float MIN_REACH_DISTANCE;
	private GameObject player;
	private EnemyHealth enemyHealthSprite;
	private EnemyState currentState;
	private int currentWaypoint;
	private Vector2 currentTargetPosition;
	private Vector2 playerLastSeenPosition;
	private float currentSpeed;
	/// <summary>
	/// Set on the first sighting in patrol and never cleared in this class; once true,
	/// IsPlayerWithinRange stops requiring the player to be in front.
	/// </summary>
	private bool playerSeen;
	private bool isPatrolWaiting;
	private bool isSearchWaiting;
	private bool isChaseWaiting;
	private bool chaseWaitUsed;
	private bool isSteppingBack;
	/// <summary>
	/// isHit blocks a second hit reaction until HitDone; isDead and isGone make WasHit ignore
	/// further hits.
	/// </summary>
	private bool isHit;
	private bool isDead;
	private bool isGone;
	public EnemyController() {
		MIN_REACH_DISTANCE = 0.1f;
	}
	public virtual void Awake() {
		// Most methods dereference player, so a Player-tagged object must exist at Awake.
		player = GameObject.FindGameObjectWithTag("Player");
	}
	public virtual void Start() {
		// The health bar is optional and every use is null-checked; it starts hidden and is shown
		// through EnemyIsLocked.
		enemyHealthSprite = (EnemyHealth) GetComponentInChildren(typeof(EnemyHealth));
		if(enemyHealthSprite != null) {
			enemyHealthSprite.Show(false);
			enemyHealthSprite.SetMaxHealth(health);
		}
	}
	public virtual void Update() {
		// Runs before the state step so this frame's movement uses a speed whose sign matches the
		// facing.
		UpdateSpeed();
		switch (currentState) {
			case EnemyController.EnemyState.NONE:
				break;
			case EnemyController.EnemyState.PATROL:
				PatrolUpdate();
				break;
			case EnemyController.EnemyState.CHASE:
				ChaseUpdate();
				break;
			case EnemyController.EnemyState.SEARCH:
				SearchUpdate();
				break;
		}
	}
	public virtual void EnterPatrol() {
		DebugMessage("Enter Patrol");
		enemyAnimation.AttackMode(false);
		chaseWaitUsed = false;
		isPatrolWaiting = false;
		// With three waypoints the index goes 0, 1, 2, 0; since it starts at 0, the first patrol
		// heads for waypoint 1.
		if(currentWaypoint < this.waypoints.Length - 1) {
			currentWaypoint++;
		} else {
			currentWaypoint = 0;
		}
		this.currentTargetPosition = this.waypoints[currentWaypoint].transform.position;
		this.SetSpeed(this.patrolSpeed);
		this.UpdateDirection();
		currentState = EnemyController.EnemyState.PATROL;
	}
	private void PatrolUpdate() {
		if(!isPatrolWaiting) {
			// Records the side of the target before the step so the arrival test can catch an
			// overshoot.
			Vector3 v = this.transform.position;
			float side = Mathf.Sign(v.x - this.currentTargetPosition.x);
			v.x = this.transform.position.x + this.currentSpeed * UnityEngine.Time.deltaTime;
			this.transform.position = v;
			// Arrival is judged on x alone, within MIN_REACH_DISTANCE. This is 0.1, set in the
			// constructor. A step that carries the enemy past the waypoint (a speed times deltaTime
			// larger than the window) also counts as arriving.
			if(Mathf.Abs(this.transform.position.x - this.currentTargetPosition.x) < this.MIN_REACH_DISTANCE || Mathf.Sign(v.x - this.currentTargetPosition.x) != side) {
				StartCoroutine(PatrolWait());
			}
		}
		// The first sighting only plays the alert and leaves state NONE until AlertDone; later
		// sightings during patrol go straight to chase.
		if(IsPlayerWithinRange(viewRange)) {
			if(!playerSeen) {
				playerSeen = true;
				Alert();
			} else {
				EnterChase();
			}
		}
	}
	private IEnumerator PatrolWait() {
		DebugMessage("Patrol Wait");
		// Set before the first yield, so the arrival test on later frames does not start a second
		// wait.
		isPatrolWaiting = true;
		SetSpeed(0);
		yield return new WaitForSeconds(UnityEngine.Random.Range(this.patrolWaitMin, this.patrolWaitMax));
		EnterPatrol();
	}
	private void Alert() {
		DebugMessage("Alert");
		SetSpeed(0);
		currentState = EnemyController.EnemyState.NONE;
		// Cancels a pending PatrolWait, which would otherwise send the enemy back to patrol after
		// the alert.
		StopAllCoroutines();
		isPatrolWaiting = false;
		enemyAnimation.AttackMode(true);
		enemyAnimation.Alert();
	}
	public virtual void AlertDone() {
		EnterChase();
	}
	public virtual void EnterChase() {
		DebugMessage("Enter Chase");
		enemyAnimation.AttackMode(true);
		this.SetSpeed(this.chaseSpeed);
		currentState = EnemyController.EnemyState.CHASE;
	}
	private IEnumerator ChaseWait() {
		DebugMessage("Chase Wait");
		chaseWaitUsed = true;
		isChaseWaiting = true;
		SetSpeed(0);
		yield return new WaitForSeconds(chaseWaitTime);
		// Restores chase speed; UpdateSpeed gives it the right sign on the next frame.
		SetSpeed(this.chaseSpeed);
		isChaseWaiting = false;
	}
	private void ChaseUpdate() {
		// Recorded before the view test, so on the frame the player leaves view it holds the spot
		// search then walks to.
		playerLastSeenPosition = player.transform.position;
		currentTargetPosition = player.transform.position;
		UpdateDirection();
		if(IsPlayerWithinRange(viewRange)) {
			if(IsPlayerWithinRange(attackRange)) {
				DebugMessage("Player is in Attack Range");
				// Cancels a running ChaseWait, whose timer would otherwise restore chase speed
				// mid-attack.
				StopAllCoroutines();
				isChaseWaiting = false;
				EnterAttack();
				return;
			} else if(!isChaseWaiting && !isSteppingBack) {
				// The flag is set before the roll, so each chase gets one attempt whether it
				// succeeds or not, and the enemy does not move on that frame; EnterPatrol clears
				// it.
				if(!chaseWaitUsed) {
					DebugMessage("Player is Approaching. Lets wait for him.");
					chaseWaitUsed = true;
					if(TakeTheChance(this.chaseWaitChance) && IsPlayerApproaching()) {
						StartCoroutine(ChaseWait());
						return;
					}
				} else if(IsPlayerWithinRange(this.attackRange + new Vector2(this.evadeRange, 0)) && IsPlayerAttacking() && TakeTheChance(this.attackStepBackChance)) {
					SetSpeed(0);
					isSteppingBack = true;
					enemyAnimation.StepBack();
				} else {
					// Moves toward the player, since UpdateDirection above turned the enemy to
					// face the target.
					Vector3 v = this.transform.position;
					v.x = this.transform.position.x + this.currentSpeed * UnityEngine.Time.deltaTime;
					this.transform.position = v;
				}
			}
			return;
		} else if(!IsPlayerWithinRange(viewRange)) {
			DebugMessage("Player is out of Range");
			StopAllCoroutines();
			isChaseWaiting = false;
			currentTargetPosition = playerLastSeenPosition;
			EnterSearch();
		}
	}
	private void EnterSearch() {
		DebugMessage("Enter Search");
		SetSpeed(this.chaseSpeed);
		enemyAnimation.ResetTriggers();
		currentState = EnemyController.EnemyState.SEARCH;
	}
	private void SearchUpdate() {
		if(!isSearchWaiting) {
			Vector3 v = this.transform.position;
			// Same overshoot-aware arrival test as patrol, aimed at the last seen position.
			float side = Mathf.Sign(v.x - this.currentTargetPosition.x);
			v.x = this.transform.position.x + this.currentSpeed * UnityEngine.Time.deltaTime;
			this.transform.position = v;
			if(Mathf.Abs(this.transform.position.x - this.currentTargetPosition.x) < this.MIN_REACH_DISTANCE || Mathf.Sign(v.x - this.currentTargetPosition.x) != side) {
				StartCoroutine(SearchWait());
			}
		}
		if(IsPlayerWithinRange(viewRange)) {
			// Cancels a pending SearchWait so it cannot return the enemy to patrol mid-chase.
			StopAllCoroutines();
			isSearchWaiting = false;
			EnterChase();
		}
	}
	private IEnumerator SearchWait() {
		DebugMessage("Search Wait");
		isSearchWaiting = true;
		SetSpeed(0);
		yield return new WaitForSeconds(UnityEngine.Random.Range(this.searchWaitMin, this.searchWaitMax));
		isSearchWaiting = false;
		EnterPatrol();
	}
	public virtual void EnterAttack() {
		DebugMessage("Enter Attack");
		SetSpeed(0);
		// NONE stops Update from moving the enemy; AttackDone, StepBackDone and HitDone each lead
		// back to Attack.
		currentState = EnemyController.EnemyState.NONE;
		Attack();
	}
	private void Attack() {
		DebugMessage("Attack");
		// Does nothing during a step-back; StepBackDone clears the flag and calls Attack again.
		if(!isSteppingBack) {
			UpdateDirection();
			if(IsPlayerWithinRange(attackRange)) {
				if(IsPlayerAttacking() && TakeTheChance(this.attackStepBackChance)) {
					isSteppingBack = true;
					enemyAnimation.StepBack();
				} else if(IsPlayerTooClose()) {
					isSteppingBack = true;
					enemyAnimation.StepBack();
				} else {
					DoAttack();
				}
			} else {
				EnterChase();
			}
		}
	}
	private void DoAttack() {
		DebugMessage("Do Attack");
		if(TakeTheChance(this.attackComboChance)) {
			enemyAnimation.AttackCombo();
		} else {
			enemyAnimation.Attack();
		}
	}
	public virtual void AttackDisplace() {
		DebugMessage("Attack Displace");
		// A lunge along the facing, 0.5 units over 0.2 s by default.
		Displace(this.attackDisplacementAmount, this.attackDisplacementDuration, false, false);
		audioController.PlayAttackVocals();
		audioController.PlayAttackSword();
	}
	public virtual void AttackPaused() {
		// A StopAllCoroutines before the wait ends, as in WasHit, cancels the resume.
		StartCoroutine(CoAttackPaused());
	}
	private IEnumerator CoAttackPaused() {
		yield return new WaitForSeconds(attackPauseWaitTime);
		enemyAnimation.AttackResume();
	}
	public virtual void AttackDone() {
		// Between swings the enemy may still step back from an attacking player; otherwise Attack
		// chooses to swing, step back or chase.
		if(IsPlayerWithinRange(attackRange) && IsPlayerAttacking() && TakeTheChance(this.attackStepBackChance)) {
			isSteppingBack = true;
			enemyAnimation.StepBack();
		} else {
			Attack();
		}
	}
	public virtual void StartStepBack() {
		StartCoroutine(CoStepBack(stepBackAmount, stepBackDuration));
	}
	private IEnumerator CoStepBack(float amount, float duration) {
		DebugMessage("Step Back");
		// Speed is amount over duration, about 3.33 units per second by default, but the loop ends
		// on distance, so the full amount is covered at any frame rate.
		float delta = amount / duration;
		float currentPosition = this.transform.position.x;
		// Moves against the facing: facing LEFT backs off toward larger x.
		if(GetDirection() == EnemyController.EnemyDirection.LEFT) {
			while(this.transform.position.x < currentPosition + amount) {
				Vector3 v = this.transform.position;
				v.x = this.transform.position.x + delta * UnityEngine.Time.deltaTime;
				this.transform.position = v;
				yield return 0;
			}
		} else {
			while(this.transform.position.x > currentPosition - amount) {
				Vector3 v = this.transform.position;
				v.x = this.transform.position.x - delta * UnityEngine.Time.deltaTime;
				this.transform.position = v;
				yield return 0;
			}
		}
	}
	public virtual void StepBackDone() {
		DebugMessage("Step Back is Done");
		isSteppingBack = false;
		Attack();
	}
	public virtual void WasHit(GameObject opponent, int damage, bool isHeavy) {
		if(!isDead && !isGone) {
			DebugMessage("I was hit by " + opponent.name + " with " + damage + " of damage");
			// Cancels waits, displacements and step-backs and clears their flags, so no pending
			// coroutine can change state after the hit.
			StopAllCoroutines();
			isSteppingBack = false;
			isPatrolWaiting = false;
			isSearchWaiting = false;
			isChaseWaiting = false;
			currentState = EnemyController.EnemyState.NONE;
			enemyAnimation.AttackMode(true);
			SetSpeed(0);
			enemyAnimation.WeaponIdle();
			// Damage always applies, even during an earlier hit reaction; only the reaction below
			// is limited by isHit.
			health -= damage;
			if(health <= 0) {
				isDead = true;
				enemyAnimation.IsDead(true);
			}
			if(!isHeavy) {
				audioController.PlayDamageDefault();
			} else {
				audioController.PlayDamageHeavy();
			}
			if(enemyHealthSprite != null) {
				enemyHealthSprite.SetCurrentHealth(health);
			}
			if(!isHit) {
				isHit = true;
				enemyAnimation.Hit();
				bool reverse = false;
				// reverse is true when the player is in front; under DoDisplacement's rules the
				// enemy is pushed away from the player either way.
				if(GetDirection() == EnemyController.EnemyDirection.LEFT && player.transform.position.x < this.transform.position.x || GetDirection() == EnemyController.EnemyDirection.RIGHT && player.transform.position.x > this.transform.position.x) {
					reverse = true;
				}
				Displace(this.hitEffectAmount, this.hitEffectDuration, reverse, true);
			}
		}
	}
	public virtual void HitDone() {
		isHit = false;
		// isGone guards against Disappear running twice if HitDone repeats; a dead enemy never
		// attacks again.
		if(isDead && !isGone) {
			Disappear();
		} else if(!isDead) {
			// A survivor goes straight back to attacking, whatever it was doing before the hit.
			EnterAttack();
		}
	}
	/// <summary>
	/// Damage is truncated to an int, so 10.9 becomes 10; the opponent must carry an ICombatable
	/// component.
	/// </summary>
	public virtual void HitOpponent(GameObject opponent) {
		((ICombatable) opponent.GetComponent(typeof(ICombatable))).WasHit(this.gameObject, (int) damage, false);
	}
	public virtual void Disappear() {
		DebugMessage("Disappear");
		isGone = true;
		SetSpeed(0);
		currentState = EnemyController.EnemyState.NONE;
		StopAllCoroutines();
		enemyAnimation.WeaponIdle();
		audioController.PlayDeathAndDisappear();
		StartCoroutine(WaitToDisappear(1f));
		if(enemyHealthSprite != null) {
			enemyHealthSprite.Show(false);
		}
	}
	public virtual IEnumerator WaitToDisappear(float duration) {
		yield return new WaitForSeconds(duration);
		// Sends function and message when both strings are set, the function alone when only it is
		// set, and nothing without a function or destination; the enemy is deactivated in every
		// case.
		if(!string.IsNullOrEmpty(broadcastMessage) && !string.IsNullOrEmpty(broadcastFunction) && broadcastDestination) {
			broadcastDestination.BroadcastMessage(broadcastFunction, broadcastMessage);
		} else if(!string.IsNullOrEmpty(broadcastFunction) && broadcastDestination) {
			broadcastDestination.BroadcastMessage(broadcastFunction);
		}
		this.gameObject.SetActive(false);
	}
	public override void EnemyIsLocked(bool locked) {
		// A dead enemy's bar is left as it is.
		if(!isDead && this.enemyHealthSprite != null) {
			this.enemyHealthSprite.Show(locked);
		}
	}
	public virtual void SetSpeed(float speed) {
		this.currentSpeed = speed;
		// The animator gets the magnitude only; the sign is direction, kept in line by
		// UpdateSpeed.
		this.enemyAnimation.SetSpeed(Mathf.Abs(speed));
	}
	public virtual void UpdateSpeed() {
		EnemyController.EnemyDirection direction = GetDirection();
		// LEFT needs a negative speed and RIGHT a positive one: a speed of 3 while facing LEFT
		// becomes -3, and repeated calls keep it there.
		if(direction == EnemyController.EnemyDirection.LEFT && Mathf.Sign(this.currentSpeed) == 1 || direction == EnemyController.EnemyDirection.RIGHT && Mathf.Sign(this.currentSpeed) == -1) {
			this.currentSpeed *= -1;
		}
	}
	public virtual void UpdateDirection() {
		Vector3 scale = this.transform.localScale;
		// Scale x of 1 faces left and -1 faces right; a target at the same x faces right.
		if(this.currentTargetPosition.x < this.transform.position.x) {
			this.transform.localScale = new Vector3(1, scale.y, scale.z);
		} else {
			this.transform.localScale = new Vector3(-1, scale.y, scale.z);
		}
	}
	public virtual EnemyController.EnemyDirection GetDirection() {
		EnemyController.EnemyDirection direction = EnemyController.EnemyDirection.LEFT;
		// Only exactly -1 counts as RIGHT; any other scale reads as LEFT.
		if(this.transform.localScale.x == -1) {
			direction = EnemyController.EnemyDirection.RIGHT;
		}
		return direction;
	}
	public virtual bool TakeTheChance(float chance) {
		bool take = false;
		// Range(0, 100) on ints yields 0..99 and the test is <. So chance 0 never passes, chance
		// 50 passes for 0..49 (50%), and 100 or more always passes.
		int value = UnityEngine.Random.Range(0, 100);
		if(value < chance) {
			take = true;
		}
		return take;
	}
	public virtual bool IsPlayerWithinRange(Vector2 range) {
		bool withinRange = false;
		if(Mathf.Abs(this.transform.position.x - player.transform.position.x) < (range.x / 2) && Mathf.Abs(this.transform.position.y - player.transform.position.y) < (range.y / 2)) {
			// Before the first sighting the attack box finds the player on either side, while
			// other boxes need the player in front; afterwards facing is ignored.
			if(!playerSeen && range == attackRange) {
				withinRange = true;
			} else if(!playerSeen) {
				EnemyController.EnemyDirection direction = GetDirection();
				if(direction == EnemyController.EnemyDirection.LEFT && player.transform.position.x < this.transform.position.x || direction == EnemyController.EnemyDirection.RIGHT && player.transform.position.x > this.transform.position.x) {
					withinRange = true;
				}
			} else if(playerSeen) {
				withinRange = true;
			}
		}
		return withinRange;
	}
	public virtual bool IsPlayerAttacking() {
		bool attacking = false;
		Knight script = (Knight) player.GetComponent(typeof(Knight));
		KnightDirection direction = script.currentDirection;
		if(script.isAttacking) {
			// Counts a knight swinging while facing opposite to the enemy; positions are not
			// compared.
			if(direction == KnightDirection.Right && GetDirection() == EnemyController.EnemyDirection.LEFT || direction == KnightDirection.Left && GetDirection() == EnemyController.EnemyDirection.RIGHT) {
				attacking = true;
			}
		}
		return attacking;
	}
	public virtual bool IsPlayerApproaching() {
		bool approaching = false;
		Knight script = (Knight) player.GetComponent(typeof(Knight));
		KnightDirection direction = script.currentDirection;
		// Only walking counts, not running, and the knight must face the enemy's side; at equal x,
		// facing Left counts.
		if(script.isWalking) {
			if(this.transform.position.x > player.transform.position.x) {
				if(direction == KnightDirection.Right) {
					approaching = true;
				}
			} else if(direction == KnightDirection.Left) {
				approaching = true;
			}
		}
		return approaching;
	}
	private bool IsPlayerTooClose() {
		bool playerTooClose = false;
		Knight script = (Knight) player.GetComponent(typeof(Knight));
		if(!script.isWalking && !script.isRunning) {
			if(Mathf.Abs(player.transform.position.x - this.transform.position.x) < this.attackRange.x / 4) {
				playerTooClose = true;
			}
		}
		return playerTooClose;
	}
	public virtual void Displace(float amount, float duration, bool inReverse, bool wasHit) {
		StartCoroutine(DoDisplacement(amount, duration, inReverse, wasHit));
	}
	public virtual IEnumerator DoDisplacement(float amount, float duration, bool inReverse, bool wasHit) {
		// Unlike CoStepBack this loop ends on time, so the distance is about amount but varies
		// with frame timing.
		float delta = amount / duration;
		float currentPosition = this.transform.position.x;
		float initialTime = UnityEngine.Time.time;
		// inReverse false moves along the facing and true against it: facing RIGHT with inReverse
		// moves toward smaller x.
		if((GetDirection() == EnemyController.EnemyDirection.RIGHT && inReverse) || (GetDirection() == EnemyController.EnemyDirection.LEFT && !inReverse)) {
			while(UnityEngine.Time.time < initialTime + duration) {
				Vector3 v = this.transform.position;
				v.x = this.transform.position.x - delta * UnityEngine.Time.deltaTime;
				this.transform.position = v;
				yield return 0;
			}
		} else if((GetDirection() == EnemyController.EnemyDirection.RIGHT && !inReverse) || (GetDirection() == EnemyController.EnemyDirection.LEFT && inReverse)) {
			while(UnityEngine.Time.time < initialTime + duration) {
				Vector3 v = this.transform.position;
				v.x = this.transform.position.x + delta * UnityEngine.Time.deltaTime;
				this.transform.position = v;
				yield return 0;
			}
		}
	}
	/// <summary>
	/// Draws the view, attack and step-back boxes at full size, matching what IsPlayerWithinRange
	/// tests after halving.
	/// </summary>
	public virtual void OnDrawGizmosSelected() {
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireCube(this.transform.position, new Vector3(this.viewRange.x, this.viewRange.y, 0));
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(this.transform.position, new Vector3(this.attackRange.x, this.attackRange.y, 0));
		Gizmos.color = Color.green;
		Gizmos.DrawWireCube(this.transform.position, new Vector3(this.attackRange.x + this.evadeRange, this.attackRange.y, 0));
	}
}
