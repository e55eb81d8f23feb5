/*
 * Plays the assigned audio source whenever BloomSound is called.
 */
using System;
using UnityEngine;

[Serializable]
public class CameraBloomSound : MonoBehaviour
{
	public AudioSource source;

	public virtual void Start()
	{
	}

	public virtual void BloomSound()
	{
		source.Play();
	}
}
