using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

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

	/// <summary>
	/// Runs as a coroutine. Player input and animation are turned off first so the cutscene alone
	/// drives the knight's animator.
	/// </summary>
	public virtual IEnumerator TowerBossActivate()
	{
		((Behaviour)knightInput).enabled = false;
		((Behaviour)knightAnimation).enabled = false;
		animator.runtimeAnimatorController = idle;
		// Fires "action" on the first Animator under each direct child of the boss.
		IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(boss.transform);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			if (!(current is Transform))
			{
				current = RuntimeServices.Coerce(current, typeof(Transform));
			}
			Transform child = (Transform)current;
			if ((bool)(Animator)((Component)child).GetComponentInChildren(typeof(Animator)))
			{
				((Animator)((Component)child).GetComponentInChildren(typeof(Animator))).SetTrigger("action");
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, (object)child);
			}
		}
		// The full sequence takes about 5.9 s: 1 + 1.2 + 0.7 + 1 + 1 + 1.
		yield return new WaitForSeconds((float)1);
		((Animator)skyVag.GetComponentInChildren(typeof(Animator))).SetTrigger("open");
		yield return new WaitForSeconds(1.2f);
		musicControl.StartTeleportToArcade();
		yield return new WaitForSeconds(0.7f);
		// The knight switches to the sucked animations, and the boss swaps to its sucked body.
		animator.runtimeAnimatorController = sucked;
		suckBossBody.SetActive(true);
		bodyBoss.SetActive(false);
		yield return new WaitForSeconds((float)1);
		yield return new WaitForSeconds((float)1);
		((Animator)((Component)Camera.main).transform.GetComponentInChildren(typeof(Animator))).SetTrigger("fade");
		yield return new WaitForSeconds((float)1);
		((Animator)((Component)Camera.main).transform.GetComponentInChildren(typeof(Animator))).SetTrigger("reset");
		minigame.SendMessage("StartGame");
		towerParent.SetActive(false);
	}
}
