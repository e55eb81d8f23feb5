using UnityEngine;

/// <summary>
/// The knight's footsteps. Each call plays a random clip of its kind at that kind's volume on this
/// object's AudioSource, unless the source is still playing.
/// </summary>
public class AudioEffectsMovement : MonoBehaviour {
	public AudioClip[] walkingSounds;
	public float walkingSoundsVolume = 1;
	public AudioClip[] runningSounds;
	public float runningSoundsVolume = 1;
	public AudioClip[] stairsUpSounds;
	public float stairsUpSoundsVolume = 1;
	public AudioClip[] stairsDownSounds;
	public float stairsDownSoundsVolume = 1;

	public void PlayWalkingSounds () {
		PlayRandomSound(walkingSounds, walkingSoundsVolume);
	}

	public void PlayRunningSounds () {
		PlayRandomSound(runningSounds, runningSoundsVolume);
	}

	public void PlayStairsUpSounds () {
		PlayRandomSound(stairsUpSounds, stairsUpSoundsVolume);
	}

	public void PlayStairsDownSounds () {
		PlayRandomSound(stairsDownSounds, stairsDownSoundsVolume);
	}

	void PlayRandomSound (AudioClip[] sounds, float volume) {
		AudioSource source = audio;
		if (source == null || source.isPlaying || sounds == null || sounds.Length == 0)
			return;
		source.clip = sounds[Random.Range(0, sounds.Length)];
		source.volume = volume;
		source.Play();
	}
}
