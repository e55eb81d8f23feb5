using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class Rock : MonoBehaviour {
	public float damage;
	public float destroyDelay;
	
	public virtual  void OnTriggerEnter2D(Collider2D other)
	{
		// Hits only colliders whose direct parent is tagged Player. The ICombatable is searched
		// from the hit collider upward. Damage is cast to int, so 2.9 deals 2.
		if (other.transform.parent != null && other.transform.parent.tag == "Player") {
			if (other.transform.GetComponentInParent(typeof(ICombatable)) != null) {
				((ICombatable)other.transform.GetComponentInParent(typeof(ICombatable))).WasHit(this.gameObject, (int)damage, false);
			}
		}
	}
	
	public virtual  void Destroy()
	{
		StartCoroutine(DoDestroy());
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
