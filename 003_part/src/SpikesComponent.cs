using System;
using UnityEngine;

[Serializable]
public class SpikesComponent : MonoBehaviour
{
	public float damage;

	public virtual void OnTriggerEnter2D(Collider2D other)
	{
		// The collider's parent must exist and be tagged "Player". The damage goes to the
		// KnightHit above the collider.
		if (other.transform.parent != null && ((Component)other.transform.parent).tag == "Player" && (UnityEngine.Object)((KnightHit)((Component)other.transform).GetComponentInParent(typeof(KnightHit))) != (UnityEngine.Object)null)
		{
			((KnightHit)((Component)other.transform).GetComponentInParent(typeof(KnightHit))).Damage(damage);
		}
	}
}
