using UnityEngine;
using System.Collections;
using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;

[Serializable]
public class Rock : MonoBehaviour {
	public float damage;
	public float destroyDelay;
	
	public virtual  void OnTriggerEnter2D(Collider2D other)
	{
		// Hits only colliders whose direct parent is tagged Player. The ICombatable is searched
		// from the hit collider upward.
		if (other.transform.parent != null && other.transform.parent.tag == "Player") {
			if (!RuntimeServices.EqualityOperator(((ICombatable)((ICombatable)other.transform.GetComponentInParent(typeof(ICombatable)))), null)) {
				((ICombatable)((ICombatable)other.transform.GetComponentInParent(typeof(ICombatable)))).WasHit(this.gameObject, (int)damage, false);
			}
		}
	}
	
	/// <summary>
	/// Damage is cast to int, so 2.9 deals 2.
	/// </summary>
	public virtual  void Destroy()
	{
		Rock myself = this;
		StartCoroutine(myself.DoDestroy());
	}
	
	private IEnumerator DoDestroy()
	{
		yield return new WaitForSeconds(destroyDelay);
		// Removes the parent object, so the Rock must sit under a parent. The delay counts from
		// the Destroy call.
		UnityEngine.Object.Destroy(transform.parent.gameObject);
	}
	
	public virtual  void Main()
	{
	}
}
