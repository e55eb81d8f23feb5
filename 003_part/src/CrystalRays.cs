/*
 * Shows the left or right crystal ray and, after waitTime seconds, calls head.Hit(), hides that
 * ray and clears the selection.
 */
using UnityEngine;
using System.Collections;

public class CrystalRays : MonoBehaviour {

	public BossHead head;
	public ParticleSystem rayLeft;
	public ParticleSystem rayRight;
	public float waitTime;
	
	private ParticleSystem raySelected;
						
	public void EnableRay(bool left, bool enable)
	{
		if (left) raySelected = rayLeft; else raySelected = rayRight;
	    raySelected.gameObject.SetActive(enable);	
		StartCoroutine(WaitTimeToHit(raySelected));								
	}
	
	
	
	/// <summary>
	/// The ray is passed in, so each coroutine hides its own ray even if raySelected changes
	/// meanwhile.
	/// </summary>
	IEnumerator WaitTimeToHit (ParticleSystem ray) 
	{
		yield return new WaitForSeconds(waitTime);
		head.Hit();
		ray.gameObject.SetActive(false);
		raySelected = null;
	} 


}
