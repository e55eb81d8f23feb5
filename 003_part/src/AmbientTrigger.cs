/*
 * Starts the thunder ambience through the music control when something enters this trigger, and
 * stops it only when something leaves below the trigger's position.
 */
using System;
using UnityEngine;

[Serializable]
public class AmbientTrigger : MonoBehaviour
{
	public MusicControlApartment musicControl;
	private bool ambientStarted;

	public virtual void OnTriggerEnter2D(Collider2D col)
	{
		if (!ambientStarted)
		{
			ambientStarted = true;
			musicControl.StartThunderAmbient();
		}
	}

	public virtual void OnTriggerExit2D(Collider2D col)
	{
		if (ambientStarted && col.transform.position.y < transform.position.y)
		{
			ambientStarted = false;
			musicControl.StopThunderAmbient();
		}
	}
}
