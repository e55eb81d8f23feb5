/*
 * Base class for enemy components that adds debug logging prefixed with the object name and
 * runtime type.
 */
using UnityEngine;

public class EnemyBase : MonoBehaviour {

	public bool debug;
	
	
	// Debug
	public virtual void DebugMessage(string message) {
		DebugHelper.ShowDebug(debug, this.name + " | " + this.GetType().ToString() + ": ", message);
	}
	/// <summary>
	/// Errors are logged whatever the debug flag says.
	/// </summary>
	public virtual void DebugError(string message) {
		Debug.LogError(this.name + " | " + this.GetType().ToString() + ": " + message);
	}

	// Enemy Locked	
	public virtual void EnemyIsLocked(bool locked) {
	}


}
