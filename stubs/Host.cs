// Stand-in for the Unity player loop: the scene registry, the life cycle, messages, coroutines,
// Instantiate and Destroy. Host is the host's side (run a frame, deliver a message, set input,
// scene names, resolutions); Unity itself has no such class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator> ();
		internal object waitFor;
		internal int resumeFrame;
		internal float resumeTime;
		internal bool done;
	}

	public static class Host
	{
		static readonly List<GameObject> objects = new List<GameObject> ();
		static readonly List<Coroutine> coroutines = new List<Coroutine> ();
		static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>> ();
		static readonly HashSet<Component> awoken = new HashSet<Component> ();
		static readonly HashSet<Component> started = new HashSet<Component> ();
		static readonly HashSet<Component> enabledNow = new HashSet<Component> ();
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]> ();
		static bool endOfFrame;

		/// <summary>Every line the Debug log wrote, for a test to read.</summary>
		public static readonly List<string> Log = new List<string> ();

		/// <summary>Empties the scene and resets time, input, player prefs and the player's settings.</summary>
		public static void Reset ()
		{
			foreach (GameObject g in objects)
				foreach (Object o in g.components.Cast<Object> ().Append (g))
					o.destroyed = true;
			objects.Clear ();
			coroutines.Clear ();
			pendingDestroy.Clear ();
			awoken.Clear ();
			started.Clear ();
			enabledNow.Clear ();
			Log.Clear ();
			Time.ResetClock ();
			Input.ResetInput ();
			PlayerPrefs.DeleteAll ();
			Application.ResetPlayer ();
			Screen.ResetScreen ();
		}

		internal static void Register (GameObject go) { objects.Add (go); }

		internal static IEnumerable<GameObject> Objects () { return objects.Where (g => !g.destroyed).ToList (); }

		internal static IEnumerable<Component> ActiveComponents ()
		{
			return Objects ().Where (g => g.activeInHierarchy).SelectMany (g => g.components).ToList ();
		}

		// ---- life cycle ----

		static MethodInfo[] Methods (Type type, string name)
		{
			if (methodCache.TryGetValue ((type, name), out MethodInfo[] found))
				return found;
			var list = new List<MethodInfo> ();
			var seen = new HashSet<string> ();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters ().Length <= 1 && !m.IsGenericMethodDefinition) {
						string key = string.Join (",", m.GetParameters ().Select (p => p.ParameterType.FullName));
						if (seen.Add (key))
							list.Add (m);
					}
			return methodCache [(type, name)] = list.ToArray ();
		}

		static bool IsScript (Component c) { return c is MonoBehaviour; }

		/// <summary>Calls a method by name with an optional argument; a returned IEnumerator is handed back.</summary>
		internal static object Invoke (Component c, string name, object arg, bool argGiven = true)
		{
			MethodInfo[] ms = Methods (c.GetType (), name);
			MethodInfo none = ms.FirstOrDefault (x => x.GetParameters ().Length == 0);
			MethodInfo one = ms.FirstOrDefault (x => x.GetParameters ().Length == 1 && (arg == null ? !x.GetParameters () [0].ParameterType.IsValueType : x.GetParameters () [0].ParameterType.IsInstanceOfType (arg)))
				?? ms.FirstOrDefault (x => x.GetParameters ().Length == 1 && arg is IConvertible && x.GetParameters () [0].ParameterType.IsPrimitive);
			MethodInfo m = arg == null ? none ?? one : one ?? none;
			if (m == null)
				return null;
			object[] args = null;
			if (m.GetParameters ().Length == 1)
				args = new[] { arg == null || m.GetParameters () [0].ParameterType.IsInstanceOfType (arg) ? arg : Convert.ChangeType (arg, m.GetParameters () [0].ParameterType) };
			try {
				return m.Invoke (c, args);
			} catch (TargetInvocationException e) {
				Debug.LogError (e.InnerException?.GetType ().Name + ": " + e.InnerException?.Message + "\n" + e.InnerException?.StackTrace);
				return null;
			}
		}

		static bool Has (Component c, string name) { return Methods (c.GetType (), name).Length > 0; }

		/// <summary>Calls a life-cycle or message method; one that returns IEnumerator runs as a coroutine.</summary>
		static bool Call (Component c, string name, object arg = null)
		{
			if (!IsScript (c) || !Has (c, name))
				return false;
			object r = Invoke (c, name, arg);
			if (r is IEnumerator e && !c.destroyed && c.gameObject.activeInHierarchy)
				StartCoroutine ((MonoBehaviour)c, e, null);
			return true;
		}

		internal static bool Deliver (GameObject go, string name, object arg)
		{
			if (go.destroyed || !go.activeInHierarchy)
				return false;
			bool any = false;
			foreach (Component c in go.components.ToArray ())
				if (!c.destroyed && Call (c, name, arg))
					any = true;
			return any;
		}

		internal static void Wake (Component c)
		{
			if (awoken.Add (c))
				Call (c, "Awake");
			if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy && enabledNow.Add (c))
				Call (c, "OnEnable");
		}

		static void Disable (Component c)
		{
			if (enabledNow.Remove (c))
				Call (c, "OnDisable");
		}

		internal static void ActivationChanged (GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was == now)
				return;
			foreach (GameObject g in go.Subtree (true).ToList ()) {
				if (!g.activeSelf && g != go)
					continue;
				if (now && g.activeInHierarchy) {
					foreach (Component c in g.components.ToArray ())
						Wake (c);
				} else if (!now) {
					foreach (Component c in g.components.ToArray ())
						Disable (c);
					StopCoroutines (g);
				}
			}
		}

		internal static void EnabledChanged (Behaviour b)
		{
			if (!b.gameObject.activeInHierarchy || b.destroyed)
				return;
			if (b.enabled)
				Wake (b);
			else
				Disable (b);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine (MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			co.stack.Push (routine);
			if (!owner.gameObject.activeInHierarchy) {
				Debug.LogError ("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return co;
			}
			coroutines.Add (co);
			Step (co);
			return co;
		}

		internal static void StopCoroutines (MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in coroutines.Where (c => c.owner == owner && which (c)).ToList ()) {
				co.done = true;
				coroutines.Remove (co);
			}
		}

		static void StopCoroutines (GameObject g)
		{
			foreach (Coroutine co in coroutines.Where (c => c.owner.gameObject == g).ToList ()) {
				co.done = true;
				coroutines.Remove (co);
			}
		}

		static void Step (Coroutine co)
		{
			while (!co.done) {
				IEnumerator top = co.stack.Peek ();
				bool moved;
				try {
					moved = top.MoveNext ();
				} catch (Exception e) {
					Debug.LogError (e.GetType ().Name + ": " + e.Message + "\n" + e.StackTrace);
					Finish (co);
					return;
				}
				if (co.done)
					return;
				if (!moved) {
					co.stack.Pop ();
					if (co.stack.Count == 0)
						Finish (co);
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) {
					co.stack.Push (nested);
					continue;
				}
				co.waitFor = y;
				co.resumeFrame = Time.frameCount + 1;
				if (y is WaitForSeconds w)
					co.resumeTime = Time.time + w.seconds;
				if (y is WaitForEndOfFrame && !endOfFrame)
					co.resumeFrame = Time.frameCount;
				return;
			}
		}

		static void Finish (Coroutine co)
		{
			co.done = true;
			coroutines.Remove (co);
		}

		static bool Ready (Coroutine co, bool atEndOfFrame)
		{
			if (co.done || Time.frameCount < co.resumeFrame)
				return false;
			object w = co.waitFor;
			if (w is WaitForEndOfFrame)
				return atEndOfFrame;
			if (atEndOfFrame)
				return false;
			if (w is WaitForSeconds)
				return Time.time >= co.resumeTime - 1e-5f;
			if (w is Coroutine other)
				return other.done;
			return true;
		}

		static void RunCoroutines (bool atEndOfFrame)
		{
			foreach (Coroutine co in coroutines.ToList ())
				if (Ready (co, atEndOfFrame) && !co.owner.destroyed && co.owner.gameObject.activeInHierarchy)
					Step (co);
		}

		// ---- frames ----

		static List<Behaviour> Running ()
		{
			return Objects ().Where (g => g.activeInHierarchy).SelectMany (g => g.components).OfType<Behaviour> ().Where (b => b is MonoBehaviour).ToList ();
		}

		static void Tick (string method, List<Behaviour> list)
		{
			foreach (Behaviour b in list)
				if (!b.destroyed && b.isActiveAndEnabled && started.Contains (b))
					Call (b, method);
		}

		/// <summary>Runs one frame of the given length: Start, FixedUpdate, Update, coroutines, the
		/// animators' clocks, LateUpdate, end of frame and destruction.</summary>
		public static void Frame (float deltaTime = 0.02f)
		{
			Time.Advance (deltaTime);
			Input.BeginFrame ();
			List<Behaviour> list = Running ();
			foreach (Behaviour b in list)
				if (!b.destroyed && b.isActiveAndEnabled && started.Add (b))
					Call (b, "Start");
			// FixedUpdate runs exactly once a frame here, whatever the frame length; Unity runs it
			// zero or more times a frame, once per fixedDeltaTime step.
			Tick ("FixedUpdate", list);
			Tick ("Update", list);
			RunCoroutines (false);
			foreach (Animator a in ActiveComponents ().OfType<Animator> ())
				a.AdvanceClock (Time.deltaTime);
			Tick ("LateUpdate", list);
			endOfFrame = true;
			RunCoroutines (true);
			endOfFrame = false;
			foreach (var d in pendingDestroy.Where (p => Time.time >= p.Value - 1e-5f).ToList ()) {
				pendingDestroy.Remove (d);
				DestroyNow (d.Key);
			}
			Input.EndFrame ();
		}

		/// <summary>Runs frames for the given number of seconds of game time.</summary>
		public static void Run (float seconds, float deltaTime = 0.02f)
		{
			for (float t = 0; t < seconds - 1e-4f; t += deltaTime)
				Frame (deltaTime);
		}

		/// <summary>Delivers a message as the engine would (collisions, triggers, animation events).</summary>
		public static bool Send (GameObject target, string message, object argument = null)
		{
			return Deliver (target, message, argument);
		}

		// ---- destruction ----

		internal static void ScheduleDestroy (Object obj, float when)
		{
			pendingDestroy.Add (new KeyValuePair<Object, float> (obj, when));
		}

		internal static void DestroyNow (Object obj)
		{
			if (obj == null)
				return;
			if (obj is Component c && !(c is Transform)) {
				Disable (c);
				if (awoken.Contains (c))
					Call (c, "OnDestroy");
				c.gameObject.components.Remove (c);
				if (c is MonoBehaviour mb)
					StopCoroutines (mb, x => true);
				c.destroyed = true;
				return;
			}
			// A Transform passed here destroys its whole GameObject; Unity refuses to destroy a
			// Transform and logs an error instead.
			GameObject go = obj as GameObject ?? (obj as Transform)?.gameObject;
			if (go == null) {
				obj.destroyed = true;
				return;
			}
			foreach (GameObject g in go.Subtree (false).ToList ())
				foreach (Component k in g.components.ToArray ())
					Disable (k);
			foreach (GameObject g in go.Subtree (true).ToList ()) {
				foreach (Component k in g.components.ToArray ()) {
					if (awoken.Contains (k))
						Call (k, "OnDestroy");
					k.destroyed = true;
				}
				StopCoroutines (g);
				g.destroyed = true;
			}
			go.transform.parent?.children.Remove (go.transform);
			objects.RemoveAll (g => g.destroyed);
		}

		/// <summary>Destroys every root object not kept by DontDestroyOnLoad.</summary>
		internal static void UnloadScene ()
		{
			foreach (GameObject go in Objects ().Where (g => g.transform.parent == null && !g.keepOnLoad))
				DestroyNow (go);
		}

		internal static void BroadcastAll (string message, object arg)
		{
			foreach (GameObject go in Objects ())
				Deliver (go, message, arg);
		}

		// ---- Instantiate ----

		internal static Object Clone (Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			// An original that is neither a GameObject nor a component comes back as the same
			// instance, uncopied; Unity's Instantiate makes a copy of such objects too.
			if (src == null)
				return original;
			var map = new Dictionary<Object, Object> (ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree (src, null, map);
			copy.name = src.name + "(Clone)";
			foreach (Component c in map.Values.OfType<Component> ().ToList ())
				Remap (c, map);
			if (position.HasValue)
				copy.transform.position = position.Value;
			if (rotation.HasValue)
				copy.transform.rotation = rotation.Value;
			if (copy.activeInHierarchy)
				ActivationChanged (copy, false);
			return map [original];
		}

		static GameObject CloneTree (GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject (src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelfValue = src.activeSelfValue;
			map [src] = go;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			go.transform.SetParentRaw (parent);
			map [src.transform] = go.transform;
			foreach (Component c in src.components)
				if (!(c is Transform)) {
					Component k = c.CloneShallow ();
					k.gameObject = go;
					k.AfterClone ();
					go.components.Add (k);
					map [c] = k;
				}
			foreach (Transform child in src.transform.children)
				CloneTree (child.gameObject, go.transform, map);
			return go;
		}

		static void Remap (Component c, Dictionary<Object, Object> map)
		{
			if (c is Transform)
				return;
			for (Type t = c.GetType (); t != null && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue (c);
					if (v is Object o && map.TryGetValue (o, out Object to))
						f.SetValue (c, to);
					else if (v is Array a && !(v is string)) {
						var na = (Array)a.Clone ();
						for (int i = 0; i < na.Length; i++)
							if (na.GetValue (i) is Object e && map.TryGetValue (e, out Object te))
								na.SetValue (te, i);
						f.SetValue (c, na);
					} else if (v is IList l && v.GetType ().IsGenericType && v.GetType ().GetGenericTypeDefinition () == typeof(List<>)) {
						var nl = (IList)Activator.CreateInstance (v.GetType ());
						foreach (object e in l)
							nl.Add (e is Object eo && map.TryGetValue (eo, out Object te) ? te : e);
						f.SetValue (c, nl);
					}
				}
		}

		// ---- input and player settings the host sets ----

		/// <summary>Sets an axis value (Horizontal, Vertical, JoyH, ...); it stays until changed.</summary>
		public static void SetAxis (string axis, float value) { Input.axes [axis] = value; }

		/// <summary>Holds or releases a virtual button (Jump, Fire1, ...).</summary>
		public static void SetButton (string button, bool held) { Input.Hold (Input.buttons, button, held); }

		/// <summary>Holds or releases a key.</summary>
		public static void SetKey (KeyCode key, bool held) { Input.Hold (Input.keys, key.ToString (), held); }

		/// <summary>Releases every key and button and zeroes every axis.</summary>
		public static void ReleaseAll () { Input.ReleaseAll (); }

		/// <summary>The scene names of the build, in build order.</summary>
		public static void SetScenes (params string[] names) { Application.scenes = names.ToList (); }

		/// <summary>The resolutions the screen offers; the first is the current one.</summary>
		public static void SetResolutions (params Resolution[] list) { Screen.SetResolutions (list); }
	}
}
