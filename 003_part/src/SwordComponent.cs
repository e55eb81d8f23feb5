/*
 * Handles a clash between weapons: when this sword touches another combatant's weapon, that
 * combatant's HitOpponent receives this sword's controller and the main camera shakes briefly.
 */
using System;
using UnityEngine;

[Serializable]
public class SwordComponent : MonoBehaviour
{
	public GameObject controller;
	public GameObject myWeapon;

	public virtual void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject != controller && other.gameObject != myWeapon)
		{
			// A sword tagged Enemy ignores any collider belonging to an EnemyController.
			if (tag == "Enemy" && (EnemyController)other.GetComponentInParent(typeof(EnemyController)) != null)
			{
				return;
			}
			if (other.tag == "Weapon" && (ICombatable)other.GetComponentInParent(typeof(ICombatable)) != null)
			{
				((ICombatable)other.GetComponentInParent(typeof(ICombatable))).HitOpponent(controller.gameObject);
				((CameraShake)Camera.main.GetComponent(typeof(CameraShake))).DoShake(0.2f);
			}
		}
	}
}
