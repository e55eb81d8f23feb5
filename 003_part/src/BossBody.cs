using UnityEngine;
using System;

[Serializable]
public class BossBody: MonoBehaviour
{
	// REFERENCES
	public Boss boss;
	public bool mainBody;

	// ANIMATOR
	private readonly string ANIM_TRIGGER_ANGRY = "angry";
	private readonly string ANIM_TRIGGER_GRAB = "grab";
	private readonly string ANIM_TRIGGER_IDLE = "idle";
	private readonly string ANIM_TRIGGER_HITRAY = "hit";
	private readonly string ANIM_TRIGGER_UP = "up";
	private readonly string ANIM_TRIGGER_REPOSITION = "reposition";
	private readonly string ANIM_TRIGGER_DEATH = "death";
	/// <summary>
	/// The last trigger set here. The *Done callbacks forward to the boss only while it still
	/// matches, so an end event from a replaced animation is ignored.
	/// </summary>
	private string currentAnim = string.Empty;
	private Animator animator;

	void Awake()
	{
		animator = GetComponent ( typeof ( Animator ) ) as Animator;
	}

	///<summary>
	/// Body animation: angry
	///</summary>
	public virtual void Angry()
	{
		animator.SetTrigger ( ANIM_TRIGGER_ANGRY );
		currentAnim = ANIM_TRIGGER_ANGRY;
	}

	///<summary>
	/// Body animation: idle
	///</summary>
	public virtual void Idle()
	{
		animator.SetTrigger ( ANIM_TRIGGER_IDLE );
		currentAnim = ANIM_TRIGGER_IDLE;
	}

	///<summary>
	/// Body animation: grabbing player
	///</summary>
	public virtual void Grab()
	{
		animator.SetTrigger ( ANIM_TRIGGER_GRAB );
		currentAnim = ANIM_TRIGGER_GRAB;
	}

	///<summary>
	/// When grabbing animation is over, call boss to do the same
	///</summary>
	public virtual void GrabDone()
	{
		// Only the main body reports to the boss, so the boss gets one GrabDone per grab however
		// many bodies play it.
		if ( currentAnim == ANIM_TRIGGER_GRAB && mainBody )
			boss.GrabDone ();
	}

	/// <summary>
	/// When angry animation is over, call boss to do the same
	/// </summary>
	public virtual void AngryDone()
	{
		if ( currentAnim == ANIM_TRIGGER_ANGRY && mainBody )
			boss.AngryDone ();
	}

	/// <summary>
	/// When leaves the ground, call animation to go up 
	/// </summary>
	public virtual void GroundedDone()
	{
		Debug.Log ( "up body" );
		animator.SetTrigger ( ANIM_TRIGGER_UP );
		currentAnim = ANIM_TRIGGER_UP;
	}

	/// <summary>
	/// Body animation: hit by ray
	/// </summary>
	public virtual void HitByRay()
	{
		animator.SetTrigger ( ANIM_TRIGGER_HITRAY );
		currentAnim = ANIM_TRIGGER_HITRAY;
	}

	/// <summary>
	/// When hit by ray animation is over, call boss to do the same
	/// </summary>
	public virtual void HitDone()
	{
		if ( currentAnim == ANIM_TRIGGER_HITRAY && mainBody )
			boss.HitDone ();
	}
		
	///<summary>
	/// Body animation: reposition between paltforms
	///</summary>
	public virtual void Reposition()
	{
		// This is set before the trigger fires so the reposition transition reads this body's
		// value: false on the main body, true on the others.
		animator.SetBool ( "bodyFront", !mainBody );
		animator.SetTrigger ( ANIM_TRIGGER_REPOSITION );
		currentAnim = ANIM_TRIGGER_REPOSITION;
	}

	/// <summary>
	/// When reposition animation is over, call boss to do the same
	/// </summary>
	public virtual void RepositionDone()
	{
		if ( !mainBody )
			return;

		if ( currentAnim == ANIM_TRIGGER_REPOSITION )
		{
			boss.FinishedReposition ( true );
			// This is cleared after reporting. While Reposition's animation is running,
			// currentAnim is not empty and RepositionStarted stays silent.
			currentAnim = string.Empty;
		}
	}

	/// <summary>
	/// check if first frame of reposition animation is over
	/// </summary>
	public virtual void RepositionStarted()
	{
		if ( !mainBody )
			return;
		
		// Empty only before any animation was set or after RepositionDone.
		if ( currentAnim == string.Empty )
			boss.FinishedReposition ( false );
	}

	/// <summary>
	/// Body animation: death
	/// </summary>
	public virtual void Death()
	{
		animator.SetTrigger ( ANIM_TRIGGER_DEATH );
		currentAnim = ANIM_TRIGGER_DEATH;
	}
}
