/*
 * Coroutine that takes control from the player and plays the tower boss exit. It disables knight
 * input and animation, triggers "action" on each boss child, opens skyVag and plays the teleport
 * sound. It then swaps in the sucked animator and boss body, fades the camera, starts the minigame
 * by message and hides the tower. Callers must start it with StartCoroutine.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class TowerBossActivator : MonoBehaviour
{
	public KnightInput knightInput;
	public KnightAnimation knightAnimation;
	public Animator animator;
	public RuntimeAnimatorController idle;
	public RuntimeAnimatorController sucked;
	public GameObject skyVag;
	public GameObject boss;
	public GameObject minigame;
	public GameObject towerParent;
	public string nextLevelName;
	public GameObject suckBossBody;
	public GameObject bodyBoss;
	public MusicControlEnding musicControl;

	public virtual void Start()
	{
	}

	public virtual IEnumerator TowerBossActivate()
	{
		knightInput.enabled = false;
		knightAnimation.enabled = false;
		// The knight's animator is set to the idle controller only after its input and animation
		// scripts are disabled.
		animator.runtimeAnimatorController = idle;
		foreach (Transform child in boss.transform)
		{
			if (child.GetComponentInChildren(typeof(Animator)))
			{
				((Animator)child.GetComponentInChildren(typeof(Animator))).SetTrigger("action");
			}
		}
		yield return new WaitForSeconds(1f);
		((Animator)skyVag.GetComponentInChildren(typeof(Animator))).SetTrigger("open");
		yield return new WaitForSeconds(1.2f);
		musicControl.StartTeleportToArcade();
		yield return new WaitForSeconds(0.7f);
		animator.runtimeAnimatorController = sucked;
		suckBossBody.SetActive(true);
		bodyBoss.SetActive(false);
		// These two consecutive one-second waits give a two-second pause before the fade.
		yield return new WaitForSeconds(1f);
		yield return new WaitForSeconds(1f);
		((Animator)Camera.main.transform.GetComponentInChildren(typeof(Animator))).SetTrigger("fade");
		yield return new WaitForSeconds(1f);
		((Animator)Camera.main.transform.GetComponentInChildren(typeof(Animator))).SetTrigger("reset");
		// SendMessage calls StartGame on any component of the minigame object that has it, right
		// after the camera animator is reset.
		minigame.SendMessage("StartGame");
		towerParent.SetActive(false);
	}
}
