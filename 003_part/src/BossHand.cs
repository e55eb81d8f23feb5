using System.Collections;
using System;
using UnityEngine;

[Serializable]
public class BossHand : BossBase, ICombatable
{
	// REFERENCES
	public Boss boss;
	public GameObject player;

	private readonly string ANIM_TRIGGER_GRAB = "grab";
	private readonly string ANIM_TRIGGER_CRUSH = "crush";
	private readonly string ANIM_TRIGGER_HIT = "hit";
	private readonly string ANIM_TRIGGER_BREAK = "break";
	private readonly string ANIM_TRIGGER_SWEEP = "sweep";
	private readonly string ANIM_TRIGGER_SMASH = "smash";

	private Animator animator;

	// VARS PARA O GANCHO
	public int health;
	public int healthCurrent;
	public int breakDamageMin;
	private int breakDamageCurrent;
	public float grabDuration;
	/// <summary>
	/// -1 means no grab timer is running. Update and WasHit both test for it.
	/// </summary>
	private float grabInitialTime = -1;
	private bool isTakingDamage = true;

	// VARS PARA O ATAQUE
	public float smashSpeed;
	public float smashWaitMin;
	public float smashWaitMax;
	public GameObject smashCollider;				// activat when performing smash
	private float smashColliderOffset;				// distance from hand to smash area
	private bool isSmashing;
	private Vector3 initialPosition;
	private Vector3 targetPosition;
	private bool smashAnimationIsReady;
	private bool smashHandOnPosition;
	public float damage;

	public virtual void Awake()
	{
		animator = GetComponent ( typeof ( Animator ) ) as Animator;
	}

	public virtual void Start()
	{
		healthCurrent = health;
	}

	public virtual void Grab()
	{
		DebugMessage ( "Grab");

		animator.SetTrigger ( ANIM_TRIGGER_GRAB );
	}

	/// <summary>
	/// já acabou o Grab
	/// </summary>
	public virtual void GrabDone()
	{
		DebugMessage ( "Grab Done" );

		isTakingDamage = true;
		// The crush countdown starts when the grab animation ends, not when Grab is called.
		StartTimer ( true );
	}

	/// <summary>
	/// o tempo do grab need to be started // ou cancelado
	/// </summary>
	/// <param name="start">If set to <c>true</c> start.</param>
	public virtual void StartTimer( bool start )
	{
		if ( start )
			grabInitialTime = Time.time;
		else
			grabInitialTime = -1;
	}

	public virtual void Update()
	{
		// The timer is reset first so the crush and scene restart happen once per grab.
		if ( grabInitialTime != -1 && Time.time > grabInitialTime + grabDuration )
		{
			grabInitialTime = -1;

			animator.SetTrigger ( ANIM_TRIGGER_CRUSH );
			boss.RestartScene ();
		}

		if ( isSmashing )
		{
			// Mover a mãozona em direção ao target
			transform.parent.position = Vector3.MoveTowards ( transform.parent.position, targetPosition, Time.deltaTime * smashSpeed );

			// Ao chegar no target
			if ( transform.parent.position == targetPosition )
			{
				isSmashing = false;
				smashHandOnPosition = true;

				// The same movement serves both legs. Reaching initialPosition ends the smash, and
				// any other target is the strike point.
				if ( targetPosition == initialPosition )
				{
					DebugMessage ( "Hand on Initial Position" );
					SmashIsFinished ();
				}
				else
				{
					DebugMessage ( "Hand on Smash Position" );
					DoSmash ();
				}
			}
		}
	}

	/// <summary>
	/// Execute a quebrada de mão
	/// </summary>
	public virtual void Smash(bool left)
	{
		DebugMessage ( "Smash" );

		// para não movimentar a distância entre a mão e o ataque
		initialPosition = transform.parent.position;
		// The offset is measured before moving so the smash area, not the hand, lines up with the
		// player: offset 2 and player at x 10 give target x 8.
		smashColliderOffset = smashCollider.transform.position.x - transform.position.x;

		// esse é o target na horizontal
		float posX = player.transform.position.x - smashColliderOffset;
		// :O esse é o target
		targetPosition = new Vector3 ( posX, transform.parent.position.y, transform.parent.position.z );

		// execute animation
		animator.SetTrigger ( ANIM_TRIGGER_SMASH );

		isSmashing = true;
	}

	/// <summary>
	/// chamado quando o frame 0 da animação da mão termina
	/// </summary>
	public virtual void SmashPause()
	{
		DebugMessage ( "Smash Pause" );

		// trava a animação
		animator.speed = 0;

		smashAnimationIsReady = true;

		DoSmash ();
	}

	/// <summary>
	/// Do the smashing
	/// </summary>
	private void DoSmash()
	{
		// Arrival (Update) and the pause event can come in either order, and whichever comes
		// second starts the wait. Clearing both flags makes it run once.
		if ( smashHandOnPosition && smashAnimationIsReady )
		{
			DebugMessage ( "Doing the Smash" );

			smashHandOnPosition = false;
			smashAnimationIsReady = false;

			StartCoroutine ( CoWaitToSmash () );
		}
	}

	/// <summary>
	/// delay -- sorry, english
	/// </summary>
	private IEnumerator CoWaitToSmash()
	{
		DebugMessage ( "Waiting to smash" );
		yield return new WaitForSeconds ( UnityEngine.Random.Range ( smashWaitMin, smashWaitMax ) );
		// Resuming the animator plays the strike. SmashDone then sends the hand back.
		animator.speed = 1;
	}

	public virtual void SmashDone()
	{
		DebugMessage ( "Smash Animation is Done" );

		// Set so that SmashIsFinished, which needs both flags, can complete when the hand gets
		// home.
		smashAnimationIsReady = true;
		targetPosition = initialPosition;
		isSmashing = true;
	}

	/// <summary>
	/// acabou o smash, volta lá pra cima
	/// </summary>
	private void SmashIsFinished()
	{
		if ( smashHandOnPosition && smashAnimationIsReady )
		{
			DebugMessage ( "Smash is finished. Going to Idle" );

			smashHandOnPosition = false;
			smashAnimationIsReady = false;

			boss.Idle ();
		}
	}

	/// <summary>
	/// animation hit, por ray
	/// </summary>
	public virtual void WasHit(GameObject opponent, int damage, bool isHeavy)
	{
		DebugMessage ( "Hit" );

		// só lasca com BARBAPAPA enquanto a mão tá aberta
		if ( isTakingDamage )
		{
			healthCurrent -= damage;

			breakDamageCurrent += damage;

			// The hand breaks when the counter passes breakDamageMin or health runs out, whichever
			// comes first.
			if ( breakDamageCurrent > breakDamageMin || healthCurrent <= 0 )
			{

				DebugMessage ( "Break Damage" );

				isTakingDamage = false;
				breakDamageCurrent = 0;
				// The grab timer is stopped so no crush follows a break.
				if ( grabInitialTime != -1 )
					StartTimer ( false );
				animator.SetTrigger ( ANIM_TRIGGER_BREAK );
				boss.RevertIdle ();

				// BreakDone runs in the same call, not at the end of the break animation.
				BreakDone ();

			}
			else
			{
				DebugMessage ( "Hit Normal" );

				animator.SetTrigger ( ANIM_TRIGGER_HIT );
				//restart grabbing timer
				if ( grabInitialTime != -1 )
					StartTimer ( true );
			}


		}
	}

	/// <summary>
	/// Some old Attack dude...
	/// </summary>
	public virtual void HitOpponent(GameObject opponent)
	{
		if ( opponent.transform.GetComponentInParent ( typeof ( ICombatable ) ) as ICombatable != null )
			( opponent.transform.GetComponentInParent ( typeof ( ICombatable ) ) as ICombatable ).WasHit ( gameObject, (int)damage, false );
	}

	public virtual void BreakDone()
	{
		DebugMessage ( "Break Done" );

		if ( healthCurrent <= 0 )
		{
			DebugMessage ( "Going to Next Phase" );

			boss.NextPhase ();
		}
		else
		{
			DebugMessage ( "Summon Portals" );

			boss.SummonPortals ();
		}
	}

	public virtual void Sweep()
	{
		animator.SetTrigger ( ANIM_TRIGGER_SWEEP );

		// call rocks :D
		AreaSweepCallback ();
		SweepDone ();
	}

	public virtual void AreaSweepCallback()
	{
		boss.RocksAreaSweep ();
	}

	public virtual void SweepDone()
	{
		boss.Idle ();
	}

	private void ResetTriggers()
	{
		animator.ResetTrigger ( ANIM_TRIGGER_GRAB );
		animator.ResetTrigger ( ANIM_TRIGGER_HIT );
		animator.ResetTrigger ( ANIM_TRIGGER_BREAK );
	}
}
