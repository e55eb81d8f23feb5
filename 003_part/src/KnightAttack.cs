/*
 * Runs the knight's melee attacks. Releasing the attack button starts a swing, and releases timed
 * inside a window chain up to three hits. Holding the button before the first hit, with enough
 * energy, turns it into a charged attack whose damage grows while held. Each swing runs as a
 * coroutine that freezes the animator at a set frame, waits, resumes and then calls Reset. Reset
 * clears the counters and hands the busy, attacking and charging flags back to Knight. HitOpponent
 * picks damage from the attack number or the charge value.
 */
using System;
using UnityEngine;
using System.Collections;


[Serializable]
public class KnightAttack : KnightBase
{
	private Knight knight;
	private KnightEnergy energy;
	private KnightAnimation anim;
	private AudioEffectsComponent audioController;
	private KnightMovements movement;
	public BoxCollider2D bodyCollider;
	public float animationPauseFrame;
	public float attackEndWaitTime;
	public float comboMin;
	public float comboMax;
	public float fastForwardSpeed;
	private int attackNumber;
	private bool isComboAllowed = true;
	public float glideAmount;
	public float glideDuration;
	public ParticleSystem glideEffect;
	public float chargeMinHoldTime;
	public float chargeFrameToHold;
	public float chargeMaxDamage;
	public float chargeDamageIncrement;
	public float chargeParticleSizeIncrement;
	public float chargeRecoveryTime;
	private float chargeInitialTime;
	private bool chargeIsSet;
	private float chargeCurrentDamage;
	private bool chargeTimeIsSet;
	public ParticleSystem chargeSwordEffect;
	public Light chargeSwordLight;
	public float playerAttackDamage;
	public float playerComboMidDamage;
	public float playerComboLastDamage;
	private bool attackPressed;
	private bool isCharging;
	private bool isBusy;
	private float damageAttack;

	public virtual void Awake ()
	{
		knight = (Knight)GetComponentInChildren (typeof(Knight));
		if (!knight)
			DebugError ("Knight not found!");
		energy = (KnightEnergy)GetComponentInChildren (typeof(KnightEnergy));
		if (!energy)
			DebugError ("Energy not found!");
		anim = (KnightAnimation)GetComponent (typeof(KnightAnimation));
		if (!anim)
			DebugError ("Animation not found!");
		audioController = (AudioEffectsComponent)GetComponentInChildren (typeof(AudioEffectsComponent));
		if (!audioController)
			DebugError ("Audio not found!");
		movement = (KnightMovements)GetComponent (typeof(KnightMovements));
		if (!movement)
			DebugError ("Movement not found!");
	}


	/// <summary>
	/// Charging needs repeated pressed=true calls: for example, with chargeMinHoldTime 0.5, a press
	/// at t=10 and a held call at t=10.6 enters charging once, provided no swing has started.
	/// </summary>
	public virtual void Attack (bool pressed)
	{
		if (isBusy)
			return;
		if (pressed) {
			if (!attackPressed) {
				attackPressed = true;
				if (attackNumber == 0)
					chargeInitialTime = Time.time;
			} else if (attackNumber == 0 && Time.time > chargeInitialTime + chargeMinHoldTime && !isCharging && energy.EnoughEnergyToCharge ()) {
				isCharging = true;
				EnterCharging ();
			}
		} else {
			if (attackPressed) {
				attackPressed = false;
				if (isCharging) {
					Charge ();
				} else {
					Attack ();
				}
			}
		}
	}

	public virtual void Attack ()
	{
		// Without enough energy for this attack number, the release is silently dropped.
		if (!energy.EnoughEnergyToAttack (attackNumber))
			return;
		DebugMessage ("Attack");
		// attackNumber counts swings already started; DoAttack runs before the increment, so the
		// animation gets 0, 1, 2 and HitOpponent later sees 1, 2, 3.
		if (attackNumber == 0) {
			StopAllCoroutines ();
			DoAttack ();
			attackNumber++;
		} else if (attackNumber < 3 && isComboAllowed) { //combo
			DebugMessage ("Combo");
			float animationTime = anim.GetCurrentFrame ();
			// The combo release must land strictly between comboMin and comboMax of the current
			// clip. A miss blocks combos until Reset, so the current swing just finishes.
			// StopAllCoroutines cancels the pending WaitForAnimationEnd so Reset cannot fire
			// mid-combo.
			if (animationTime > comboMin && animationTime < comboMax) { //right time to hit
				StopAllCoroutines ();
				StartCoroutine (ComboTime (animationTime));
			} else { //missed timing
				DebugMessage ("Missed Combo");
				isComboAllowed = false;
			}
		}
	}

	public virtual void DoAttack ()
	{
		knight.SetIsAttacking (true);
		knight.SetIsBusy (true);
		energy.SetRecovering (false);
		energy.AttackDone (attackNumber);
		anim.Attack (attackNumber);
		// The first two hits play vocals, and the third plays the special sound.
		if (attackNumber < 2) {
			audioController.PlayAttackVocals ();
		} else {
			audioController.PlayAttackSpecial ();
		}
		audioController.PlayAttackSword ();
		movement.Displace (glideAmount, glideDuration, false);
		glideEffect.Play ();
		//pausa
		StartCoroutine (WaitForAnimationEnd ());
	}

	public virtual IEnumerator WaitForAnimationEnd ()
	{
		// Loops while the frame is below the pause frame or above 1, then freezes. The remaining
		// wait is length × (1 − pause): for a 1 s clip paused at 0.6, Reset comes 0.4 s after
		// resuming.
		while (anim.GetCurrentFrame() < animationPauseFrame || anim.GetCurrentFrame() > 1) {
			yield return 0;
		}
		anim.SetAnimatorSpeed (0);
		yield return new WaitForSeconds (attackEndWaitTime);
		anim.SetAnimatorSpeed (1);
		float animationLength = anim.GetAnimationLength ();
		yield return new WaitForSeconds ((animationLength - (animationLength * animationPauseFrame)));
		Reset ();
	}

	public virtual IEnumerator ComboTime (float animationTime)
	{
		anim.SetAnimatorSpeed (fastForwardSpeed);
		//Find out when to end this attack
		float duration = anim.GetAnimationLength ();
		// This skips the rest of the clip at fastForwardSpeed; with duration 0.8, animationTime
		// 0.5 and speed 2, the wait is (0.8 − 0.4) / 2 = 0.2 s before the next swing.
		yield return new WaitForSeconds (((duration - (animationTime * duration)) / fastForwardSpeed));
		anim.SetAnimatorSpeed (1);
		DoAttack ();
		attackNumber++;
		yield return StartCoroutine (WaitForAnimationEnd ());
	}

	public virtual void EnterCharging ()
	{
		DebugMessage ("Charging...");
		chargeIsSet = true;
		knight.SetIsBusy (true);
		knight.SetIsCharging (true);
		// The charge reuses the third-swing animation.
		anim.Attack (2);
		StartCoroutine (WaitForChargeAnim ());
	}

	public virtual IEnumerator WaitForChargeAnim ()
	{
		while (anim.GetCurrentFrame() < chargeFrameToHold || anim.GetCurrentFrame() > 1) {
			yield return 0;
		}
		anim.SetAnimatorSpeed (0);
		// Damage grows from 0 at chargeDamageIncrement per second until it reaches
		// chargeMaxDamage, and may overshoot by one frame's increment; an increment of 20 and a
		// maximum of 50 take about 2.5 s.
		while (chargeCurrentDamage < chargeMaxDamage) {
			chargeCurrentDamage += chargeDamageIncrement * Time.deltaTime;
			yield return 0;
		}
	}

	public virtual void Charge ()
	{
		DebugMessage ("Charge!");
		// The private isBusy makes Attack ignore input until Reset. StopAllCoroutines freezes the
		// charge damage at its current value, and chargeIsSet stays true for HitOpponent.
		isBusy = true;
		energy.SetRecovering (false);
		energy.ChargedAttackDone ();
		StopAllCoroutines ();
		anim.SetAnimatorSpeed (1);
		movement.Displace (glideAmount, glideDuration, false);
		StartCoroutine (DoCharge ());
		audioController.PlayAttackSpecial ();
		audioController.PlayAttackSword ();
	}

	public virtual IEnumerator DoCharge ()
	{
		while (anim.GetCurrentFrame() < 0.7f || anim.GetCurrentFrame() > 1) {
			yield return 0;
		}
		anim.SetAnimatorSpeed (0);
		yield return new WaitForSeconds (chargeRecoveryTime);
		anim.SetAnimatorSpeed (1);
		float animationLength = anim.GetAnimationLength ();
		// The remaining time uses the frame read after the recovery pause.
		yield return new WaitForSeconds (animationLength * (1 - anim.GetCurrentFrame ()));
		Reset ();
	}

	public virtual void HitOpponent (GameObject opponent)
	{
		float damage = playerAttackDamage;
		bool knock = false;
		// Charge damage takes priority, and charged hits and the third combo hit knock back. The
		// cast to int truncates fractional damage.
		if (chargeIsSet) {
			damage = chargeCurrentDamage;
			knock = true;
		} else if (attackNumber == 1) {
			damage = playerAttackDamage;
		} else if (attackNumber == 2) {
			damage = playerComboMidDamage;
		} else if (attackNumber == 3) {
			damage = playerComboLastDamage;
			knock = true;
		}		
		DebugMessage ("Doing damage of " + damage + " to " + opponent.name);
		damageAttack = damage;
		((ICombatable)opponent.GetComponent (typeof(ICombatable))).WasHit (gameObject, (int)damage, knock);
	}

	public override void Reset ()
	{
		DebugMessage ("Reset");
		// The base Reset stops every coroutine on this component, including the one that called
		// Reset.
		base.Reset ();
		attackNumber = 0;
		attackPressed = false;
		isBusy = false;
		isCharging = false;
		isComboAllowed = true;
		chargeCurrentDamage = 0;
		chargeIsSet = false;
		anim.SetAnimatorSpeed (1);
		anim.Reset ();
		energy.SetRecovering (true);
		knight.SetIsCharging (false);
		knight.SetIsAttacking (false);
		knight.SetIsBusy (false);
	}
}
