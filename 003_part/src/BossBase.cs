#pragma warning disable 168, 219, 414
public class BossBase : UnityEngine.MonoBehaviour {
	bool debug;
	
	/// <summary>
	/// Debug output is on by default for every boss part. Messages are prefixed with the object
	/// name and runtime type.
	/// </summary>
	public BossBase() {
		debug = true;
	}
	
	public virtual void DebugMessage(string message) {
		DebugHelper.ShowDebug(debug, Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(((UnityEngine.Object)this).name, " | "), UnityScript.Lang.UnityRuntimeServices.GetTypeOf((object)(this)).ToString()), ": "), message);
	}
	
	public virtual void DebugError(string message) {
		UnityEngine.Debug.LogError(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(((UnityEngine.Object)this).name, " | "), UnityScript.Lang.UnityRuntimeServices.GetTypeOf((object)(this)).ToString()), ": "), message));
	}
}
