/*
 * An empty MonoBehaviour: Start, Update and Main do nothing.
 */
#pragma warning disable 168, 219, 414
public class BossAnimation : UnityEngine.MonoBehaviour {
	public virtual void Start() {
	}
	
	public virtual void Update() {
	}
	
	public virtual void Main() {
	}
}
