// Stand-in for UnityEngine's audio: clips with a length, and sources that play for that long.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		bool playing;
		float startedAt;

		public bool isPlaying {
			get { return playing && (loop || clip != null && Time.realtimeSinceStartup - startedAt < clip.length); }
		}

		public float time { get { return isPlaying ? Time.realtimeSinceStartup - startedAt : 0f; } }

		public void Play ()
		{
			playing = true;
			startedAt = Time.realtimeSinceStartup;
		}

		/// <summary>
		/// The delay is ignored in this stub; Unity's Play(ulong) starts playback only after that
		/// many samples.
		/// </summary>
		public void Play (ulong delay) { Play (); }

		public void Stop () { playing = false; }

		public void Pause () { playing = false; }

	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
