/*
 * Runs one player knight's combat as a state machine over KnightState. Each frame, Update reads
 * the named input buttons and axes and, depending on the current state, starts attacks, charges,
 * blocks, step-backs or focus changes. Every action is sent to three CombatComponent elements
 * (knight, sword, shield) and the sword collider. Coroutines time each action by polling the
 * knight's animation frame and by freezing or speeding up the animators, then call
 * ResetCombatState to return to NOTBUSY. KnightEnergy handles energy checks and costs, KnightFocus
 * handles targeting, DoDisplacement handles horizontal motion, and damage comes in through WasHit
 * or Damage and goes out through HitOpponent.
 */
using UnityEngine;
using System.Collections;

public class KnightController : MonoBehaviour, ICombatable {

	public bool showDebug = false;

	/// <summary>
	/// NOTBUSY is the only state that accepts block, step-back, roll and UpdateElementState; BUSY
	/// and DYING ignore all combat input until ResetCombatState runs.
	/// </summary>
	public enum KnightState { NOTBUSY, BUSY, ATTACKING, CHARGING, BLOCKING, DYING };
	public KnightState currentState;

	public CombatComponent knight;
	public CombatComponent sword;
	public CombatComponent shield;

	public SwordColliderComponent swordCollider;

	public BoxCollider2D myBodyCollider;

	public ParticleSystem chargeSwordEffect;

	// Observer Pattern
	private KnightStateObserver observer;

	private KnightMovement knightMovement;

	public string inputAttack;
	public string inputBlock;
	public string inputStepBack;
	public string inputFocus;
	public string inputChooseEnemy;

	/// <summary>
	/// Edge flags, so that holding the choose-enemy stick switches target once per push rather than
	/// every frame; both clear when the stick returns to zero.
	/// </summary>
	private bool stickMovedRight;	// Moved to the Right
	private bool stickMovedLeft;	// Moved to the Left

	/// <summary>
	/// Exact attack-axis values that count as pressed and released; the axis is compared with ==,
	/// so only these values fire.
	/// </summary>
	public int attackAxisValueOn = -1;
	public int attackAxisValueOff = 0;

	/// <summary>
	/// Set on the first pressed frame and cleared on release, so the charge timer starts once per
	/// hold and AttackReleased acts only after a press was seen.
	/// </summary>
	private bool attackTriggerIsPressed = false;
	/// <summary>
	/// True while the attack came from the axis, so the button-release path does not also fire
	/// AttackReleased.
	/// </summary>
	private bool isUsingAxis = false;

	private KnightDirection lastDirection;
	private KnightBehaviour lastBehaviour;

	/* Attack Variables */
	public float animationPauseFrame;
	/// <summary>
	/// Seconds the attack animation stays frozen at animationPauseFrame before WaitForAnimationEnd
	/// resumes it.
	/// </summary>
	public float attackEndWaitTime;

	/// <summary>
	/// Combo window as a fraction of the current attack animation; with 0.3 and 0.8, a press at 0.5
	/// chains, while a press at 0.9 disables combos until reset.
	/// </summary>
	public float comboMin;
	public float comboMax;

	public float fastForwardSpeed;

	/// <summary>
	/// Number of attacks done in the current chain (0 to 3); HitOpponent reads it to choose damage,
	/// and ResetCombatState zeroes it.
	/// </summary>
	public int attackNumber = 0;

	// Glide
	public float glideAmount;
	public float glideDuration;
	public ParticleSystem glideEffect;
	
	// Step Back / Jump
	public float stepBackAmount;
	public float stepBackDuration;

	// Hit Effect
	public float hitEffectAmount;
	public float hitEffectDuration;

	private bool isBlocking = false;
	/// <summary>
	/// Fraction of the block animation after which an unfocused block starts stopping damage.
	/// </summary>
	public float blockIsReadyOnFrame;

	// Health
	public float playerHealth;

	// Attack Damage
	public float playerAttackDamage;
	public float playerComboMidDamage;
	public float playerComboLastDamage;

	// Charge Damage
	public float chargeMinHoldTime;
	/// <summary>
	/// Animation fraction at which the charge pose freezes while charge damage builds.
	/// </summary>
	public float chargeFrameToHold;
	public float chargeMaxDamage;
	public float chargeDamageIncrement;
	public float chargeParticleSizeIncrement;
	public float chargeRecoveryTime;
	/// <summary>
	/// Time.time of the press that began the current hold; AttackPressed compares it with
	/// chargeMinHoldTime.
	/// </summary>
	private float chargeInitialTime;
	/// <summary>
	/// Set once charging starts, so HitOpponent uses the built-up chargeCurrentDamage as a heavy
	/// hit.
	/// </summary>
	private bool chargeIsSet = false;
	private float chargeCurrentDamage = 0f;
	private bool chargeTimeIsSet = false;

	// Roll
	public float rollAmount;
	public float rollDuration;

	// Respawn Info
	public float deathAnimationDuration;

	// Helper Variables
	private 	bool isComboAllowed = true;

	/// <summary>
	/// Spawn point recorded in Start and restored after death.
	/// </summary>
	private 	Vector3 initialPosition;
	private 	float currentHealth;

	/// <summary>
	/// While true, attack presses and releases are ignored; it is set through OnActionElement.
	/// </summary>
	private		bool isInteracting = false;

	private float attackAxisValue;

	public 	AudioEffectsComponent audioController;
	public KnightFocus focusController;
	public bool isFocused;
	public bool focusButtonPressed;
	private 	KnightEnergy energyController;

	// Debug Vars
	private float damageAttack;
	private float damageHit;

	public virtual void Start () 
	{
		// Components are looked up once here, and later code uses KnightMovement, KnightEnergy and
		// KnightFocus without null checks.
		observer = (KnightStateObserver)GetComponent(typeof(KnightStateObserver));
		knightMovement = (KnightMovement)GetComponent(typeof(KnightMovement));
		energyController = (KnightEnergy)GetComponentInChildren(typeof(KnightEnergy));
		focusController = (KnightFocus)GetComponentInChildren(typeof(KnightFocus));
		initialPosition = transform.position;
		currentHealth = playerHealth;

		// Adds an AudioSource when none is attached.
		if (audio == null)
		{
			gameObject.AddComponent(typeof(AudioSource));
		}
	}

	public virtual void Update () 
	{
		// Stop the update if climbing the stairs
		if (!knightMovement.IsWalkingOnStairs())
		{
			// While focused, the facing is taken from the focused enemy each frame, replacing any
			// direction set through UpdateElementState.
			if (isFocused)
			{
				lastDirection = GetFocusDirection();

				focusController.UpdateCameraTarget();

				// Leave Focus Mode if enemy is out of range or has been killed
				if (!focusController.IsFocusedEnemyWithinRange() || !focusController.IsFocusedEnemyAlive())
				{
					focusController.ExitFocusMode();
					isFocused = false;
				}
				else if (Input.GetAxis(inputChooseEnemy) > 0)
				{
					// if the Stick has been moved to right, do a single change target
					if (!stickMovedRight)
					{
						stickMovedRight = true;
						stickMovedLeft = false;

						// Mathf.Sign passes +1 or -1 for the side the stick was pushed to.
						focusController.MoveToNextEnemy(Mathf.Sign(Input.GetAxis(inputChooseEnemy)));
					}
				}
				else if (Input.GetAxis(inputChooseEnemy) < 0)
				{
					// if the Stick has been moved to the left, do a single change target
					if (!stickMovedLeft)
					{
						stickMovedLeft = true;
						stickMovedRight = false;

						focusController.MoveToNextEnemy(Mathf.Sign(Input.GetAxis(inputChooseEnemy)));
					}
				}
				else
				{
					// if the Stick has been moved release the stickMovedWhatever vars
					stickMovedLeft = false;
					stickMovedRight = false;
				}
			}

			// Runs before the state switch, so in BLOCKING the same release is seen again there,
			// which also re-sends the unfocused block pose.
			if (Input.GetButtonUp(inputFocus))
			{
				focusButtonPressed = false;
				focusController.ExitFocusMode();
				isFocused = false;
			}

			// The trigger axis goes by the attack input's name, as an axis may share a button's name.
			attackAxisValue = Input.GetAxis(inputAttack);

			// Each case lists the only inputs that state reacts to: ATTACKING takes only attack
			// input so presses can chain combos, and CHARGING only listens for the release.
			switch (currentState)
			{
			// Not Busy - 
			case KnightState.NOTBUSY:
				// Attack Input (Sword) - Axis
				if (attackAxisValue == attackAxisValueOn)
				{
					isUsingAxis = true;
					AttackPressed();
				}
				if (attackAxisValue == attackAxisValueOff && isUsingAxis)
				{
					isUsingAxis = false;
					AttackReleased();
				}

				// Attack Input (Sword) - Keyboard
				if (Input.GetButton(inputAttack)) AttackPressed();
				// Button releases are skipped while the axis drives the attack, so one press never
				// produces two releases.
				if (Input.GetButtonUp(inputAttack) && !isUsingAxis) AttackReleased();

				// Block Input
				if (Input.GetButton(inputBlock) && energyController.EnoughEnergyToBlock()) Block();

				// Step Back / Jump Input
				if (Input.GetButtonDown(inputStepBack)) StepBack();

				// Enter Focus Mode
				if (Input.GetButton(inputFocus) && !focusButtonPressed)
				{
					// focusButtonPressed makes a held focus button try to enter focus mode once;
					// the result of EnterFocusMode decides whether focus took.
					focusButtonPressed = true;
					isFocused = focusController.EnterFocusMode();
				}
				break;

			// Attacking -
			case KnightState.ATTACKING:

				// COMBO: Attack Input (Sword) - Axis
				if (attackAxisValue == attackAxisValueOn)
				{
					isUsingAxis = true;
					AttackPressed();
				}
				if (attackAxisValue == attackAxisValueOff && isUsingAxis)
				{
					isUsingAxis = false;
					AttackReleased();
				}

				// COMBO: Attack Input (Sword) - Keyboard
				if (Input.GetButton(inputAttack)) AttackPressed();
				if (Input.GetButtonUp(inputAttack) && !isUsingAxis) AttackReleased();

				break;

			// Charging -
			case KnightState.CHARGING:

				if (attackAxisValue == attackAxisValueOff && isUsingAxis)
				{
					isUsingAxis = false;
					AttackReleased();
				}

				if (Input.GetButtonUp(inputAttack) && !isUsingAxis) AttackReleased();

				break;

			// Blocking -
			case KnightState.BLOCKING:
				// Block Input
				if (Input.GetButtonUp(inputBlock)) UnBlock();

				// Enter Focus Mode
				if (Input.GetButton(inputFocus) && !focusButtonPressed)
				{
					focusButtonPressed = true;
					isFocused = focusController.EnterFocusMode();
				}
				if (Input.GetButtonUp(inputFocus))
				{
					focusButtonPressed = false;
					focusController.ExitFocusMode();
					isFocused = false;

					// Re-sends the block pose with isFocused now false, so the elements switch to
					// the unfocused block.
					knight.Block(lastDirection, isFocused);
					sword.Block(lastDirection, isFocused);
					shield.Block(lastDirection, isFocused);
				}
				break;

			// Busy - 
			case KnightState.BUSY:
				break;

			// DYING - 
			case KnightState.DYING:
				break;
			}
		}
	}

	// INPUT REACTIONS
	public virtual void AttackPressed()
	{
		// Called every frame the attack is held. For example, pressed at Time.time 10 with
		// chargeMinHoldTime 0.5, charging starts on the first held frame after 10.5 if energy
		// allows; a release before that is a normal attack.
		if (!isInteracting)
		{
			if (!attackTriggerIsPressed)
			{
				attackTriggerIsPressed = true;
				chargeInitialTime = Time.time;
			}
			// if we are passed the maxTime, enter Charging state
			if (Time.time > chargeInitialTime + chargeMinHoldTime &&
			currentState != KnightState.CHARGING &&
			energyController.EnoughEnergyToCharge())
			{
				EnterCharging();
			}
		}
	}
	public virtual void AttackReleased()
	{
		if (!isInteracting && attackTriggerIsPressed)
		{
			attackTriggerIsPressed = false;

			// A release after charging began fires the charged attack; otherwise it starts or
			// chains a normal attack.
			if (currentState == KnightState.CHARGING) Charge();
			else Attack();
		}
	}

	public virtual void Attack()
	{
		// The energy cost depends on attackNumber. The first attack clears running coroutines and
		// swings at once; later ones inside the combo window wait out the current swing in
		// ComboTime.
		if (energyController.EnoughEnergyToAttack(attackNumber))
			if (attackNumber == 0)
			{
				ShowDebug("First Attack");

				currentState = KnightState.ATTACKING;

				StopAllCoroutines();
				DoAttack();

				// Incremented after DoAttack, so hits from the first swing see attackNumber 1.
				attackNumber++;
			}
			else if (attackNumber < 3 && isComboAllowed)
			{
				float animationTime = knight.GetCurrentFrame();

				// combo time baby
				if (animationTime > comboMin && animationTime < comboMax)
				{
					ShowDebug("Combo Time!");

					// Stop Everything
					StopAllCoroutines();
					StartCoroutine(ComboTime(animationTime));
				}
				else
				{
					ShowDebug("The Combo Nazi: No More Combo for You");
					// A press outside the window blocks further combos until ResetCombatState
					// re-enables them.
					isComboAllowed = false;
				}
			}
	}

	public virtual void 	DoAttack()
	{
		// Energy stops recovering for the length of the swing, and is turned back on when the
		// attack ends or ResetCombatState runs.
		energyController.SetRecovering(false);
		energyController.AttackDone(attackNumber);

		knight.Attack(lastDirection, attackNumber);
		sword.Attack(lastDirection, attackNumber);
		shield.Attack(lastDirection, attackNumber);
		swordCollider.Attack(lastDirection, attackNumber);

		StartCoroutine(DoDisplacement(glideAmount, glideDuration, false));
		glideEffect.Play();

		// attackNumber still holds its value before the increment here: 0 and 1 play the vocal,
		// and 2 (the third swing) plays the special sound.
		if (attackNumber < 2) audioController.PlayAttackVocals();
		else
		{
			audioController.PlayAttackSpecial();
		}
		audioController.PlayAttackSword();

		StartCoroutine(WaitForAnimationEnd());
	}
	public virtual IEnumerator 	WaitForAnimationEnd()
	{
		// Polls each frame until the knight's animation frame lies between animationPauseFrame and
		// 1, treating values above 1 as not yet in range.
		while (knight.GetCurrentFrame() < animationPauseFrame || knight.GetCurrentFrame() > 1)
		{
			yield return 0;
		}
		SetAnimatorSpeed(0);

		yield return new WaitForSeconds(attackEndWaitTime);

		// Resume the animation.
		SetAnimatorSpeed(1);

		// The remaining wait covers the clip after the pause frame: a 1.0 s clip paused at 0.6
		// waits 0.4 s more before resetting.
		float animationTime = knight.GetAnimationLength();

		// Wait for the Animation to end
		yield return new WaitForSeconds(animationTime - (animationTime *(animationPauseFrame)));

		// Ends the attack chain, unless a combo press has already replaced this coroutine through
		// StopAllCoroutines.
		ResetCombatState();
		energyController.SetRecovering(true);
	}

	public virtual IEnumerator ComboTime(float animationTime)
	{
		// FAST FORWARD ANIMATION
		SetAnimatorSpeed(fastForwardSpeed);
		// Example: for a 1.0 s clip pressed at frame 0.4 with fastForwardSpeed 2, the remaining
		// 0.6 s plays in 0.3 s before the next swing.
		float duration = knight.GetAnimationLength();
		
		// Wait for the rest of the current animation, played at the fast forward speed
		yield return new WaitForSeconds((duration - (animationTime *duration)) / fastForwardSpeed);
		
		// Resume the animation.
		SetAnimatorSpeed(1);
		
		// Do another Attack
		DoAttack();
		// Incremented after DoAttack, as in Attack, so the second and third swings hit with
		// attackNumber 2 and 3.
		attackNumber++;
		
		// Wait for the CURRENT ANIMATION
		yield return StartCoroutine(WaitForAnimationEnd());
	}

	public virtual void EnterCharging()
	{
		ShowDebug("Charging...");

		currentState = KnightState.CHARGING;
		chargeIsSet = true;

		// Uses attack animation index 2 as the charge pose.
		knight.Attack(lastDirection, 2);
		sword.Attack(lastDirection, 2);
		shield.Attack(lastDirection, 2);
		swordCollider.Attack(lastDirection, 2);

		StartCoroutine(WaitForChargeAnim());
	}
	public virtual IEnumerator WaitForChargeAnim()
	{
		while (knight.GetCurrentFrame() < chargeFrameToHold || knight.GetCurrentFrame() > 1)
		{
			yield return 0;
		}
		SetAnimatorSpeed(0);

		chargeSwordEffect.Play();
		// Damage grows per second until it reaches chargeMaxDamage; with an increment of 10 and a
		// max of 30 this takes about 3 s, and the last step can overshoot slightly. The particle
		// size grows with it, and ResetCombatState sets both back to zero.
		while (chargeCurrentDamage < chargeMaxDamage)
		{
			chargeCurrentDamage += chargeDamageIncrement * Time.deltaTime;
			chargeSwordEffect.startSize += chargeParticleSizeIncrement * Time.deltaTime;
			yield return 0;
		}
	}

	public virtual void Charge()
	{
		ShowDebug("Charge Attack!");

		// BUSY rather than ATTACKING, so no combo input is accepted during the charged swing.
		currentState = KnightState.BUSY;

		energyController.SetRecovering(false);
		energyController.ChargedAttackDone();

		chargeSwordEffect.Stop();

		// Stops WaitForChargeAnim so damage stops growing; chargeCurrentDamage keeps its value for
		// HitOpponent.
		StopAllCoroutines();

		// Resume the animation.
		SetAnimatorSpeed(1);

		StartCoroutine(DoDisplacement(glideAmount, glideDuration, false));
		StartCoroutine(DoCharge());

		audioController.PlayAttackSpecial();
		audioController.PlayAttackSword();
	}
	/// <summary>
	/// Freezes at a fixed 0.7 of the animation for chargeRecoveryTime, then waits for the part of
	/// the clip after animationPauseFrame before resetting.
	/// </summary>
	public virtual IEnumerator DoCharge()
	{
		// Hold the animation wait and then continue
		while (knight.GetCurrentFrame() < 0.7f || knight.GetCurrentFrame() > 1)
		{
			yield return 0;
		}
		SetAnimatorSpeed(0);

		yield return new WaitForSeconds(chargeRecoveryTime);

		// Resume the animation.
		SetAnimatorSpeed(1);


		float animationTime = knight.GetAnimationLength();

		// Wait for the Animation to end
		yield return new WaitForSeconds(animationTime - (animationTime *(animationPauseFrame)));

		ResetCombatState();
		energyController.SetRecovering(true);
	}

	// Block the Opponent Damage
	public virtual void Block()
	{
		ShowDebug("Blocking");

		// When focused, the block takes effect at once; otherwise it only counts once the
		// animation reaches blockIsReadyOnFrame. Energy stops recovering while the block is
		// active.
		currentState = KnightState.BLOCKING;

		knight.Block(lastDirection, isFocused);
		sword.Block(lastDirection, isFocused);
		shield.Block(lastDirection, isFocused);

		if (isFocused)
		{
			isBlocking = true;
			energyController.SetRecovering(false);
		}
		else
		{
			StartCoroutine(WaitForBlockToBeActive());
		}
	}

	public virtual IEnumerator WaitForBlockToBeActive()
	{
		while (knight.GetCurrentFrame() < blockIsReadyOnFrame || knight.GetCurrentFrame() > 1)
		{
			yield return 0;
		}
		isBlocking = true;
		energyController.SetRecovering(false);
	}

	// Stop blocking in case we didn't get hit, and react appropriately
	// Ready to act again
	public virtual void UnBlock()
	{
		ShowDebug("UnBlocking");

		// Stopping coroutines also cancels WaitForBlockToBeActive if the block was not yet active.
		isBlocking = false;

		StopAllCoroutines();

		ResetCombatState();
		energyController.SetRecovering(true);
	}

	public virtual void StepBack()
	{
		ShowDebug("Stepping Back");

		currentState = KnightState.BUSY;

		knight.StepBack(lastDirection);
		sword.StepBack(lastDirection);
		shield.StepBack(lastDirection);

		// inReverse true moves away from the facing; the knight stays BUSY until
		// WaitForStepBackToEnd resets after stepBackDuration.
		StartCoroutine(DoDisplacement(stepBackAmount, stepBackDuration, true));

		// Wait for it to finish, and set currentStateAgain.
		StartCoroutine(WaitForStepBackToEnd());
	}

	// Wait for Step Back Duration and then stop jumping
	public virtual IEnumerator WaitForStepBackToEnd()
	{
		yield return new WaitForSeconds(stepBackDuration);

		ResetCombatState();
	}

	// Taking Damage - Animation
	public virtual void WasHit(GameObject opponent, int damage, bool isHeavy)
	{
		bool validHit = false;

		// While blocking, a hit only drains energy, unless the energy drops to zero or below, in
		// which case the hit lands as normal.
		if (isBlocking)
		{
			// Block Damage
			energyController.BlockedDamage();

			if (energyController.GetEnergyLevel() <= 0)
			{
				validHit = true;
			}
		}

		// An unblocked hit lands unless the knight is already DYING.
		if (validHit || (!isBlocking && currentState != KnightState.DYING))
		{
			ShowDebug("I was hit by " + opponent.name + " with damage of " + damage);
			damageHit = damage;

			currentState = KnightState.BUSY;
			currentHealth -= damage;

			audioController.PlayDamageDefault();

			if (currentHealth <= 0)
			{
				Respawn();
			}
			else
			{
				// Clears running actions such as attacks or charges before the hit reaction plays.
				StopAllCoroutines();
				knight.Hit(lastDirection);
				sword.Hit(lastDirection);
				shield.Hit(lastDirection);

				StartCoroutine(WaitForHitToEnd());
			}
		}
		else ShowDebug ("I was hit but I'm blocking");

		// Knock-back runs for every hit, blocked or not, pushing against the facing.
		StartCoroutine(DoDisplacement(hitEffectAmount, hitEffectDuration, true));
	}

	//ATTACKING THE OPPONENT
	public virtual void HitOpponent(GameObject opponent)
	{
		float damage = playerAttackDamage;
		bool isHeavy = false;

		// The charge overrides the combo count; otherwise attackNumber 1 uses playerAttackDamage,
		// 2 the mid combo damage, and 3 the last combo damage as a heavy hit.
		if (chargeIsSet)
		{
			damage = chargeCurrentDamage;
			isHeavy = true;
		}
		else if (attackNumber == 2)
		{
			damage = playerComboMidDamage;
		}
		else if (attackNumber == 3)
		{
			damage = playerComboLastDamage;
			isHeavy = true;
		}

		ShowDebug("Doing damage of " + damage + " to " + opponent.name);
		damageAttack = damage;

		ICombatable combatScript = (ICombatable)opponent.GetComponent(typeof(ICombatable));
		// Damage is truncated to int, so a charge of 7.9 deals 7; the opponent needs an
		// ICombatable component.
		combatScript.WasHit(gameObject, (int)damage, isHeavy);
	}

	// i have been hit, regain ability to control.

	public virtual IEnumerator WaitForHitToEnd()
	{
		// hitEffectDuration times both the knock-back and the lockout before control returns.
		yield return new WaitForSeconds(hitEffectDuration);

		ResetCombatState();
	}

	public virtual void 	Respawn()
	{
		ShowDebug("I'm dead!");

		// DYING makes WasHit ignore further hits and Update ignore input until WaitForRespawnToEnd
		// resets the state.
		currentState = KnightState.DYING;

		StopAllCoroutines();

		knight.Death(lastDirection);
		sword.Death(lastDirection);
		shield.Death(lastDirection);

		audioController.PlayDeathAndDisappear();

		StartCoroutine(WaitForRespawnToEnd());
	}
	
	public virtual IEnumerator WaitForRespawnToEnd()
	{
		// respawn at checkpoint 
		yield return new WaitForSeconds(deathAnimationDuration);

		((Rigidbody2D)GetComponent(typeof(Rigidbody2D))).gravityScale = 0;
		
		// Health refills and the knight returns to the position recorded in Start.
		currentHealth = playerHealth;
		transform.position = initialPosition;

		ResetCombatState();
	}

	// Used for taking damage instead of being Attacked Primarily
	public virtual 	void Damage(float damage)
	{
		// Unlike WasHit, this path ignores blocking and plays no damage sound.
		ShowDebug("Hit! Damage of " + damage);

		currentState = KnightState.BUSY;
		currentHealth -= damage;

		if (currentHealth <= 0)
		{
			Respawn();
		}
		else
		{
			StopAllCoroutines();
			knight.Hit(lastDirection);
			sword.Hit(lastDirection);
			shield.Hit(lastDirection);

			StartCoroutine(WaitForHitToEnd());
		}
	}


	public virtual 	bool 			IsPlayerFocused() { return isFocused; }

	public virtual 	KnightDirection GetFocusDirection() { return focusController.GetFocusDirection(); }

	public virtual void Roll(KnightDirection direction)
	{
		// Rolls only from NOTBUSY with enough energy; knightMovement stays flagged as rolling
		// until WaitForRollToFinish or ResetCombatState clears it.
		if (currentState == KnightState.NOTBUSY && energyController.EnoughEnergyToRoll())
		{
			energyController.RollDone();
			knightMovement.IsRolling(true);

			ForceElementStateUpdate(direction, KnightBehaviour.RollFocus);

			currentState = KnightState.BUSY;

			StartCoroutine(DoDisplacement(rollAmount, rollDuration, false));
			StartCoroutine(WaitForRollToFinish());
		}
	}

	private IEnumerator WaitForRollToFinish()
	{
		yield return new WaitForSeconds(rollDuration);
		knightMovement.IsRolling(false);

		ResetCombatState();
	}

	public virtual void OnActionElement(bool on) { isInteracting = on; }

	// Glide Animation - 
	public virtual IEnumerator DoDisplacement(float amount, float duration, bool inReverse)
	{
		// Displacement Variables
		float delta = amount/duration;
		// Moves at amount/duration units per second until the x offset from the start reaches
		// amount; 2 units over 0.5 s moves at 4 per second and can pass the target by one frame's
		// step. For a direction other than Left or Right, nothing moves.
		float currentPosition = transform.position.x;

		// if we are going backwards while facing right, or going forward while facing left
		if ((lastDirection == KnightDirection.Right && inReverse == true) ||
			(lastDirection == KnightDirection.Left && inReverse == false))
		{
			while ( transform.position.x > (currentPosition-amount) )
			{
				transform.position = new Vector3(transform.position.x - (delta * Time.deltaTime) , transform.position.y,transform.position.z);
				yield return 0;
			}
		}
		// or if we are going forward while facing right, or going backwards while facing left
		else if ((lastDirection == KnightDirection.Right && inReverse == false) ||
			(lastDirection == KnightDirection.Left && inReverse == true))
		{
			while ( transform.position.x < (currentPosition+amount) )
			{
				transform.position = new Vector3(transform.position.x + (delta * Time.deltaTime) , transform.position.y,transform.position.z);
				yield return 0;
			}
		}
	}


	public virtual void SetAnimatorSpeed(float speed) 
	{
		knight.SetAnimatorSpeed(speed);
		sword.SetAnimatorSpeed(speed);
		shield.SetAnimatorSpeed(speed);
		// The sword collider's animator is paused and sped up along with the visible elements.
		swordCollider.SetAnimatorSpeed(speed);
	}

	public virtual void ResetCombatState() 
	{
		// This stops every coroutine on the knight, including any displacement still in progress.
		// It returns everything to the idle state: combo count, charge, block, focus, animator speed
		// and element animations.
		StopAllCoroutines();
		isBlocking = false;
		attackNumber = 0;
		isComboAllowed = true;
		chargeCurrentDamage = 0;
		chargeIsSet = false;
		chargeSwordEffect.Stop();
		chargeSwordEffect.startSize = 0;

		knightMovement.IsRolling(false);

		focusButtonPressed = false;
		isFocused = false;

		SetAnimatorSpeed(1);

		// Restores the pose from KnightMovement's last direction and behaviour, because poses set
		// during actions bypass UpdateElementState.
		ForceElementStateUpdate(knightMovement.GetLastDirection(), knightMovement.GetLastBehaviour());

		swordCollider.Reset();

		energyController.SetRecovering(true);

		currentState = KnightState.NOTBUSY;
	}

	public virtual void UpdateElementState(KnightDirection direction, KnightBehaviour behaviour) 
	{
		// Ignored while any action runs, so movement cannot override an action's pose;
		// ForceElementStateUpdate skips this check.
		if (currentState == KnightState.NOTBUSY)
		{
			lastDirection = direction;
			lastBehaviour = behaviour;

			knight.UpdateState(direction, behaviour);
			sword.UpdateState(direction, behaviour);
			shield.UpdateState(direction, behaviour);
		}
	}
	
	public virtual void ForceElementStateUpdate(KnightDirection direction, KnightBehaviour behaviour)
	{
		lastDirection = direction;
		lastBehaviour = behaviour;

		knight.UpdateState(direction, behaviour);
		sword.UpdateState(direction, behaviour);
		shield.UpdateState(direction, behaviour);
	}

	/// <summary>
	/// Changes the facing only and leaves lastBehaviour as it is.
	/// </summary>
	public virtual void ForceDirectionUpdate(KnightDirection direction)
	{
		lastDirection = direction;

		knight.UpdateDirection(direction);
		sword.UpdateDirection(direction);
		shield.UpdateDirection(direction);
	}

	public virtual KnightBehaviour	GetCurrentBehaviour() { return lastBehaviour; }
	public virtual KnightDirection	GetCurrentDirection() { return lastDirection; }

	public virtual bool	IsPlayerAttacking()
	{
		bool returnValue = false;
		
		if (currentState == KnightState.ATTACKING) returnValue = true;
		
		return returnValue;
	}
	
	public virtual bool	IsPlayerBlocking()
	{
		bool returnValue = false;
		
		if (currentState == KnightState.BLOCKING) returnValue = true;
		
		return returnValue;
	}

	public virtual bool	IsPlayerBusy()
	{
		bool returnValue = false;

		// While focused, blocking does not count as busy; when unfocused, any state other than
		// NOTBUSY does.
		if (isFocused) 
		{
			if (currentState != KnightState.NOTBUSY && currentState != KnightState.BLOCKING) returnValue = true;
		}
		else
		{
			if (currentState != KnightState.NOTBUSY) returnValue = true;
		}
		
		return returnValue;
	}

	public virtual BoxCollider2D GetBodyCollider() { return myBodyCollider; }

	public virtual void ShowDebug(string message) { if(showDebug) Debug.Log(message); }

	public virtual void OnGUI()
	{
		// Draws the last damage dealt and taken in red on each GUI pass.
		GUI.color = Color.red;
		GUI.Label (new Rect(10, 40, 200, 30), "Damage Attack: " + damageAttack);
		GUI.Label (new Rect(10, 70, 200, 30), "Damage Hit: " + damageHit);
	}

}
