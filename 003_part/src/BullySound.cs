/*
 * Forwards bully sound requests to the high school music control; the steal-bag sound is a
 * coroutine, so it is started here.
 */
using System;
using UnityEngine;

[Serializable]
public class BullySound : MonoBehaviour
{
	public MusicControlHighschool musicControl;

	public virtual void PlayStealBag()
	{
		StartCoroutine(musicControl.StartBullyStealBag());
	}

	public virtual void PlayKickBag()
	{
		musicControl.StartBullyKickBag();
	}

	public virtual void PlayLaugh()
	{
		musicControl.StartBullyLaugh();
	}
}
