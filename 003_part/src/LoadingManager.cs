/*
 * Loads the level named by the NextLevelToLoad preference asynchronously, falling back to
 * defaultLevel when the key is absent.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class LoadingManager : MonoBehaviour
{
	public string defaultLevel = "Tutorial";

	public virtual IEnumerator Start()
	{
		string levelName = PlayerPrefs.GetString("NextLevelToLoad", defaultLevel);
		AsyncOperation async = Application.LoadLevelAsync(levelName);
		yield return async;
	}
}
