// Stand-in for UnityEngine's player side: PlayerPrefs kept in memory, Screen, Application with a
// host-set list of scene names, SystemInfo, Resources and TextAsset.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Level loads and resolution changes take effect inside the call, where Unity applies them
	/// later in its frame loop. Static state lasts until ResetScreen or ResetPlayer restores it.
	/// </summary>
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, WindowsWebPlayer, WindowsEditor, LinuxPlayer, LinuxEditor }

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object> ();

		public static bool HasKey (string key) { return values.ContainsKey (key); }

		public static void DeleteKey (string key) { values.Remove (key); }

		public static void DeleteAll () { values.Clear (); }

		/// <summary>
		/// Nothing is written here, while Unity writes the stored values to disk.
		/// </summary>
		public static void Save () { }

		public static void SetInt (string key, int value) { values [key] = value; }

		public static void SetFloat (string key, float value) { values [key] = value; }

		public static void SetString (string key, string value) { values [key] = value; }

		public static int GetInt (string key) { return GetInt (key, 0); }

		public static int GetInt (string key, int defaultValue) { return values.TryGetValue (key, out object v) && v is int i ? i : defaultValue; }

		public static float GetFloat (string key) { return GetFloat (key, 0f); }

		public static float GetFloat (string key, float defaultValue) { return values.TryGetValue (key, out object v) && v is float f ? f : defaultValue; }

		public static string GetString (string key) { return GetString (key, ""); }

		public static string GetString (string key, string defaultValue) { return values.TryGetValue (key, out object v) && v is string s ? s : defaultValue; }
	}

	public struct Resolution
	{
		public int width, height, refreshRate;

		public Resolution (int width, int height) { this.width = width; this.height = height; refreshRate = 60; }

		public override string ToString () { return width + " x " + height; }
	}

	public static class Screen
	{
		static Resolution[] list;
		static Resolution current;

		public static bool fullScreen;
		public static bool showCursor = true;

		public static Resolution[] resolutions { get { return (Resolution[])list.Clone (); } }

		public static Resolution currentResolution { get { return current; } }

		public static int width { get { return current.width; } }

		public static int height { get { return current.height; } }

		public static void SetResolution (int width, int height, bool fullscreen)
		{
			current = new Resolution (width, height);
			fullScreen = fullscreen;
		}

		internal static void SetResolutions (Resolution[] offered)
		{
			list = offered;
			current = offered.Length > 0 ? offered [0] : new Resolution (1280, 720);
		}

		internal static void ResetScreen ()
		{
			SetResolutions (new[] { new Resolution (1280, 720) });
			fullScreen = false;
			showCursor = true;
		}
	}

	public static class Application
	{
		internal static List<string> scenes = new List<string> ();

		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate = -1;
		public static int loadedLevel { get; private set; }
		public static string loadedLevelName { get; private set; } = "";
		public static bool isQuitting { get; private set; }

		public static void LoadLevel (int index) { Load (index); }

		public static void LoadLevel (string name) { Load (scenes.IndexOf (name)); }

		public static AsyncOperation LoadLevelAsync (int index) { Load (index); return new AsyncOperation (); }

		public static AsyncOperation LoadLevelAsync (string name) { Load (scenes.IndexOf (name)); return new AsyncOperation (); }

		static void Load (int index)
		{
			if (index < 0 || index >= scenes.Count) {
				Debug.LogError ("Level couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			loadedLevel = index;
			loadedLevelName = scenes [index];
			Debug.Log ("Loaded level " + loadedLevelName);
			Host.UnloadScene ();
			Host.BroadcastAll ("OnLevelWasLoaded", index);
		}

		/// <summary>
		/// This only sets the flag, while Unity shuts the player down.
		/// </summary>
		public static void Quit () { isQuitting = true; }

		internal static void ResetPlayer ()
		{
			scenes = new List<string> ();
			loadedLevel = 0;
			loadedLevelName = "";
			isQuitting = false;
		}
	}

	public static class SystemInfo
	{
		public static bool supportsImageEffects = true;
		public static bool supportsRenderTextures = true;
	}

	public static class Resources
	{
		public static Object[] FindObjectsOfTypeAll (System.Type type)
		{
			IEnumerable<Object> all = Host.Objects ().Cast<Object> ().Concat (Host.Objects ().SelectMany (g => g.components));
			Object[] found = all.Where (type.IsInstanceOfType).ToArray ();
			var typed = System.Array.CreateInstance (type, found.Length);
			System.Array.Copy (found, typed, found.Length);
			return (Object[])typed;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }

		public TextAsset (string text) { this.text = text; }
	}
}
