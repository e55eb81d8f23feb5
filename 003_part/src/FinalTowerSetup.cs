using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class FinalTowerSetup : MonoBehaviour
{
	public RuntimeAnimatorController unsucked;
	public Animator animator;
	public Transform boss;
	public GameObject cutscene;
	public CameraShake cameraShake;

	/// <summary>
	/// Start runs as a coroutine. The knight is restored at 1 s, the shake and "Death" triggers
	/// come at 2 s, and the cutscene appears at 6.5 s.
	/// </summary>
	public virtual IEnumerator Start()
	{
		yield return new WaitForSeconds((float)1);
		animator.runtimeAnimatorController = unsucked;
		yield return new WaitForSeconds((float)1);
		cameraShake.DoShakeDuration(0.2f, (float)4);
		IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(boss);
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
				((Animator)((Component)child).GetComponentInChildren(typeof(Animator))).SetTrigger("Death");
				UnityScript.Lang.UnityRuntimeServices.Update(enumerator, (object)child);
			}
		}
		yield return new WaitForSeconds(4.5f);
		cutscene.SetActive(true);
	}
}
