/*
 * Plays movTexture on this object's renderer material with the cursor hidden. After secondsToLoad
 * seconds, it stores sceneToLoad under NextLevelToLoad and loads the Loading scene.
 */
#pragma warning disable 168, 219, 414
public class Playcutscene : UnityEngine.MonoBehaviour {
	public UnityEngine.MovieTexture movTexture;
	public string sceneToLoad = "Otherworld";
	public float secondsToLoad = 11;
	public virtual System.Collections.IEnumerator Start() {
		UnityEngine.Screen.showCursor = false;
		renderer.material.mainTexture = movTexture;
		movTexture.Play();
		yield return new UnityEngine.WaitForSeconds(secondsToLoad);
		UnityEngine.PlayerPrefs.SetString("NextLevelToLoad", sceneToLoad);
		UnityEngine.Application.LoadLevel("Loading");
		yield break;
	}
	public virtual void Main() {
	}
}
