/*
 * Runs a timed sequence once on start: it swaps the animator to the unsucked controller after one
 * second, and shakes the camera a second later.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class FinalTowerSetup : MonoBehaviour
{
	public RuntimeAnimatorController unsucked;
	public Animator animator;
	public Transform boss;
	public GameObject cutscene;
	public CameraShake cameraShake;

	public virtual IEnumerator Start()
	{
		yield return new WaitForSeconds(1f);
		animator.runtimeAnimatorController = unsucked;
		yield return new WaitForSeconds(1f);
		cameraShake.DoShakeDuration(0.2f, 4f);
		// Each boss child with an Animator below it gets "Death"; then after 4.5 seconds the
		// cutscene object is activated.
		foreach (Transform child in boss)
		{
			if (child.GetComponentInChildren(typeof(Animator)))
			{
				((Animator)child.GetComponentInChildren(typeof(Animator))).SetTrigger("Death");
			}
		}
		yield return new WaitForSeconds(4.5f);
		cutscene.SetActive(true);
	}
}
