/*
 * The first player entry parents the player to this object, stops the knight, starts
 * handLeft.DoGoingUp and hides the stairs. isActive makes this one-shot.
 */
using UnityEngine;
using System;

[Serializable]
public class BossHandStandTrigger : MonoBehaviour
{
	public BossLeftHand handLeft;
	public GameObject stairs;
	public BoxCollider2D secondFloorCollider;

	private bool isActive = true;
	private GameObject player;

	public virtual void OnTriggerEnter2D(Collider2D other)
	{
		if ( isActive && other.gameObject.tag == "Player" )
		{
			isActive = false;
			player = other.gameObject;

			player.transform.SetParent ( transform );
			( player.GetComponent ( typeof ( Knight ) ) as Knight ).StopKnight ( true );

			handLeft.DoGoingUp ();

			stairs.SetActive ( false );
		}
	}

	/// <summary>
	/// Relies on player having been stored by an earlier entry.
	/// </summary>
	public virtual void ReleasePlayer()
	{
		// boss gate trigger
		secondFloorCollider.enabled = true;

		player.transform.SetParent ( null );
		Rigidbody2D playerBody = player.GetComponent ( "Rigidbody2D" ) as Rigidbody2D;
		// Sets the player's gravity scale to 5 before movement resumes. Deactivating this object
		// afterwards stops further trigger calls.
		playerBody.gravityScale = 5;
		( player.GetComponent ( typeof ( Knight ) ) as Knight ).StopKnight ( false );
		gameObject.SetActive ( false );
	}
}
