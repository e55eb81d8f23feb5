// Stand-in for UnityEngine.UI and UnityEngine.EventSystems: the widgets keep their values, a
// button's onClick and a slider's onValueChanged run their listeners, and ExecuteEvents calls a
// handler interface on an object.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction ();

	public class UnityEvent
	{
		List<UnityAction> listeners = new List<UnityAction> ();
		List<string> persistent = new List<string> ();

		public void AddListener (UnityAction call) { listeners.Add (call); }

		/// <summary>
		/// Runs only the listeners added with AddListener. Unity also calls the persistent
		/// listeners, which this stub keeps only as method names.
		/// </summary>
		public void Invoke ()
		{
			foreach (UnityAction a in listeners.ToArray ())
				a ();
		}

		public int GetPersistentEventCount () { return persistent.Count; }

		public string GetPersistentMethodName (int index) { return persistent [index]; }

		/// <summary>Host call: a listener set in the inspector, named by its method.</summary>
		public void AddPersistentListener (string methodName) { persistent.Add (methodName); }

		internal UnityEvent Copy ()
		{
			return new UnityEvent { listeners = new List<UnityAction> (listeners), persistent = new List<string> (persistent) };
		}
	}

	public delegate void UnityAction<T0> (T0 arg0);

	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> listeners = new List<UnityAction<T0>> ();

		public void AddListener (UnityAction<T0> call) { listeners.Add (call); }

		public void Invoke (T0 arg0)
		{
			foreach (UnityAction<T0> a in listeners.ToArray ())
				a (arg0);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }

	public class BaseEventData { }

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T> (T handler, BaseEventData eventData);

		public static bool Execute<T> (GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null || !target.activeInHierarchy)
				return false;
			bool any = false;
			foreach (T handler in target.GetComponents<T> ())
				if (!(handler is Behaviour b) || b.enabled) {
					functor (handler, eventData);
					any = true;
				}
			return any;
		}
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Selectable : Behaviour
	{
		/// <summary>
		/// Does nothing here. In Unity, Select makes this the EventSystem's selected object.
		/// </summary>
		public void Select () { }
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent ();

		internal override void AfterClone () { onClick = onClick.Copy (); }
	}

	public class Slider : Selectable
	{
		public float minValue, maxValue = 1f;
		public UnityEvent<float> onValueChanged = new UnityEvent<float> ();
		float current;

		public float value {
			get { return current; }
			set {
				float v = Mathf.Clamp (value, minValue, maxValue);
				if (v == current)
					return;
				current = v;
				onValueChanged.Invoke (v);
			}
		}
	}
}
