// Stand-in for UnityEngine's object model (Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour): plain code written from this project's callers, no engine behind it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Object, GameObject and Component keep their state in plain fields. Calls that Unity would
	/// hand to the engine go to Host instead: registration, waking, destruction, activation
	/// changes, message delivery and coroutines. Lifetime and timing therefore follow Host rather
	/// than Unity.
	/// </summary>
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSave = 52, HideAndDontSave = 61 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	public class Object
	{
		string objectName;
		internal bool destroyed;
		public HideFlags hideFlags;

		public virtual string name { get { return objectName ?? ""; } set { objectName = value; } }

		/// <summary>
		/// Unity gives each object a unique ID, but RuntimeHelpers.GetHashCode is not guaranteed
		/// unique, so two live objects here can share an ID and a hash code.
		/// </summary>
		public int GetInstanceID () { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode (this); }

		static bool IsNull (Object o) { return ReferenceEquals (o, null) || o.destroyed; }

		public static implicit operator bool (Object o) { return !IsNull (o); }

		public static bool operator == (Object a, Object b)
		{
			bool an = IsNull (a), bn = IsNull (b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }

		public override bool Equals (object other) { return other is Object o ? this == o : other == null && IsNull (this); }

		public override int GetHashCode () { return GetInstanceID (); }

		public override string ToString () { return name + " (" + GetType ().FullName + ")"; }

		public static void Destroy (Object obj) { Destroy (obj, 0f); }

		public static void Destroy (Object obj, float t)
		{
			if (IsNull (obj))
				return;
			Host.ScheduleDestroy (obj, Time.time + t);
		}

		public static void DestroyImmediate (Object obj) { DestroyImmediate (obj, false); }

		/// <summary>
		/// allowDestroyingAssets is ignored in this stub, while Unity refuses to destroy an asset
		/// unless it is true.
		/// </summary>
		public static void DestroyImmediate (Object obj, bool allowDestroyingAssets) { Host.DestroyNow (obj); }

		/// <summary>
		/// Unity honors this only for root objects and warns for any other object, while this stub
		/// marks the root of whatever hierarchy the target sits in.
		/// </summary>
		public static void DontDestroyOnLoad (Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate (Object original) { return Host.Clone (original, null, null); }

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) { return Host.Clone (original, position, rotation); }

		public static T Instantiate<T> (T original) where T : Object { return (T)Host.Clone (original, null, null); }

		public static Object FindObjectOfType (Type type) { return Host.ActiveComponents ().FirstOrDefault (type.IsInstanceOfType); }

		public static T FindObjectOfType<T> () where T : Object { return (T)FindObjectOfType (typeof(T)); }

		public static Object[] FindObjectsOfType (Type type) { return Host.ActiveComponents ().Where (type.IsInstanceOfType).ToArray (); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component> ();
		internal bool activeSelfValue = true;
		internal bool keepOnLoad;
		public string tag = "Untagged";
		public int layer;
		public readonly Transform transform;

		public GameObject () : this ("New Game Object") { }

		public GameObject (string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform ();
			transform.gameObject = this;
			this.components.Add (transform);
			Host.Register (this);
			foreach (Type t in components)
				AddComponent (t);
		}

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy { get { return !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public bool active { get { return activeInHierarchy; } set { SetActive (value); } }

		public void SetActive (bool value)
		{
			if (activeSelfValue == value)
				return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			Host.ActivationChanged (this, was);
		}

		public Light light { get { return GetComponent<Light> (); } }

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof(T)); }

		public Component AddComponent (Type type)
		{
			var c = (Component)Activator.CreateInstance (type, true);
			c.gameObject = this;
			// The serializer leaves no inspector string, array or list null.
			for (Type t = type; t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined (typeof(SerializeField))) && f.GetValue (c) == null && !f.IsInitOnly) {
						if (f.FieldType == typeof(string))
							f.SetValue (c, "");
						else if (f.FieldType.IsArray)
							f.SetValue (c, Array.CreateInstance (f.FieldType.GetElementType (), 0));
						else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition () == typeof(List<>))
							f.SetValue (c, Activator.CreateInstance (f.FieldType));
					}
			components.Add (c);
			if (activeInHierarchy)
				Host.Wake (c);
			return c;
		}

		public Component GetComponent (Type type) { return components.FirstOrDefault (type.IsInstanceOfType); }

		public T GetComponent<T> () { return (T)(object)GetComponent (typeof(T)); }

		public Component GetComponent (string type) { return components.FirstOrDefault (c => c.GetType ().Name == type); }

		public Component[] GetComponents (Type type) { return components.Where (type.IsInstanceOfType).ToArray (); }

		public T[] GetComponents<T> () { return components.OfType<T> ().ToArray (); }

		internal IEnumerable<GameObject> Subtree (bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				yield break;
			yield return this;
			foreach (Transform child in transform.children.ToArray ())
				foreach (GameObject go in child.gameObject.Subtree (includeInactive))
					yield return go;
		}

		public Component GetComponentInChildren (Type type) { return GetComponentInChildren (type, false); }

		public Component GetComponentInChildren (Type type, bool includeInactive)
		{
			return Subtree (includeInactive).SelectMany (g => g.components).FirstOrDefault (type.IsInstanceOfType);
		}

		public T GetComponentInChildren<T> () { return (T)(object)GetComponentInChildren (typeof(T)); }

		public Component GetComponentInParent (Type type)
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy) {
					Component c = t.gameObject.GetComponent (type);
					if (c != null)
						return c;
				}
			return null;
		}

		public T GetComponentInParent<T> () { return (T)(object)GetComponentInParent (typeof(T)); }

		public void SendMessage (string methodName) { SendMessage (methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage (string methodName, object value) { SendMessage (methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage (string methodName, SendMessageOptions options) { SendMessage (methodName, null, options); }

		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			if (!Host.Deliver (this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage (string methodName) { BroadcastMessage (methodName, null, SendMessageOptions.RequireReceiver); }

		public void BroadcastMessage (string methodName, object parameter) { BroadcastMessage (methodName, parameter, SendMessageOptions.RequireReceiver); }

		public void BroadcastMessage (string methodName, SendMessageOptions options) { BroadcastMessage (methodName, null, options); }

		public void BroadcastMessage (string methodName, object parameter, SendMessageOptions options)
		{
			bool any = false;
			foreach (GameObject go in Subtree (false).ToList ())
				any |= Host.Deliver (go, methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError ("BroadcastMessage " + methodName + " has no receiver!");
		}

		public void SendMessageUpwards (string methodName) { SendMessageUpwards (methodName, null, SendMessageOptions.RequireReceiver); }

		public void SendMessageUpwards (string methodName, object value) { SendMessageUpwards (methodName, value, SendMessageOptions.RequireReceiver); }

		public void SendMessageUpwards (string methodName, SendMessageOptions options) { SendMessageUpwards (methodName, null, options); }

		public void SendMessageUpwards (string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			for (Transform t = transform; t != null; t = t.parent)
				any |= Host.Deliver (t.gameObject, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError ("SendMessageUpwards " + methodName + " has no receiver!");
		}

		/// <summary>
		/// Unity reads a name containing '/' as a hierarchy path, while here the whole string must
		/// equal an active object's name.
		/// </summary>
		public static GameObject Find (string name) { return Host.Objects ().FirstOrDefault (g => g.activeInHierarchy && g.name == name); }

		public static GameObject FindWithTag (string tag) { return FindGameObjectWithTag (tag); }

		/// <summary>
		/// Here and in FindGameObjectsWithTag any tag string is accepted and an unmatched tag gives
		/// null, unlike Unity, which throws for a tag that is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag (string tag) { return Host.Objects ().FirstOrDefault (g => g.activeInHierarchy && g.tag == tag); }

		public static GameObject[] FindGameObjectsWithTag (string tag) { return Host.Objects ().Where (g => g.activeInHierarchy && g.tag == tag).ToArray (); }
	}

	public class Component : Object
	{
		GameObject owner;

		public GameObject gameObject { get { return owner; } internal set { owner = value; } }

		public Transform transform { get { return owner.transform; } }

		public override string name { get { return owner.name; } set { owner.name = value; } }

		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public Component GetComponent (Type type) { return owner.GetComponent (type); }

		public T GetComponent<T> () { return owner.GetComponent<T> (); }

		public Component GetComponent (string type) { return owner.GetComponent (type); }

		public Component[] GetComponents (Type type) { return owner.GetComponents (type); }

		public T[] GetComponents<T> () { return owner.GetComponents<T> (); }

		public Component GetComponentInChildren (Type type) { return owner.GetComponentInChildren (type); }

		public Component GetComponentInChildren (Type type, bool includeInactive) { return owner.GetComponentInChildren (type, includeInactive); }

		public T GetComponentInChildren<T> () { return owner.GetComponentInChildren<T> (); }

		public Component GetComponentInParent (Type type) { return owner.GetComponentInParent (type); }

		public T GetComponentInParent<T> () { return owner.GetComponentInParent<T> (); }

		public void SendMessage (string methodName) { owner.SendMessage (methodName); }

		public void SendMessage (string methodName, object value) { owner.SendMessage (methodName, value); }

		public void SendMessage (string methodName, SendMessageOptions options) { owner.SendMessage (methodName, options); }

		public void SendMessage (string methodName, object value, SendMessageOptions options) { owner.SendMessage (methodName, value, options); }

		public void BroadcastMessage (string methodName) { owner.BroadcastMessage (methodName); }

		public void BroadcastMessage (string methodName, object parameter) { owner.BroadcastMessage (methodName, parameter); }

		public void BroadcastMessage (string methodName, SendMessageOptions options) { owner.BroadcastMessage (methodName, options); }

		public void BroadcastMessage (string methodName, object parameter, SendMessageOptions options) { owner.BroadcastMessage (methodName, parameter, options); }

		public void SendMessageUpwards (string methodName) { owner.SendMessageUpwards (methodName); }

		public void SendMessageUpwards (string methodName, object value) { owner.SendMessageUpwards (methodName, value); }

		public void SendMessageUpwards (string methodName, SendMessageOptions options) { owner.SendMessageUpwards (methodName, options); }

		public void SendMessageUpwards (string methodName, object value, SendMessageOptions options) { owner.SendMessageUpwards (methodName, value, options); }

		// The old shortcut properties.
		public Light light { get { return GetComponent<Light> (); } }

		public AudioSource audio { get { return GetComponent<AudioSource> (); } }

		public Camera camera { get { return GetComponent<Camera> (); } }

		public Renderer renderer { get { return GetComponent<Renderer> (); } }

		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D> (); } }

		public Collider2D collider2D { get { return GetComponent<Collider2D> (); } }


		// Lets a stand-in component copy its own mutable state when Instantiate copies it.
		internal virtual void AfterClone () { }

		internal Component CloneShallow () { return (Component)MemberwiseClone (); }
	}

	public class Transform : Component, IEnumerable
	{
		Vector3 localPositionValue;
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = Vector3.one;
		Transform parentValue;
		internal List<Transform> children = new List<Transform> ();

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }

		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }

		public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }

		public Vector3 lossyScale { get { return parentValue == null ? localScaleValue : Vector3.Scale (parentValue.lossyScale, localScaleValue); } }

		// Positions compose by translation and scale; rotation is kept but moves nothing.
		public Vector3 position {
			get { return parentValue == null ? localPositionValue : parentValue.position + Vector3.Scale (parentValue.lossyScale, localPositionValue); }
			set {
				if (parentValue == null) {
					localPositionValue = value;
					return;
				}
				Vector3 s = parentValue.lossyScale, d = value - parentValue.position;
				localPositionValue = new Vector3 (s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}

		public Quaternion rotation {
			get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
			set { localRotationValue = parentValue == null ? value : Quaternion.Inverse (parentValue.rotation) * value; }
		}

		public Transform parent { get { return parentValue; } set { SetParent (value, true); } }

		public void SetParent (Transform newParent) { SetParent (newParent, true); }

		/// <summary>
		/// With worldPositionStays, Unity also adjusts local scale to keep the world scale. This
		/// stub restores only world position and rotation, so lossyScale changes with the new
		/// parent's scale.
		/// </summary>
		public void SetParent (Transform newParent, bool worldPositionStays)
		{
			bool was = gameObject.activeInHierarchy;
			Vector3 world = position;
			Quaternion worldRotation = rotation;
			if (parentValue != null)
				parentValue.children.Remove (this);
			parentValue = newParent;
			if (newParent != null)
				newParent.children.Add (this);
			if (worldPositionStays) {
				position = world;
				rotation = worldRotation;
			}
			Host.ActivationChanged (gameObject, was);
		}

		public Transform root { get { return parentValue == null ? this : parentValue.root; } }

		public Transform GetChild (int index) { return children [index]; }

		public Transform Find (string name)
		{
			Transform t = this;
			foreach (string part in name.Split ('/')) {
				t = t.children.FirstOrDefault (c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public void Translate (Vector3 translation) { Translate (translation, Space.Self); }

		public void Translate (Vector3 translation, Space relativeTo) { position += relativeTo == Space.World ? translation : rotation * translation; }

		public void Rotate (Vector3 eulerAngles) { Rotate (eulerAngles, Space.Self); }

		public void Rotate (Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler (eulerAngles);
			localRotationValue = relativeTo == Space.Self ? localRotationValue * q : Quaternion.Inverse (rotation) * q * rotation * localRotationValue;
		}

		public IEnumerator GetEnumerator () { return children.ToArray ().GetEnumerator (); }

		internal void SetParentRaw (Transform p)
		{
			parentValue = p;
			children = new List<Transform> ();
			p?.children.Add (this);
		}
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;

		public bool enabled {
			get { return enabledValue; }
			set {
				if (enabledValue == value)
					return;
				enabledValue = value;
				Host.EnabledChanged (this);
			}
		}

		public bool isActiveAndEnabled { get { return enabledValue && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print (object message) { Debug.Log (message); }

		public Coroutine StartCoroutine (IEnumerator routine) { return Host.StartCoroutine (this, routine, null); }

		public Coroutine StartCoroutine (string methodName) { return StartCoroutine (methodName, null); }

		public Coroutine StartCoroutine (string methodName, object value)
		{
			object r = Host.Invoke (this, methodName, value);
			return r is IEnumerator e ? Host.StartCoroutine (this, e, methodName) : null;
		}

		public void StopCoroutine (string methodName) { Host.StopCoroutines (this, c => c.methodName == methodName); }

		public void StopCoroutine (IEnumerator routine) { Host.StopCoroutines (this, c => c.routine == routine); }

		public void StopCoroutine (Coroutine routine) { Host.StopCoroutines (this, c => c == routine); }

		public void StopAllCoroutines () { Host.StopCoroutines (this, c => true); }
	}
}
