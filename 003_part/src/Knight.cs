/*
 * Coordinates a knight character: Awake fetches its movement, attack, animation, focus, block,
 * stairs, energy and audio components once, and the input methods gate every request on the public
 * state flags before delegating to those components. The flags are shared state that the
 * components set back through the event-handler methods; KnightAttack, for example, calls
 * SetIsBusy, SetIsAttacking and SetIsCharging around each swing. Update keeps focus mode alive
 * only while a focused or newly available enemy exists. Facing is tracked as a current and a last
 * direction, and a frame where they differ turns the knight instead of moving it.
 */
using System;
using UnityEngine;

[Serializable]
public class Knight : KnightBase
{
	private KnightAnimation anim;
	private KnightMovements movement;
	private KnightAttack attack;
	private KnightFocus focus;
	private KnightBlock block;
	private AudioEffectsMovement audioEffects;
	private KnightStairs stairs;
	private KnightEnergy energy;
	public bool doTurn;
	public bool doSlide;
	public bool isBusy;
	public bool isAttacking;
	public bool isWalking;
	public bool isCharging;
	public bool isRunning;
	public bool isTryingToFocus;
	
	public bool isFocused;
	
	public bool isBlocking;
	public bool isBlockingDamage;
	public bool isCrouching;
	
	public bool isRolling;
	public bool isRollingIsDone;
	
	public bool isBeingHit;
	
	public bool isDying;
	
	public bool isWithinStairs;
	public bool isWalkingStairs;
	
	public bool isInteracting;
	
	public bool isTurning;
	
	public KnightDirection currentDirection;
	public KnightDirection lastDirection;

	/// <summary>
	/// Focus, audio and energy are also searched in child objects, the rest only on this
	/// GameObject; a missing component is logged, and setup carries on.
	/// </summary>
	public virtual void Awake ()
	{
		movement = (KnightMovements)GetComponent (typeof(KnightMovements));
		if (!movement)
			DebugError ("Movement Not Found!");
		attack = (KnightAttack)GetComponent (typeof(KnightAttack));
		if (!attack)
			DebugError ("Attack Not Found!");
		anim = (KnightAnimation)GetComponent (typeof(KnightAnimation));
		if (!anim)
			DebugError ("Animation Not Found!");
		focus = (KnightFocus)GetComponentInChildren (typeof(KnightFocus));
		if (!focus)
			DebugError ("Focus Not Found!");
		block = (KnightBlock)GetComponent (typeof(KnightBlock));
		if (!block)
			DebugError ("Block Not Found!");
		audioEffects = (AudioEffectsMovement)GetComponentInChildren (typeof(AudioEffectsMovement));
		if (!audioEffects)
			DebugError ("Audio Not Found!");
		stairs = (KnightStairs)GetComponent (typeof(KnightStairs));
		if (!stairs)
			DebugError ("Stairs Not Found!");
		energy = (KnightEnergy)GetComponentInChildren (typeof(KnightEnergy));
		if (!energy)
			DebugError ("Energy Not Found!");
	}

	public virtual void Start ()
	{
		// Both directions start as Left, so a first positive axis in Walk turns the knight before
		// it moves: currentDirection becomes Right, differs from lastDirection, and that frame
		// only turns.
		currentDirection = KnightDirection.Left;
		lastDirection = currentDirection;
	}

	public virtual void Update ()
	{
		//Focus Mode
		if (isFocused) {

			// When the focused enemy is invalid but IsNewEnemyAvailable returns true, this frame
			// neither leaves focus mode nor updates the camera target.
			if (!focus.IsFocusedEnemyValid ()) {
				if (!focus.IsNewEnemyAvailable ()) {
					focus.ExitFocusMode ();
					isFocused = false;
				}
			} else {
				focus.UpdateCameraTarget ();
			}
		}

	}

	public virtual void Walk (float axis)
	{
		// Walk input is ignored entirely while busy (for example mid-attack), on stairs, being hit
		// or rolling.
		if (isBusy || isWalkingStairs || isBeingHit || isRolling)
			return;
		//Focus Mode
		if (isFocused) {
			// In focus mode the knight faces the focus target whatever the axis sign, and
			// currentDirection and lastDirection are left untouched.
			KnightDirection focusDirection = focus.GetFocusDirection ();
			anim.SetDirection(focusDirection);
			if (axis == 0) {
				isWalking = false;
				if (isBlocking)
					anim.BlockFocusIdle ();
				else if (isCrouching)
					anim.IdleFocus ();
				else
					anim.IdleFocus ();
				return;
			}
			//Focus + Blocking
			if (isBlocking) {
				anim.BlockFocusWalk ();
				movement.Walk (axis);
				return;
			}
			//Focus + Crouching
			if (isCrouching && !isRollingIsDone){
				if (axis > 0)
					movement.Roll (KnightDirection.Right);
				else 
					movement.Roll (KnightDirection.Left);
			} 
			//Focus + Walking-Running
			else {
				isWalking = true;
				anim.WalkFocus ();
				movement.Walk (axis);
				audioEffects.PlayWalkingSounds ();
			}
		}
		//No Focus
		else if (!isBlocking) {
			if (axis > 0) {
				isWalking = true;
				currentDirection = KnightDirection.Right;
				anim.SetDirection (currentDirection);
			} else if (axis < 0) {
				isWalking = true;
				currentDirection = KnightDirection.Left;
				anim.SetDirection (currentDirection);
			} else {
				isWalking = false;
				movement.Walk (0);
				anim.Idle ();
			}
			// On the frame the direction flips, the knight only turns, and only if doTurn or
			// doSlide is set; lastDirection is updated either way, so the next frame moves.
			// Example: last Left, running, axis 0.5 gives TurnAroundAndSlide(Left, Right, 0.5),
			// then on the next frame Run animation and Walk(0.5).
			if (axis != 0) {
				//No Focus + Running
				if (isRunning) {
					if (currentDirection != lastDirection) {
						if (doSlide)
							movement.TurnAroundAndSlide (lastDirection, currentDirection, axis);
						lastDirection = currentDirection;
					} else {
						anim.Run ();
						movement.Walk (axis);
						audioEffects.PlayRunningSounds ();
					}
				} 
				//No Focus + Walking
				else {
					if (currentDirection != lastDirection) {
						if (doTurn)
							movement.TurnAround (lastDirection, currentDirection);
						lastDirection = currentDirection;
					} else {
						anim.Walk ();	
						movement.Walk (axis);
						audioEffects.PlayWalkingSounds ();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The same button crouches in focus mode and runs otherwise; running stops energy recovery.
	/// </summary>
	public virtual void Run (bool pressed)
	{
		if (isBusy) 
			return;
		if (pressed) {
			//Focus Mode - Crouch
			if (isFocused) {
				if (!isBlocking && !isRolling && !isRollingIsDone)
					isCrouching = true;
			}
			//No Focus - Run
			else {
				isRunning = true;
				movement.SetSpeedToRun ();
				energy.SetRecovering (false);
			}
		} else {
			// Release re-enables rolling, restores the walk speed that fits the current mode,
			// clears crouch and run, and resumes energy recovery.
			if (isFocused) {
				//If we're on Roll
				if (isRollingIsDone)
					isRollingIsDone = false;
				movement.SetSpeedToBattleWalk ();
			} else {
				movement.SetSpeedToWalk ();
			}		
			isCrouching = false;
			isRunning = false;
			energy.SetRecovering (true);
		}
	}

	public virtual void WalkStairs (float axis)
	{
		if (isBusy)
			return;
		// Stair walking starts only from the matching end: a positive axis at the bottom or a
		// negative one at the top. After that it stays on until SetIsWalkingStairs(false) or
		// StopKnight.
		if (isWithinStairs && !isWalkingStairs) {
			if (axis > 0 && stairs.IsOnStairsBottom ()) {
				isWalkingStairs = true;
			} else if (axis < 0 && stairs.IsOnStairsTop ()) {
				isWalkingStairs = true;
			} else {
				isWalkingStairs = false;
			}
		}
		if (!isWalkingStairs)
			return;
		if (axis > 0) {
			// Running on stairs is inferred from the current speed equalling runSpeed, which
			// Run(true) set.
			stairs.MoveOnStairs (movement.currentSpeed, true, movement.currentSpeed == movement.runSpeed);
		} else if (axis < 0) {
			stairs.MoveOnStairs (movement.currentSpeed, false, movement.currentSpeed == movement.runSpeed);
		} else {
			anim.Idle ();
		}	
		// Syncing both directions to the stairs keeps Walk from triggering a turn when the knight
		// steps off.
		currentDirection = stairs.GetStairsDirection ();
		lastDirection = currentDirection;
	}

	public virtual void Attack (bool pressed)
	{
		// isBusy is not checked here because DoAttack sets it during every swing; checking it
		// would drop the combo presses that KnightAttack times.
		if (isBlocking || isWalkingStairs || isInteracting || isBeingHit || isTurning || isRolling || isDying)
			return;
		attack.Attack (pressed);
	}


	public virtual void Focus (bool pressed)
	{
		if (isBusy || isWalkingStairs)
			return;
		// A press enters focus only when no attempt is pending and the knight is not already
		// focused; a release exits focus or cancels a pending attempt.
		if (pressed) {
			if (!isTryingToFocus) {
				if (!isFocused) {
					focus.EnterFocusMode ();
				}
			}
		} else {
			if (isFocused) {
				focus.ExitFocusMode ();
			} else if (isTryingToFocus) {
				isTryingToFocus = false;
			}
		}

	}

	public virtual void ChangeFocus (float sign)
	{
		if (isBusy || isWalkingStairs || !isFocused)
			return;
		focus.MoveToNextEnemy (sign);
	}

	public virtual void Block (bool pressed)
	{
		if (isBusy || isWalkingStairs)
			return;
		// A press enters blocking once, in the focus or plain variant; a release exits if either
		// blocking flag is still set.
		if (pressed) {
			if (!isBlockingDamage && !isBlocking) {
				if (isFocused) {
					block.EnterBlockFocus ();
				} else {
					block.EnterBlock ();
				}
			}
		} else if (isBlockingDamage || isBlocking) {
			if (isFocused) {
				block.ExitBlockFocus ();
			} else {
				block.ExitBlock ();
			}
		}
	}

	#region event handlers

	public virtual void SetIsBusy (bool isBusy)
	{
		this.isBusy = isBusy;
	}

	public virtual void SetIsAttacking (bool isAttacking)
	{
		this.isAttacking = isAttacking;
	}

	public virtual void SetIsCharging (bool isCharging)
	{
		this.isCharging = isCharging;
	}

	public virtual void SetIsFocused (bool isFocused)
	{
		// Both blocking flags are cleared, so FocusHasChanged restores a block only if it runs
		// while they are still set.
		this.isFocused = isFocused;
		isBlocking = false;
		isBlockingDamage = false;
	}

	public virtual void SetIsTryingToFocus (bool isTryingToFocus)
	{
		this.isTryingToFocus = isTryingToFocus;
	}

	public virtual void FocusHasChanged (bool enter)
	{
		// A held block is re-entered in the variant matching the new focus state; otherwise the
		// idle animation for that mode plays.
		if (isBlocking || isBlockingDamage) {
			if (isFocused) {
				block.EnterBlockFocus ();
			} else {
				block.EnterBlock ();
			}
		} else if (enter) {
			anim.IdleFocus ();
		} else {
			anim.Idle ();
		}
	}

	public virtual void OnActionElement (bool on)
	{
		isInteracting = on;
	}

	public virtual void SetIsBlocking (bool isBlocking)
	{
		this.isBlocking = isBlocking;
	}

	public virtual void SetIsBlockingDamage (bool isBlockingDamage)
	{
		this.isBlockingDamage = isBlockingDamage;
	}

	public virtual void SetIsRolling (bool isRolling)
	{
		this.isRolling = isRolling;
	}

	public virtual void SetIsDying (bool isDying)
	{
		this.isDying = isDying;
	}

	public virtual void SetIsTurning (bool isTurning)
	{
		this.isTurning = isTurning;
	}

	public virtual void SetIsBeingHit (bool isBeingHit)
	{
		this.isBeingHit = isBeingHit;
	}

	public virtual void SetIsWithinStairs (bool isWithinStairs)
	{
		this.isWithinStairs = isWithinStairs;
	}

	public virtual void SetIsWalkingStairs (bool isWalkingStairs)
	{
		this.isWalkingStairs = isWalkingStairs;
	}

	public virtual void StopKnight (bool stop)
	{
		// Stairs state is cleared even when stop is false. The animation faces Right, but
		// currentDirection and lastDirection keep their values.
		isWithinStairs = false;
		isWalkingStairs = false;
		isBusy = stop;
		anim.SetDirection (KnightDirection.Right);
		anim.Idle ();
	}

	#endregion
}
