/*
 * Hurts the player through KnightHit when a collider whose parent is tagged Player enters, always
 * passing true as the last argument.
 */
using UnityEngine;
using System;

[Serializable]
public class BossFootAreaDamage : MonoBehaviour
{
	public float damage;

	public virtual void OnTriggerEnter2D ( Collider2D other )
	{
		if ( other.transform.parent != null && other.transform.parent.tag == "Player" )
		{
			if ( other.transform.GetComponentInParent ( typeof ( KnightHit ) ) as KnightHit != null )
			{
				// Stays -1 unless the parent BossFoot is kicking. Then it is the player's x minus
				// this box's left edge, e.g. player at 4 and box min at 1 gives 3.
				float colliderStart = -1;
				if ( ( transform.GetComponentInParent ( typeof ( BossFoot ) ) as BossFoot ).isKicking )
				{
					BoxCollider2D boxCollider = GetComponent ( typeof ( BoxCollider2D ) ) as BoxCollider2D;
					colliderStart = other.transform.position.x - boxCollider.bounds.min.x;
				}
				( other.transform.GetComponentInParent ( typeof ( KnightHit ) ) as KnightHit ).InsideAreaDamage ( gameObject, (int)damage, colliderStart, true );
			}
		}
	}
}
