/*
 * Plays a random knock clip or the break clip through one shared audio source.
 */
using System;
using UnityEngine;

[Serializable]
public class DoorApartmentSound : MonoBehaviour
{
	public AudioSource source;
	public AudioClip breakClip;
	public AudioClip[] clips;
	public ApartmentSceneManager setup;

	public virtual void KnockSound()
	{
		// Int Range excludes the upper bound, so every clip index can be picked.
		source.clip = clips[UnityEngine.Random.Range(0, clips.Length)];
		source.Play();
	}

	public virtual void BreakDoorSound()
	{
		source.clip = breakClip;
		source.Play();
	}
}
