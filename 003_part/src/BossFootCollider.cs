/*
 * When a collider tagged Weapon with an ICombatable in its parents enters, that combatant's
 * HitOpponent receives controller and the main camera shakes.
 */
using UnityEngine;
using System;

[Serializable]
public class BossFootCollider : MonoBehaviour
{
	public GameObject controller;

	public virtual void OnTriggerEnter2D ( Collider2D other )
	{
		if ( other.tag == "Weapon" && other.GetComponentInParent ( typeof ( ICombatable ) ) as ICombatable != null )
		{
			( other.GetComponentInParent ( typeof ( ICombatable ) ) as ICombatable ).HitOpponent ( controller.gameObject );
			( Camera.main.GetComponent ( typeof ( CameraShake ) ) as CameraShake ).DoShake ();
		}
	}
}
