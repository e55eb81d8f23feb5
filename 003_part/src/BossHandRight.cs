/*
 * A trigger whose entries either start the attack animation or deal damage, depending on whether
 * the attack window is open. The window opens in AnimationAttack and closes in AnimationDone.
 * Nothing happens at all unless doingDamage is true.
 */
using UnityEngine;
using System;

[Serializable]
public class BossHandRight : BossBase
{
	private string ANIM_TRIGGER_ATTACK = "attack";
	private Animator animator;

	public float damage;
	private bool isAttacking;
	public bool doingDamage;

	public virtual void Awake()
	{
		animator = GetComponent ( typeof ( Animator ) ) as Animator;
	}

	public virtual void AnimationAttack()
	{
		isAttacking = true;
	}

	public virtual void AnimationDone()
	{
		isAttacking = false;
	}

	public virtual void OnTriggerEnter2D ( Collider2D other )
	{
		if ( doingDamage )
		{
			// Outside the window, any entering collider, not only the player, sets the attack
			// trigger. Only entries after AnimationAttack can deal damage.
			if ( !isAttacking )
			{
				animator.SetTrigger ( ANIM_TRIGGER_ATTACK );
			}
			else
			{
				if ( other.transform.parent != null && other.transform.parent.tag == "Player" )
				{
					if ( other.transform.GetComponentInParent ( typeof ( KnightHit ) ) as KnightHit != null )
					{
						float colliderStart = -1;
						BoxCollider2D boxCollider = GetComponent ( typeof ( BoxCollider2D ) ) as BoxCollider2D;
						// The offset is the player's x minus this box's left edge. isLeft is false
						// only when the player is strictly right of this object.
						colliderStart = other.transform.position.x - boxCollider.bounds.min.x;

						bool isLeft = true;
						if ( other.transform.position.x > transform.position.x )
							isLeft = false;

						( other.transform.GetComponentInParent ( typeof ( KnightHit ) ) as KnightHit ).InsideAreaDamage ( gameObject, (int)damage, colliderStart, isLeft );
					}
				}
			}
		}
	}
}
