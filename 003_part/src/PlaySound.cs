/*
 * Two parameterless methods, each playing one of two assigned AudioSource components.
 */
using UnityEngine;

[System.Serializable]
public class PlaySound : MonoBehaviour {
	public AudioSource sound1;
	public AudioSource sound2;
	public virtual void PlaySound1 () {
		sound1.Play();		
	}
	
	public virtual void PlaySound2 () {
		sound2.Play();	
	}
	
	public virtual void Update () {
		
	}
	
	public virtual void Main () {
	}
}
