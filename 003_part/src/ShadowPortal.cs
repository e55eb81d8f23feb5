/*
 * Runs a summonable portal that, once its summon animation finishes, keeps spawning Shadow enemies
 * after random waits until it is beaten. WasHit lowers healthCurrent. Dropping below zero stops
 * the spawn loop and plays the hide animation. Its DisappearDone event deactivates the portal and
 * reports to the controller. ShadowPortalsController reads isSummoned to decide which portals to
 * summon again.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ShadowPortal : MonoBehaviour, ICombatable
{
	private readonly string ANIM_TRIGGER_HIDE = "hide";
	public ShadowPortalsController controller;
	public GameObject shadow;
	public float shadowWaitMin;
	public float shadowWaitMax;
	public float health;
	public float healthCurrent;
	public bool isSummoned;
	private bool isLeft;
	private GameObject spawnPosition;
	private Animator animator;

	public virtual void Awake()
	{
		spawnPosition = transform.GetChild(0).gameObject;
		animator = (Animator)GetComponent(typeof(Animator));
	}

	public virtual void IsLeft()
	{
		isLeft = true;
	}

	public virtual void Summon()
	{
		Restore();
		gameObject.SetActive(true);
	}

	public virtual void SummonDone()
	{
		// The guard stops a repeated summon event from starting a second spawn loop.
		if (!isSummoned)
		{
			isSummoned = true;
			StartCoroutine(CoWaitForShadow());
		}
	}

	private IEnumerator CoWaitForShadow()
	{
		yield return new WaitForSeconds(UnityEngine.Random.Range(shadowWaitMin, shadowWaitMax));
		if (isSummoned)
		{
			SpawnShadow();
		}
	}

	private void SpawnShadow()
	{
		GameObject spawnedShadow = (GameObject)UnityEngine.Object.Instantiate(shadow, spawnPosition.transform.position, Quaternion.identity);
		((Shadow)spawnedShadow.GetComponent(typeof(Shadow))).Move(!isLeft);
		if (isSummoned)
		{
			StartCoroutine(CoWaitForShadow());
		}
	}

	public virtual void Restore()
	{
		healthCurrent = health;
	}

	public virtual void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Weapon" && (ICombatable)other.GetComponentInParent(typeof(ICombatable)) != null)
		{
			((ICombatable)other.GetComponentInParent(typeof(ICombatable))).HitOpponent(gameObject);
		}
	}

	public virtual void WasHit(GameObject opponent, int damage, bool isHeavy)
	{
		healthCurrent -= damage;
		// The check is strictly below zero: with health 10 and damage 5, the portal survives two
		// hits and hides on the third.
		if (healthCurrent < 0)
		{
			StopAllCoroutines();
			animator.SetTrigger(ANIM_TRIGGER_HIDE);
		}
	}

	public virtual void HitOpponent(GameObject opponent)
	{
	}

	public virtual void DisappearDone()
	{
		if (isSummoned)
		{
			isSummoned = false;
			gameObject.SetActive(false);
			if (controller)
			{
				controller.PortalDestroyed();
			}
		}
	}
}
