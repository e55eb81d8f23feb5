using UnityEngine;
using System.Collections;

/// <summary>
/// The apartment's sounds. The thunder ambient fades in looping on ambientSource and fades out
/// and stops; the arcade and sword sounds play once on soundSource.
/// </summary>
[System.Serializable]
public class MusicControlApartment : MonoBehaviour {
	public AudioSource ambientSource;
	public AudioSource soundSource;
	public AudioClip thunderAmbient;
	public AudioClip arcadeSound;
	public AudioClip swordSound;

	public virtual void StartThunderAmbient() {
		StopAllCoroutines();
		ambientSource.clip = thunderAmbient;
		ambientSource.loop = true;
		StartCoroutine(MusicControlHighschool.Fade(ambientSource, 0, 1));
	}

	public virtual void StopThunderAmbient() {
		StopAllCoroutines();
		StartCoroutine(MusicControlHighschool.Fade(ambientSource, ambientSource.volume, 0));
	}

	public virtual void StartArcadeSound() {
		soundSource.clip = arcadeSound;
		soundSource.Play();
	}

	public virtual void StartSwordSound() {
		soundSource.clip = swordSound;
		soundSource.Play();
	}
}
