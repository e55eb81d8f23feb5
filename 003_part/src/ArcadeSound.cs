/*
 * Coroutine that plays the arcade sound, waits 2.2 seconds, then plays the sword sound; callers
 * must run it with StartCoroutine.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ArcadeSound : MonoBehaviour
{
	public MusicControlApartment musicControl;

	public virtual IEnumerator StartArcadeSound()
	{
		musicControl.StartArcadeSound();
		yield return new WaitForSeconds(2.2f);
		musicControl.StartSwordSound();
	}
}
