/*
 * Hides the cursor and waits secondsToLoad seconds. It then stores sceneToLoad under the
 * NextLevelToLoad preference and loads the Loading scene.
 */
#pragma warning disable 168, 219, 414
public class LogosIntro : UnityEngine.MonoBehaviour {
	public UnityEngine.MovieTexture movTexture;
	public string sceneToLoad = "Otherworld";
	public float secondsToLoad = 11;
	public virtual System.Collections.IEnumerator Start() {
		UnityEngine.Screen.showCursor = false;
		yield return new UnityEngine.WaitForSeconds(secondsToLoad);
		UnityEngine.PlayerPrefs.SetString("NextLevelToLoad", sceneToLoad);
		UnityEngine.Application.LoadLevel("Loading");
		yield break;
	}
	public virtual void Main() {
	}
}
