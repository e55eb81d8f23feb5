/*
 * Forwards camera sounds to the high school music control; the lost-camera sound plays at most
 * once per instance, guarded by lostPlayed.
 */
using System;
using UnityEngine;

[Serializable]
public class GirlSound : MonoBehaviour
{
	public MusicControlHighschool musicControl;
	private bool lostPlayed;

	public virtual void CameraShootSound()
	{
		musicControl.CameraShootSound(gameObject);
	}

	public virtual void LostCameraSound()
	{
		if (!lostPlayed)
		{
			lostPlayed = true;
			StartCoroutine(musicControl.CameraLostSound(gameObject));
		}
	}
}
