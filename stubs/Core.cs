// Stand-in for UnityEngine's Time, Input, Debug, Random, Mathf and the inspector attributes:
// plain code written from this project's callers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }

		internal static void Advance (float dt)
		{
			frameCount++;
			// Real time here grows by the host's frame length rather than by wall-clock time as in
			// Unity, and timeScale leaves it alone.
			realtimeSinceStartup += dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}

		internal static void ResetClock ()
		{
			time = deltaTime = realtimeSinceStartup = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, KeypadEnter,
		UpArrow, DownArrow, RightArrow, LeftArrow,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		LeftShift, RightShift, LeftControl, RightControl, Mouse0, Mouse1,
		JoystickButton0, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
		JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
		JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17,
		JoystickButton18, JoystickButton19,
		Joystick1Button0, Joystick1Button1, Joystick1Button2, Joystick1Button3, Joystick1Button4, Joystick1Button5,
		Joystick1Button6, Joystick1Button7, Joystick1Button8, Joystick1Button9,
		Joystick4Button0, Joystick4Button1, Joystick4Button2, Joystick4Button3
	}

	public static class Input
	{
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float> ();
		internal static readonly HashSet<string> buttons = new HashSet<string> (), keys = new HashSet<string> ();
		static HashSet<string> down = new HashSet<string> (), up = new HashSet<string> (), before = new HashSet<string> ();

		static readonly Dictionary<string, KeyCode> keyNames = new Dictionary<string, KeyCode> {
			{ "return", KeyCode.Return }, { "enter", KeyCode.KeypadEnter }, { "escape", KeyCode.Escape }, { "space", KeyCode.Space },
			{ "up", KeyCode.UpArrow }, { "down", KeyCode.DownArrow }, { "left", KeyCode.LeftArrow }, { "right", KeyCode.RightArrow },
		};

		internal static void Hold (HashSet<string> set, string name, bool held)
		{
			if (held)
				set.Add (name);
			else
				set.Remove (name);
		}

		static IEnumerable<string> Held () { return buttons.Select (b => "b:" + b).Concat (keys.Select (k => "k:" + k)); }

		internal static void BeginFrame ()
		{
			var now = new HashSet<string> (Held ());
			down = new HashSet<string> (now.Where (n => !before.Contains (n)));
			up = new HashSet<string> (before.Where (n => !now.Contains (n)));
			before = now;
		}

		internal static void EndFrame ()
		{
			down.Clear ();
			up.Clear ();
		}

		internal static void ReleaseAll ()
		{
			axes.Clear ();
			buttons.Clear ();
			keys.Clear ();
		}

		internal static void ResetInput ()
		{
			ReleaseAll ();
			down.Clear ();
			up.Clear ();
			before.Clear ();
		}

		static string Key (string name)
		{
			if (keyNames.TryGetValue (name.ToLowerInvariant (), out KeyCode k))
				return "k:" + k;
			// An unknown key name falls through to a key that is never held, so it only ever reads
			// false; Unity throws an ArgumentException for an unknown key name.
			return Enum.TryParse (name, true, out k) ? "k:" + k : "k:" + name;
		}

		/// <summary>
		/// Gives the host-set value at once, or 0 for a name never set; Unity smooths
		/// keyboard-driven axes and throws for an axis not set up in its input manager.
		/// </summary>
		public static float GetAxis (string axisName) { return axes.TryGetValue (axisName, out float v) ? v : 0f; }

		public static float GetAxisRaw (string axisName) { float v = GetAxis (axisName); return v == 0 ? 0 : Mathf.Sign (v); }

		/// <summary>
		/// A button name the host never set gives false here, where Unity throws an
		/// ArgumentException for a button not set up.
		/// </summary>
		public static bool GetButton (string buttonName) { return buttons.Contains (buttonName); }

		public static bool GetButtonDown (string buttonName) { return down.Contains ("b:" + buttonName); }

		public static bool GetButtonUp (string buttonName) { return up.Contains ("b:" + buttonName); }

		public static bool GetKey (KeyCode key) { return keys.Contains (key.ToString ()); }

		public static bool GetKey (string name) { return keys.Contains (Key (name).Substring (2)); }

		public static bool GetKeyDown (KeyCode key) { return down.Contains ("k:" + key); }

		public static bool GetKeyDown (string name) { return down.Contains (Key (name)); }

		public static bool GetKeyUp (KeyCode key) { return up.Contains ("k:" + key); }

		public static bool GetKeyUp (string name) { return up.Contains (Key (name)); }

		public static bool anyKey { get { return before.Count > 0; } }

		public static bool anyKeyDown { get { return down.Count > 0; } }
	}

	public static class Debug
	{
		static void Write (string line)
		{
			Host.Log.Add (line);
			Console.WriteLine (line);
		}

		public static void Log (object message) { Write (message?.ToString () ?? "Null"); }

		public static void LogWarning (object message) { Write ("Warning: " + message); }

		public static void LogError (object message) { Write ("Error: " + message); }

	}

	public static class Random
	{
		static System.Random generator = new System.Random ();

		/// <summary>Host call: makes the random sequence repeatable.</summary>
		public static void InitState (int seed) { generator = new System.Random (seed); }

		public static int Range (int min, int max) { return max <= min ? min : generator.Next (min, max); }

		/// <summary>
		/// Max is never returned here, since NextDouble stays below 1; Unity's float Range can
		/// return max itself.
		/// </summary>
		public static float Range (float min, float max) { return min + (float)generator.NextDouble () * (max - min); }

		public static float value { get { return (float)generator.NextDouble (); } }

		public static Vector2 insideUnitCircle {
			get {
				float a = Range (0f, Mathf.PI * 2), r = Mathf.Sqrt (value);
				return new Vector2 (Mathf.Cos (a) * r, Mathf.Sin (a) * r);
			}
		}
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs (float f) { return Math.Abs (f); }
		public static int Abs (int i) { return Math.Abs (i); }
		public static float Sign (float f) { return f >= 0f ? 1f : -1f; }
		public static float Sin (float f) { return (float)Math.Sin (f); }
		public static float Cos (float f) { return (float)Math.Cos (f); }
		public static float Atan2 (float y, float x) { return (float)Math.Atan2 (y, x); }
		public static float Sqrt (float f) { return (float)Math.Sqrt (f); }
		public static float Min (float a, float b) { return a < b ? a : b; }
		public static int Min (int a, int b) { return a < b ? a : b; }
		public static float Max (float a, float b) { return a > b ? a : b; }
		public static int Max (int a, int b) { return a > b ? a : b; }
		public static float Floor (float f) { return (float)Math.Floor (f); }
		public static int CeilToInt (float f) { return (int)Math.Ceiling (f); }
		public static float Round (float f) { return (float)Math.Round (f, MidpointRounding.ToEven); }
		public static int RoundToInt (float f) { return (int)Math.Round (f, MidpointRounding.ToEven); }
		public static float Clamp (float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static int Clamp (int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01 (float v) { return Clamp (v, 0f, 1f); }
		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01 (t); }
		public static float MoveTowards (float current, float target, float maxDelta) { return Abs (target - current) <= maxDelta ? target : current + Sign (target - current) * maxDelta; }
		public static float Repeat (float t, float length) { return Clamp (t - Floor (t / length) * length, 0f, length); }
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute { public RangeAttribute (float min, float max) { } }

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute { public TooltipAttribute (string tooltip) { } }

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu (string menuName) { } }

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }


	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		/// <summary>
		/// Fixed at 1 in this stub, so every operation counts as finished at once; Unity reports
		/// progress while loading.
		/// </summary>
		public float progress { get { return 1f; } }
	}
}
