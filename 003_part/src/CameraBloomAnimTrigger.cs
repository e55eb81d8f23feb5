/*
 * Fires the "bloom" trigger on the first Animator found under the main camera.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraBloomAnimTrigger : MonoBehaviour
{
	public virtual void Bloom()
	{
		((Animator)Camera.main.transform.GetComponentInChildren(typeof(Animator))).SetTrigger("bloom");
	}
}
