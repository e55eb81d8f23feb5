using UnityEngine;
using System.Collections;

/// <summary>
/// The high school's sounds. The bully and camera sounds play once, the camera ones on the object
/// that asks, as MusicControlEnding.SetSound does; the camera-girl music fades in looping on
/// musicSource, and its reset fades it out and stops it.
/// </summary>
[System.Serializable]
public class MusicControlHighschool : MonoBehaviour {
	public AudioSource musicSource;
	public AudioSource soundSource;
	public AudioClip cameraGirlMusic;
	public AudioClip bullyStealBag;
	public AudioClip bullyKickBag;
	public AudioClip bullyLaugh;
	public AudioClip cameraShoot;
	public AudioClip cameraLost;

	/// <summary>
	/// Moves the source's volume from one value to the other over about two seconds, starting it
	/// first when it fades in and stopping it at the end when it fades to silence.
	/// </summary>
	public static IEnumerator Fade(AudioSource source, float from, float to) {
		if (to > 0)
			source.Play();
		float i = 0;
		while (i < 1) {
			i += Time.deltaTime / 2;
			source.volume = Mathf.Lerp(from, to, i);
			yield return null;
		}
		if (to == 0)
			source.Stop();
	}

	public virtual IEnumerator StartBullyStealBag() {
		soundSource.clip = bullyStealBag;
		soundSource.Play();
		while (soundSource.isPlaying)
			yield return null;
	}

	public virtual void StartBullyKickBag() {
		soundSource.clip = bullyKickBag;
		soundSource.Play();
	}

	public virtual void StartBullyLaugh() {
		soundSource.clip = bullyLaugh;
		soundSource.Play();
	}

	public virtual void CameraShootSound(GameObject parentObj) {
		StartCoroutine(PlayOn(parentObj, cameraShoot));
	}

	public virtual IEnumerator CameraLostSound(GameObject parentObj) {
		return PlayOn(parentObj, cameraLost);
	}

	Coroutine fade;

	/// <summary>Stops only the music's running fade: a camera sound's PlayOn still removes its source.</summary>
	void StopFade() {
		if (fade != null)
			StopCoroutine(fade);
	}

	public virtual void StartCameraGirlMusic() {
		StopFade();
		musicSource.clip = cameraGirlMusic;
		musicSource.loop = true;
		fade = StartCoroutine(Fade(musicSource, 0, 1));
	}

	public virtual IEnumerator ResetCameraGirlMusic() {
		StopFade();
		fade = StartCoroutine(Fade(musicSource, musicSource.volume, 0));
		yield return fade;
	}

	/// <summary>
	/// Plays the clip once on a source added to parentObj and removes the source when it ends.
	/// </summary>
	IEnumerator PlayOn(GameObject parentObj, AudioClip clip) {
		var source = parentObj.AddComponent(typeof(AudioSource)) as AudioSource;
		source.clip = clip;
		source.Play();
		while (source.isPlaying)
			yield return null;
		Object.Destroy(source);
	}
}
