/*
 * Deals damage through KnightHit when a collider whose direct parent is tagged Player enters this
 * trigger.
 */
using System;
using UnityEngine;

[Serializable]
public class SpikesComponent : MonoBehaviour
{
	public float damage;

	public virtual void OnTriggerEnter2D(Collider2D other)
	{
		if (other.transform.parent != null && other.transform.parent.tag == "Player" && (KnightHit)other.transform.GetComponentInParent(typeof(KnightHit)) != null)
		{
			((KnightHit)other.transform.GetComponentInParent(typeof(KnightHit))).Damage(damage);
		}
	}
}
