/*
 * An empty MonoBehaviour whose only member, Main, does nothing.
 */
using UnityEngine;
using System;

[Serializable]
public class KnightStateObserver : MonoBehaviour {
	public  virtual  void Main()
	{
	}
}
