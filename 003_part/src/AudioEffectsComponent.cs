/*
 * Plays randomized sound effects chosen from clip lists set in the inspector, on either the main
 * audio source or the secondary one. Each Play method records the sound type and then calls
 * PlayRandomSound. That method draws clips from a per-type pool without repeats until the pool
 * runs out. It uses the recorded type to store the shrunk pool and to set the volume.
 * PlayDeathAndDisappear also detaches the object from its parent, and a coroutine waits for the
 * longer clip before destroying the object or reattaching it.
 */
#pragma warning disable 168, 219, 414
public class AudioEffectsComponent : UnityEngine.MonoBehaviour {
	public virtual void PlayAttackVocals() {
		// currentSoundType must be set before PlayRandomSound, because that method uses it to
		// choose which pool field and volume to update.
		currentSoundType = SoundType.ATTACK_VOCALS;
		PlayRandomSound(attackVocals, attackVocalsArray, false);
	}
	
	public virtual void PlayAttackSword() {
		currentSoundType = SoundType.ATTACK_SWORD;
		PlayRandomSound(attackSword, attackSwordArray, true);
	}
	
	public virtual void PlayAttackSpecial() {
		currentSoundType = SoundType.ATTACK_SPECIAL;
		PlayRandomSound(attackSpecial, attackSpecialArray, false);
	}
	
	public virtual void PlayDeathAndDisappear() {
		currentSoundType = SoundType.DEATH;
		PlayRandomSound(deathSounds, deathSoundsArray, false);
		// Death plays on the main source and disappear on the secondary source, so both sounds
		// overlap.
		currentSoundType = SoundType.DISAPPEAR;
		PlayRandomSound(disappearSounds, disappearSoundsArray, true);
		lastParent = transform.parent;
		// lastParent is kept so the coroutine can reattach the object. If there was no parent, the
		// coroutine destroys the object instead.
		transform.parent = null;
		StartCoroutine(WaitForAudioToComplete());
	}
	
	System.Collections.IEnumerator WaitForAudioToComplete() {
		// The wait covers the longer of the two clips. For example, 1.5 s on main and 2.0 s on
		// secondary waits 2.0 s.
		float length = audio.clip.length;
		if (null != secondaryAudioSource && null != secondaryAudioSource.clip && secondaryAudioSource.clip.length > length) {
			length = secondaryAudioSource.clip.length;
		}
		yield return new UnityEngine.WaitForSeconds(length);
		if (null == lastParent) {
			Destroy(gameObject);
		}
		else {
			transform.parent = lastParent;
			// When reattached, the object snaps back to its parent's origin.
			transform.localPosition = UnityEngine.Vector3.zero;
		}
		yield break;
	}
	
	public virtual void PlayDamageDefault() {
		currentSoundType = SoundType.DAMAGE_DEFAULT;
		PlayRandomSound(damageDefault, damageDefaultArray, false);
	}
	
	public virtual void PlayDamageHeavy() {
		currentSoundType = SoundType.DAMAGE_HEAVY;
		PlayRandomSound(damageHeavy, damageHeavyArray, false);
	}
	
	UnityScript.Lang.Array GetArrayWithSounds(UnityEngine.AudioClip[] sounds) {
		return new UnityScript.Lang.Array(sounds);
	}
	
	/// <summary>
	/// The pool is passed by reference, but a refill creates a new Array. The switch below
	/// therefore writes the pool back to its field. Without that step, every call would refill and
	/// repeats could occur.
	/// </summary>
	void PlayRandomSound(UnityEngine.AudioClip[] sounds, UnityScript.Lang.Array array, bool inSecondary) {
		UnityEngine.AudioClip randomAudioClip = null;
		UnityEngine.AudioSource audioSource = audio;
		if (inSecondary) {
			audioSource = secondaryAudioSource;
		}
		// With three clips, three calls empty the pool and the fourth call refills it. Volume is
		// only set on this multi-clip path. A single clip is always played at the source's current
		// volume. An empty list selects nothing and logs "Audio clip is null".
		if (sounds.Length > 1) {
			if (array == null || array.length == 0) {
				array = GetArrayWithSounds(sounds);
			}
			if (array.length > 0) {
				// The int overload excludes the upper bound, so the index stays within the pool.
				int randomIndex = UnityEngine.Random.Range(0, array.length);
				randomAudioClip = array[randomIndex] as UnityEngine.AudioClip;
				array.RemoveAt(randomIndex);
			}
			switch (currentSoundType) {
				case SoundType.ATTACK_VOCALS:
					attackVocalsArray = array;
					audioSource.volume = attackVocalsVolume;
					break;
				case SoundType.ATTACK_SWORD:
					attackSwordArray = array;
					audioSource.volume = attackSwordVolume;
					break;
				case SoundType.ATTACK_SPECIAL:
					attackSpecialArray = array;
					audioSource.volume = attackSpecialVolume;
					break;
				case SoundType.DEATH:
					deathSoundsArray = array;
					audioSource.volume = deathSoundsVolume;
					break;
				case SoundType.DISAPPEAR:
					disappearSoundsArray = array;
					audioSource.volume = disappearSoundsVolume;
					break;
				case SoundType.DAMAGE_DEFAULT:
					damageDefaultArray = array;
					audioSource.volume = damageDefaultVolume;
					break;
				case SoundType.DAMAGE_HEAVY:
					damageHeavyArray = array;
					audioSource.volume = damageHeavyVolume;
					break;
				default:
					break;
			}
		}
		else {
			if (sounds.Length == 1) {
				randomAudioClip = sounds[0];
			}
		}
		// The source is null when inSecondary is requested and no secondary source is assigned.
		if (null != audioSource) {
			if (null != randomAudioClip) {
				audioSource.clip = randomAudioClip;
				audioSource.Play();
			}
			else {
				UnityEngine.Debug.LogWarning("Audio clip is null");
			}
		}
		else {
			UnityEngine.Debug.LogWarning("Audio source is null");
		}
	}
	
	public virtual void Main() {
	}
	
	SoundType currentSoundType;
	
	public UnityEngine.AudioSource secondaryAudioSource;
	
	public UnityEngine.AudioClip[] attackVocals;
	
	public float attackVocalsVolume = 1;
	
	public UnityEngine.AudioClip[] attackSword;
	
	public float attackSwordVolume = 1;
	
	public UnityEngine.AudioClip[] attackSpecial;
	
	public float attackSpecialVolume = 1;
	
	public UnityEngine.AudioClip[] deathSounds;
	
	public float deathSoundsVolume = 1;
	
	public UnityEngine.AudioClip[] disappearSounds;
	
	public float disappearSoundsVolume = 1;
	
	public UnityEngine.AudioClip[] damageDefault;
	
	public float damageDefaultVolume = 1;
	
	public UnityEngine.AudioClip[] damageHeavy;
	
	public float damageHeavyVolume = 1;
	
	/// <summary>
	/// These pools stay null until their sound type first plays with more than one clip.
	/// </summary>
	UnityScript.Lang.Array attackVocalsArray;
	
	UnityScript.Lang.Array attackSwordArray;
	
	UnityScript.Lang.Array attackSpecialArray;
	
	UnityScript.Lang.Array deathSoundsArray;
	
	UnityScript.Lang.Array disappearSoundsArray;
	
	UnityScript.Lang.Array damageDefaultArray;
	
	UnityScript.Lang.Array damageHeavyArray;
	
	UnityEngine.Transform lastParent;
}
