/*
 * Counts hits on a crystal from weapons carried by the player and plays a "hit" animation for
 * each. On reaching hitMax it optionally stops the child particle emission, plays "broken", waits
 * timeToDeactivate seconds and then deactivates the object.
 */
using UnityEngine;
using System.Collections;

public class CrystalsComponent : MonoBehaviour {

	public int hitMax;
	public int hitCount;
	public float timeToDeactivate;
	public bool shurikenOnDeactivate;	
		
	private Animator crystalAnimator;
	
	
	
	public void Start()
	{
		crystalAnimator = (Animator)GetComponent(typeof(Animator));
	}

	/// <summary>
	/// Unity runs an IEnumerator trigger handler as a coroutine, which allows the wait below.
	/// </summary>
	public IEnumerator OnTriggerEnter2D(Collider2D other)
	{
		Debug.Log(other.name);
		if (other.tag == "Weapon" && other.transform.parent.tag == "Player")
		{
			hitCount++;
			crystalAnimator.SetTrigger("hit");

			// This is an equality test, so hits after the limit only count and animate, without
			// breaking again.
			if (hitCount == hitMax)
			{
				if (shurikenOnDeactivate) ((ParticleSystem)gameObject.GetComponentInChildren(typeof(ParticleSystem))).enableEmission = false;
				 crystalAnimator.SetTrigger ("broken");
				yield return new WaitForSeconds(timeToDeactivate);
				gameObject.SetActive(false);
			}
		}
	}

}
