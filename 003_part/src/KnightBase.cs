/*
 * Base component giving knight parts a coroutine-stopping Reset and debug logging prefixed with
 * the object name and concrete type.
 */
using System;
using UnityEngine;

[Serializable]
public class KnightBase : MonoBehaviour
{
	public bool debug;

	public virtual void Reset ()
	{
		StopAllCoroutines ();
	}

	public virtual void DebugMessage (string message)
	{
		DebugHelper.ShowDebug (debug, name + " | " + GetType () + ": ", message);
	}

	public virtual void DebugError (string message)
	{
		Debug.LogError (name + " | " + GetType () + ": " + message);
	}
}
