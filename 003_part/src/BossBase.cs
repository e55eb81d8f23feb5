/*
 * Prefixes the log messages of its subclasses with the object name and runtime type. The
 * constructor sets debug to true.
 */
#pragma warning disable 168, 219, 414
public class BossBase : UnityEngine.MonoBehaviour {
	bool debug;
	
	public BossBase() {
		debug = true;
	}
	
	public virtual void DebugMessage(string message) {
		DebugHelper.ShowDebug(debug, name + " | " + GetType().ToString() + ": ", message);
	}
	
	public virtual void DebugError(string message) {
		UnityEngine.Debug.LogError(name + " | " + GetType().ToString() + ": " + message);
	}
}
