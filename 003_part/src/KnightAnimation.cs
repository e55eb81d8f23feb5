/*
 * Forwards every animation request to an AnimationComponent, and sends attack, speed and reset
 * calls to the SwordColliderComponent as well, so the sword hitbox follows the body animation.
 * Frame and length queries read layer 0 of the animator's current state. Start plays idle facing
 * Left.
 */
using System;
using UnityEngine;

[Serializable]
public class KnightAnimation : KnightBase
{
	public KnightDirection currentDirection;
	public AnimationComponent knight;
	public SwordColliderComponent swordCollider;

	public virtual void Start ()
	{
		Idle ();
		SetDirection (KnightDirection.Left);
	}

	public virtual void SetDirection (KnightDirection direction)
	{
		// A repeated direction is not forwarded, so currentDirection must stay in step with what
		// the component shows.
		if (direction != currentDirection) {
			currentDirection = direction;
			knight.UpdateDirection (currentDirection);
		}
	}

	public virtual float GetCurrentFrame ()
	{
		// Unity's normalizedTime runs from 0 to 1 over one pass of the clip, and its integer part
		// counts completed loops; KnightAttack keeps waiting while this value is above 1.
		return knight.GetAnimator ().GetCurrentAnimatorStateInfo (0).normalizedTime;
	}

	public virtual float GetAnimationLength ()
	{
		return knight.GetAnimator ().GetCurrentAnimatorStateInfo (0).length;
	}

	public virtual void SetAnimatorSpeed (float speed)
	{
		knight.SetAnimatorSpeed (speed);
		// Changing both speeds together freezes or fast-forwards the sword collider in step with
		// the body.
		swordCollider.SetAnimatorSpeed (speed);
	}

	public virtual void Idle ()
	{
		knight.Idle ();
	}

	public virtual void Walk ()
	{
		knight.Walk ();
	}

	public virtual void Run ()
	{
		knight.Run ();
	}

	public virtual void IdleFocusEnter ()
	{
		knight.IdleFocusEnter ();
	}

	public virtual void IdleFocus ()
	{
		knight.IdleFocus ();
	}

	public virtual void IdleFocusExit ()
	{
		knight.IdleFocusExit ();
	}

	public virtual void WalkFocus ()
	{
		knight.WalkFocus ();
	}

	public virtual void Attack (int attackNumber)
	{
		knight.Attack (attackNumber);
		// The collider gets the direction too, so the hit area matches the facing.
		swordCollider.Attack (currentDirection, attackNumber);
	}

	public virtual void Block (bool block)
	{
		knight.Block (block);
	}

	public virtual void BlockFocus (bool block)
	{
		knight.BlockFocus (block);
	}

	public virtual void BlockFocusIdle ()
	{
		knight.BlockFocusIdle ();
	}

	public virtual void BlockFocusWalk ()
	{
		knight.BlockFocusWalk ();
	}

	public virtual void Roll ()
	{
		knight.Roll ();
	}

	public virtual void TurnAround ()
	{
		knight.TurnAround ();
	}

	public virtual void TurnAroundSlide ()
	{
		knight.TurnAroundSlide ();
	}

	public virtual void Hit ()
	{
		knight.Hit ();
	}

	public virtual void Death ()
	{
		knight.Death ();
	}

	public virtual void StairsUp ()
	{
		knight.StairsUp ();
	}

	public virtual void StairsUpRun ()
	{
		knight.StairsUpRun ();
	}

	public virtual void StairsDown ()
	{
		knight.StairsDown ();
	}

	public virtual void StairsDownRun ()
	{
		knight.StairsDownRun ();
	}

	/// <summary>
	/// This override does not call the base Reset, so it stops no coroutines and only resets the
	/// sword collider.
	/// </summary>
	public override void Reset ()
	{
		swordCollider.Reset ();
	}
}
