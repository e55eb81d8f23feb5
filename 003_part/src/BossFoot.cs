/*
 * Drives one boss foot. After Idle it waits a random climbTime and then triggers climb. WasHit
 * subtracts health, adds break damage and plays hit. When the hit animation ends, AnimationHitDone
 * picks an attack (step-on after a break, shake above half health, kick otherwise) and rolls its
 * chance. It then either shows idle and fires the attack after a random wait, or returns to Idle.
 * Hits are ignored while isAttacking, which the delayed attack sets and Idle clears.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class BossFoot : MonoBehaviour, ICombatable
{
	//Animator
	private readonly string ANIM_TRIGGER_CLIMB = "climb";
	private readonly string ANIM_TRIGGER_HIT = "hit";
	private readonly string ANIM_TRIGGER_KICK = "kick";
	private readonly string ANIM_TRIGGER_SHAKE = "shake";
	private readonly string ANIM_TRIGGER_STEPON = "stepon";
	private readonly string ANIM_TRIGGER_IDLE = "idle";
	private readonly string ANIM_TRIGGER_END = "end";
	private Animator animator;

	//Health
	public int health;
	public int healthCurrent;

	//Break damage
	public int breakDamageMin;
	private int breakDamageCurrent;
	private bool isBreakDamage;

	//Climb
	public float climbMinTime;
	public float climbMaxTime;
	private float climbTime;
	private float idleInitialTime;

	//Kick
	public bool isKicking;
	public int kickChance;
	public float kickWaitMin;
	public float kickWaitMax;

	//Shake
	public int shakeChance;
	public float shakeWaitMin;
	public float shakeWaitMax;

	//Step on
	public int stepOnChance;
	public float stepOnWaitMin;
	public float stepOnWaitMax;

	//Others
	private bool isAttacking;
	public RocksSpawner rocksSpawner;

	void Awake()
	{
		animator = GetComponent ( typeof ( Animator ) ) as Animator;
	}

	void Start()
	{
		healthCurrent = health;

		Idle();
	}

	public virtual void WasHit(GameObject opponent, int damage, bool isHeavy)
	{
		if ( isAttacking )
			return;

		// Cancels a pending climb wait or delayed attack, so the hit reaction replaces whatever
		// was scheduled.
		StopAllCoroutines ();
		healthCurrent -= damage;

		breakDamageCurrent += damage;
		// The test is strictly greater, and any excess is dropped: with breakDamageMin 10, hits of
		// 5 and 5 total 10 and do not break, while a third hit makes 15, sets isBreakDamage and
		// restarts the count at 0.
		if ( breakDamageCurrent > breakDamageMin )
		{
			breakDamageCurrent = 0;
			isBreakDamage = true;

		}
		SetTrigger ( ANIM_TRIGGER_HIT );
	}

	public virtual void HitOpponent(GameObject opponent)
	{
	}

	public virtual void Idle()
	{
		isKicking = false;
		isAttacking = false;

		idleInitialTime = Time.time;
		climbTime = UnityEngine.Random.Range ( climbMinTime, climbMaxTime );
		StartCoroutine ( CoWaitToClimb () );
	}

	public virtual IEnumerator CoWaitToClimb()
	{
		yield return new WaitForSeconds ( climbTime );

		SetTrigger ( ANIM_TRIGGER_CLIMB );
	}

	public virtual void AnimationHitDone()
	{
		// This trigger is set directly rather than through SetTrigger, so other pending triggers
		// are not cleared first.
		if ( healthCurrent <= 0 )
		{
			animator.SetTrigger ( ANIM_TRIGGER_END );
			return;
		}
			

		string action = null;
		int chance = 100;
		float min = 0;
		float max = 0;

		// Break damage takes priority. Otherwise health / 2 uses integer division: with health 15
		// the split is 7, so healthCurrent 8 shakes and 7 or less kicks.
		if ( isBreakDamage )
		{
			isBreakDamage = false;
			action = ANIM_TRIGGER_STEPON;
			chance = stepOnChance;
			min = stepOnWaitMin;
			max = stepOnWaitMax;
		}
		else if ( healthCurrent > health / 2 )
		{
			action = ANIM_TRIGGER_SHAKE;
			chance = shakeChance;
			min = shakeWaitMin;
			max = shakeWaitMax;
		}
		else
		{
			// BossFootAreaDamage reads this to decide whether to pass a collider offset. It stays
			// true through the kick and is cleared by the next Idle.
			isKicking = true;
			action = ANIM_TRIGGER_KICK;
			chance = kickChance;
			min = kickWaitMin;
			max = kickWaitMax;
		}


		//calcule % to attack
		if ( DoAction ( chance ) )
		{
			float secs = GetWaitSeconds ( min, max );
			StartCoroutine ( DoActionInSeconds ( secs, action ) );
		}
		else
		{
			SetTrigger ( ANIM_TRIGGER_IDLE );
			Idle ();
		}
	}

	private IEnumerator DoActionInSeconds(float seconds, string key)
	{
		// isAttacking is only set after the wait, so hits during the wait still count and their
		// StopAllCoroutines cancels this attack.
		SetTrigger ( ANIM_TRIGGER_IDLE );
		yield return new WaitForSeconds ( seconds );
		isAttacking = true;
		SetTrigger ( key );
	}

	private bool DoAction(int chance)
	{
		bool passed = false;
		int rnd = UnityEngine.Random.Range ( 0, 100 );
		// Range(0, 100) gives 0 to 99. With <, a chance of 0 never passes, 50 passes 50 times in
		// 100, and 100 or more always passes.
		if ( rnd < chance )
			passed = true;

		return passed;
	}

	private float GetWaitSeconds(float waitMin, float waitMax)
	{
		return UnityEngine.Random.Range ( waitMin, waitMax );
	}

	private void SetTrigger(string key)
	{
		// Clearing the other triggers first keeps an earlier unconsumed trigger from firing after
		// this one.
		ResetTriggers ();
		animator.SetTrigger ( key );
	}

	private void ResetTriggers()
	{
		animator.ResetTrigger ( ANIM_TRIGGER_CLIMB );
		animator.ResetTrigger ( ANIM_TRIGGER_HIT );
		animator.ResetTrigger ( ANIM_TRIGGER_KICK );
		animator.ResetTrigger ( ANIM_TRIGGER_SHAKE );
		animator.ResetTrigger ( ANIM_TRIGGER_STEPON );
		animator.ResetTrigger ( ANIM_TRIGGER_IDLE );
	}

	public virtual void DoCameraShake()
	{
		( Camera.main.GetComponent ( typeof ( CameraShake ) ) as CameraShake ).DoShake ();
	}

	public virtual void DoRocks()
	{
		rocksSpawner.DoRocks ();
	}
}
