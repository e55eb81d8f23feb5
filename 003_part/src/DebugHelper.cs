/*
 * Logs name followed by message, only when show is true.
 */
using UnityEngine;

public class DebugHelper : MonoBehaviour {

	static public void ShowDebug(bool show, string name, string message)
	{
		if (show == true)
			Debug.Log(name + message);

	}	
}
