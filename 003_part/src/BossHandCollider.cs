/*
 * Has two roles, chosen by isDoingDamage as set through HandIsDoingDamage. When it is on, a player
 * collider entering gets area damage through KnightHit. When it is off, a Weapon collider reports
 * a hit on bossHand and shakes the camera, and a player body is hit through bossHand.HitOpponent.
 */
using UnityEngine;
using System;

[Serializable]
public class BossHandCollider : MonoBehaviour
{
	public BossHand bossHand;
	public float damage;
	public bool isDoingDamage;

	public virtual void OnTriggerEnter2D ( Collider2D other )
	{
		if ( isDoingDamage )
		{
			if ( other.transform.parent != null && other.transform.parent.tag == "Player" )
			{
				if ( other.transform.GetComponentInParent ( typeof ( KnightHit ) ) as KnightHit != null )
				{
					float colliderStart = -1;
					PolygonCollider2D polygonCollider = GetComponent ( typeof ( PolygonCollider2D ) ) as PolygonCollider2D;
					// The offset is the player's x minus the polygon's left bound, e.g. 6 minus 2
					// gives 4.
					colliderStart = other.transform.position.x - polygonCollider.bounds.min.x;

					// Ties count as left: isLeft is false only when the player is strictly right
					// of the hand.
					bool isLeft = true;
					if ( other.transform.position.x > transform.position.x )
						isLeft = false;

					( other.transform.GetComponentInParent ( typeof ( KnightHit ) ) as KnightHit ).InsideAreaDamage ( gameObject, (int)damage, colliderStart, isLeft );
				}
			}
		}
		else
		{
			if ( other.tag == "Weapon" )
			{
				if ( other.GetComponentInParent ( typeof ( ICombatable ) ) as ICombatable != null )
				{
					( other.GetComponentInParent ( typeof ( ICombatable ) ) as ICombatable ).HitOpponent ( bossHand.gameObject );
					( Camera.main.GetComponent ( typeof ( CameraShake ) ) as CameraShake ).DoShake ();
				}
			}
			else if ( other.transform.parent != null && other.transform.parent.tag == "Player" )
			{
				bossHand.HitOpponent ( other.gameObject );
			}
		}
	}

	public virtual void HandIsDoingDamage( bool isDamage )
	{
		isDoingDamage = isDamage;
	}
}
