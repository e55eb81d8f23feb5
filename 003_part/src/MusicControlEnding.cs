/*
 * Fades music and sound clips in and out with coroutines. Tower music crossfades between two
 * sources: a null clip marks the idle one, and currentMusic skips repeated requests. Arcade and
 * extra tracks fade up from silence without stopping anything else. Each SetSound call adds a
 * temporary AudioSource, plays the clip with optional fades, then destroys that component.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MusicControlEnding : MonoBehaviour {
	private AudioClip currentMusic;
	private AudioClip newMusic;
	private bool fading;
	public AudioSource towerSource;
	public AudioSource towerSource2;
	public AudioSource arcadeSource;
	public AudioSource arcadeSource2;
	public AudioSource extraSource;
	public AudioSource soundSource;
	public AudioClip towerMusic;
	public AudioClip teleportSound;
	public AudioClip arcadeMusic;
	public AudioClip arcadeMusic2;
	public virtual void Start () {
		StartCoroutine(
			SetTowerMusic(towerMusic)
		);  
	}
	
	/// <summary>
	/// Asking for the clip that is already playing, or for a null clip, leaves both sources
	/// untouched.
	/// </summary>
	public virtual IEnumerator SetTowerMusic(AudioClip newMusic) {
		if (currentMusic == newMusic || newMusic == null)
			yield break;

		// The source with no clip takes the new track. On the first call both are empty, so
		// towerSource gets it and towerSource2 is faded out.
		var	currentSource = towerSource.clip == null ? towerSource2 : towerSource; 
		var	newSource = towerSource.clip == null ? towerSource : towerSource2;
		 
		newSource.clip = newMusic;
		newSource.volume = 0;
		newSource.Play();
		newSource.loop = true;
		
		currentMusic = newMusic;
		
		float i = 0;
		var start1 = 1;
		var start2 = 0;
		var	end1 = 0;
		var	end2 = 1;
				
		while (i < 1) {
			// Lerp clamps i, so the crossfade settles after about two seconds even when i
			// overshoots 1.
			i += Time.deltaTime / 2;
			currentSource.volume = Mathf.Lerp(start1, end1, i);
			newSource.volume = Mathf.Lerp(start2, end2, i);
			yield return null;
		}
		currentSource.Stop();
		// Clearing the clip marks this source as idle for the next swap.
		currentSource.clip = null;		
	}

	/// <summary>
	/// Only fades in. Nothing else is stopped and currentMusic is unchanged.
	/// </summary>
	public virtual IEnumerator SetArcadeMusic(AudioSource newSource, AudioClip newMusic) {		
		newSource.clip = newMusic;
		newSource.volume = 0;
		newSource.Play();
		newSource.loop = true;
		float i = 0;
		
		while (i < 1) {
			i += Time.deltaTime / 2;
			newSource.volume = Mathf.Lerp(0, 1, i);
			yield return null;
		}
	}

	public virtual IEnumerator SetExtraMusic(AudioClip newMusic) {		
		extraSource.clip = newMusic;
		extraSource.volume = 0;
		extraSource.Play();
		extraSource.loop = true;
		float i = 0;
		
		while (i < 1) {
			i += Time.deltaTime / 2;
			extraSource.volume = Mathf.Lerp(0, 1, i);
			yield return null;
		}		
	}

	/// <summary>
	/// These overloads play once with no fades. Without a parentObj, the sound goes on
	/// soundSource's GameObject.
	/// </summary>
	public virtual void SetSound(AudioClip newSound, GameObject parentObj) {
		StartCoroutine(
			SetSound(
				newSound, 
				false,
				false,
				parentObj,
				1,
				-1
			)			
		);
	}
	
	public virtual void SetSound(AudioClip newSound, GameObject parentObj, float volume) {
		StartCoroutine(
			SetSound(
				newSound, 
				false,
				false,
				parentObj,
				volume,
				-1
			)			
		);
	}
	
	public virtual void SetSound(AudioClip newSound) {
		StartCoroutine(
			SetSound(
				newSound, 
				false,
				false,
				soundSource.gameObject,
				1,
				-1
			)			
		);
	}
	
	public virtual void SetSound(AudioClip newSound, float volume) {
		StartCoroutine(
			SetSound(
				newSound, 
				false,
				false,
				soundSource.gameObject,
				volume,
				-1
			)			
		);
	}
	
	public virtual IEnumerator SetSound(AudioClip newSound, bool fadeIn, bool fadeOut, GameObject parentObj, float volume, float loopTime) {
		// A new component for each call lets overlapping sounds play together. It is destroyed at
		// the end.
		var newSource = parentObj.AddComponent(typeof(AudioSource)) as AudioSource;		
		var timeSincePlay = Time.time;
		float i = 0;
		
		newSource.clip = newSound;
		newSource.Play();
		// A loopTime of -1 means play once. Any other value loops for that many seconds.
		newSource.loop = loopTime != -1;
		
		if (!fadeIn)
			newSource.volume = volume;
		else {
			i = 0;
			while (i < 1) {
				i += Time.deltaTime / 20;
				newSource.volume = Mathf.Lerp(0, volume, i);
				yield return null;
			}		
		}
		
		float fadeTime;
		if (loopTime == -1)
			if (!fadeOut)
				while (newSource.isPlaying)
					yield return null;		
			else {
				// The remaining time is the clip length minus the time spent fading in. A 3 s clip
				// with no fade-in waits 1.98 s, then fades over 0.99 s.
				timeSincePlay = Time.time - timeSincePlay;
				yield return new WaitForSeconds((newSource.clip.length - timeSincePlay) * 0.66f);
				fadeTime = (newSource.clip.length - timeSincePlay) * 0.33f;	
				
				i = 0;
				while (i < 1) {
					i += Time.deltaTime / fadeTime;
					newSource.volume = Mathf.Lerp(volume, 0, i);
					yield return null;
				}	
			}						
			else {
				if (!fadeOut)
					yield return new WaitForSeconds(loopTime);
				else {
					timeSincePlay = Time.time - timeSincePlay;
					yield return new WaitForSeconds((loopTime - timeSincePlay) * 0.66f);
					fadeTime = (loopTime - timeSincePlay) * 0.33f;	
					
					i = 0;
					while (i < 1) {
						i += Time.deltaTime / fadeTime;
						newSource.volume = Mathf.Lerp(volume, 0, i);
						yield return null;
					}	
				}
				// A looping source never stops on its own, so it is stopped here.
				newSource.Stop();
			}
		
		Object.Destroy(newSource);		
	}
	
	public virtual void StartTeleportToArcade() {		
		SetSound(teleportSound);
	}

	public virtual void StartArcade(AudioSource musicSource, AudioSource extraSource) {
		StartCoroutine(
			SetArcadeMusic(
				musicSource,
				arcadeMusic
			)
		);
		
		StartCoroutine(
			SetArcadeMusic(
				extraSource,
				arcadeMusic2
			)
		);
	}
	
	public virtual void Update () {
		
	}
	
	public virtual void Main () {
	}
}
