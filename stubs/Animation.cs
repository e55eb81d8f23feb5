// Stand-in for UnityEngine's Animator: parameters that a test can read back, and a clock per
// controller. No clips and no state machine: animation events come from the host as messages.
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		/// <summary>Host-set length of the controller's clip in seconds; Unity reads it from the clip.</summary>
		public float length = 1f;

		public RuntimeAnimatorController () { }

		public RuntimeAnimatorController (string name, float length = 1f)
		{
			this.name = name;
			this.length = length;
		}
	}

	public struct AnimatorStateInfo
	{
		internal RuntimeAnimatorController controller;
		public float normalizedTime;
		public float length;

		// The state is the assigned controller: its name stands for the state's name and tag.
		public bool IsName (string name) { return controller != null && controller.name == name; }

		public bool IsTag (string tag) { return controller != null && controller.name == tag; }
	}

	public class Animator : Behaviour
	{
		Dictionary<string, float> floats = new Dictionary<string, float> ();
		Dictionary<string, bool> bools = new Dictionary<string, bool> ();
		HashSet<string> triggers = new HashSet<string> ();
		RuntimeAnimatorController controller;
		float normalizedTime;
		public float speed = 1f;

		public RuntimeAnimatorController runtimeAnimatorController {
			get { return controller; }
			set {
				controller = value;
				normalizedTime = 0f;
			}
		}

		internal override void AfterClone ()
		{
			floats = new Dictionary<string, float> (floats);
			bools = new Dictionary<string, bool> (bools);
			triggers = new HashSet<string> (triggers);
		}

		internal void AdvanceClock (float dt)
		{
			if (enabled && controller != null)
				normalizedTime += dt * speed / (controller.length > 0 ? controller.length : 1f);
		}

		public void SetBool (string name, bool value) { bools [name] = value; }

		public bool GetBool (string name) { return bools.TryGetValue (name, out bool v) && v || triggers.Contains (name); }

		public void SetFloat (string name, float value) { floats [name] = value; }

		public float GetFloat (string name) { return floats.TryGetValue (name, out float v) ? v : 0f; }

		public void SetTrigger (string name) { triggers.Add (name); }

		public void ResetTrigger (string name) { triggers.Remove (name); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layerIndex)
		{
			return new AnimatorStateInfo { controller = controller, normalizedTime = normalizedTime, length = controller != null ? controller.length : 1f };
		}

		public bool IsInTransition (int layerIndex) { return false; }
	}
}
