/*
 * Moves the knight along x and runs its timed actions (roll, turn, turn with slide and fixed
 * displacements) as coroutines. The Knight component holds the busy, rolling and turning flags,
 * and KnightAnimation plays the clips. Walk is called with an axis and tracks how long the knight
 * has stood still. TurnAroundAndSlide uses that time to choose between sliding and turning in
 * place. Awake looks up the components, and all other members use them.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class KnightMovements : KnightBase {
	Knight knight;
	KnightAnimation anim;
	public float walkSpeed;
	public float runSpeed;
	public float battleSpeed;
	public float rollAmount;
	public float rollDuration;
	public float turnSlideAmount;
	public float turnSlideDuration;
	public float minRunTimeToSlide;
	public float runInitialTime;
	public float currentSpeed;
	KnightEnergy energy;
	/// <summary>
	/// isStopped, stopInitialTime and stopDuration together measure the current or most recent
	/// standstill for TurnAroundAndSlide.
	/// </summary>
	bool isStopped;
	float stopInitialTime;
	float stopDuration;
	public float stopMinDuration;
	
	public KnightMovements()
	{
	}
	
	public virtual  void Awake()
	{
		knight = (Knight)GetComponentInChildren(typeof(Knight));
		if (knight == null) {
			DebugError("Knight not found!");
		}
		anim = (KnightAnimation)GetComponent(typeof(KnightAnimation));
		if (anim == null) {
			DebugError("Animation not found!");
		}
		energy = (KnightEnergy)GetComponentInChildren(typeof(KnightEnergy));
		if (energy == null) {
			DebugError("Energy not found!");
		}
	}
	
	public virtual  void Start()
	{
		currentSpeed = walkSpeed;
	}
	
	public virtual  void Walk(float axis)
	{
		// Only the sign of axis matters, so 0.3 and 1 both move currentSpeed times deltaTime.
		if (axis != 0) {
			if (isStopped) {
				isStopped = false;
			}
			else {
				// The reset happens only on the second consecutive moving frame. The first moving
				// frame after a stop keeps the stop length, so a turn requested then still sees
				// it.
				stopDuration = 0;
			}
			Vector3 position = transform.position;
			position.x += Mathf.Sign(axis) * currentSpeed * Time.deltaTime;
			transform.position = position;
		}
		else {
			if (!isStopped) {
				isStopped = true;
				stopInitialTime = Time.time;
			}
			else {
				// Measured from the first still frame, so it grows for as long as axis stays 0.
				stopDuration = Time.time - stopInitialTime;
			}
		}
	}
	
	public virtual  void Roll(KnightDirection direction)
	{
		if (energy.EnoughEnergyToRoll()) {
			DebugMessage("Rolling!");
			// Cancels any displacement, turn or roll timer in progress before the new roll starts.
			StopAllCoroutines();
			knight.SetIsBusy(true);
			knight.SetIsRolling(true);
			energy.RollDone();
			anim.SetDirection(direction);
			anim.Roll();
			StartCoroutine(DoDisplacement(direction, rollAmount, rollDuration, false));
			// Busy and rolling clear after rollDuration, the same time the roll displacement
			// lasts.
			StartCoroutine(WaitForRollToFinish());
		}
	}
	
	private IEnumerator WaitForRollToFinish()
	{
		yield return new WaitForSeconds(rollDuration);
		knight.SetIsBusy(false);
		knight.SetIsRolling(false);
		knight.isRollingIsDone = true;
	}
	
	public virtual  void TurnAround(KnightDirection fromDirection, KnightDirection toDirection)
	{
		knight.SetIsBusy(true);
		knight.SetIsTurning(true);
		anim.SetDirection(fromDirection);
		anim.TurnAround();
		StartCoroutine(WaitForTurnAroundToFinish(toDirection));
	}
	
	private IEnumerator WaitForTurnAroundToFinish(KnightDirection toDirection)
	{
		// The clip length is read only after the end of the frame in which the turn was triggered.
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(anim.GetAnimationLength());
		anim.SetDirection(toDirection);
		knight.SetIsBusy(false);
		knight.SetIsTurning(false);
	}
	
	public virtual  void TurnAroundAndSlide(KnightDirection fromDirection, KnightDirection toDirection, float axis)
	{
		knight.SetIsBusy(true);
		knight.SetIsTurning(true);
		anim.SetDirection(fromDirection);
		// For example, with stopMinDuration 0.2, a 0.1 stop slides and a 0.5 stop turns in place.
		// While moving continuously stopDuration is 0, so turning mid-run always slides.
		if (stopDuration < stopMinDuration) {
			anim.TurnAroundSlide();
			// The slide carries the knight onward in its old facing direction before the turn
			// plays.
			StartCoroutine(DoDisplacement(fromDirection, turnSlideAmount, turnSlideDuration, false));
			StartCoroutine(WaitForSlideToFinish(fromDirection, toDirection));
		}
		else {
			anim.TurnAround();
			StartCoroutine(WaitForTurnAroundToFinish(toDirection));
		}
	}
	
	private IEnumerator WaitForSlideToFinish(KnightDirection fromDirection, KnightDirection toDirection)
	{
		yield return new WaitForSeconds(turnSlideDuration);
		anim.SetDirection(fromDirection);
		anim.TurnAround();
		StartCoroutine(WaitForTurnAroundToFinish(toDirection));
	}
	
	public virtual  void Displace(float amount, float duration, bool inReverse)
	{
		StartCoroutine(DoDisplacement(anim.currentDirection, amount, duration, inReverse));
	}
	
	public virtual  IEnumerator DoDisplacement(KnightDirection direction, float amount, float duration, bool inReverse)
	{
		// Time-bounded: amount 2 over 0.5 s moves at 4 units/s, and the total distance depends on
		// frame timing. With duration 0 the loop is never entered.
		float delta = amount / duration;
		float initialTime = Time.time;
		// Moves toward -x for Left, or for Right when reversed. Other direction values match
		// neither branch and move nothing.
		if (direction == KnightDirection.Right && inReverse || direction == KnightDirection.Left && !inReverse) {
			while (Time.time < initialTime + duration) {
				Vector3 position = transform.position;
				position.x -= delta * Time.deltaTime;
				transform.position = position;
				yield return 0;
			}
		}
		else {
			if (direction == KnightDirection.Right && !inReverse || direction == KnightDirection.Left && inReverse) {
				while (Time.time < initialTime + duration) {
					Vector3 position = transform.position;
					position.x += delta * Time.deltaTime;
					transform.position = position;
					yield return 0;
				}
			}
		}
	}
	
	public virtual  void AreaDisplace(float amount, float duration, bool isLeft)
	{
		StartCoroutine(DoAreaDisplacement(amount, duration, isLeft));
	}
	
	public virtual  IEnumerator DoAreaDisplacement(float amount, float duration, bool isLeft)
	{
		// Distance-bounded, unlike DoDisplacement: it stops once x passes initialX ± amount and
		// can overshoot by one step. With amount 0 the loop is never entered.
		float delta = amount / duration;
		float initialX = transform.position.x;
		if (isLeft) {
			while (transform.position.x > initialX - amount) {
				Vector3 position = transform.position;
				position.x -= delta * Time.deltaTime;
				transform.position = position;
				yield return 0;
			}
		}
		else {
			while (transform.position.x < initialX + amount) {
				Vector3 position = transform.position;
				position.x += delta * Time.deltaTime;
				transform.position = position;
				yield return 0;
			}
		}
	}
	
	public virtual  void SetSpeedToWalk()
	{
		currentSpeed = walkSpeed;
	}
	
	public virtual  void SetSpeedToRun()
	{
		currentSpeed = runSpeed;
	}
	
	public virtual  void SetSpeedToBattleWalk()
	{
		currentSpeed = battleSpeed;
	}
	
	public virtual  void Reset()
	{
		base.Reset();
		// Also cancels in-flight rolls, turns and displacements, along with their pending flag
		// updates.
		StopAllCoroutines();
		knight.SetIsRolling(false);
	}
}
