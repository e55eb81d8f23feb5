/*
 * Moves a shadow enemy horizontally at speed every frame; it ends on its first contact. Touching a
 * weapon makes the weapon's combatant owner hit it. Touching a collider whose parent is tagged
 * Player makes it damage that player. Either path plays the hit animation, and the HitDone event
 * then destroys the object.
 */
using System;
using UnityEngine;

[Serializable]
public class Shadow : MonoBehaviour, ICombatable
{
	private readonly string ANIM_TRIGGER_HIT = "hit";
	private Animator animator;
	public float speed;
	public float damage;

	public virtual void Awake()
	{
		animator = (Animator)GetComponent(typeof(Animator));
	}

	public virtual void Move(bool left)
	{
		if (left)
		{
			// Negating speed sends it the other way, and negating x scale mirrors the sprite to
			// match.
			speed *= -1;
			Vector3 localScale = transform.localScale;
			localScale.x *= -1;
			transform.localScale = localScale;
		}
	}

	public virtual void Update()
	{
		Vector3 position = transform.position;
		transform.position = new Vector3(position.x + speed * Time.deltaTime, position.y, position.z);
	}

	public virtual void OnTriggerEnter2D(Collider2D other)
	{
		if (other.tag == "Weapon")
		{
			if ((ICombatable)other.GetComponentInParent(typeof(ICombatable)) != null)
			{
				((ICombatable)other.GetComponentInParent(typeof(ICombatable))).HitOpponent(gameObject);
			}
		}
		else if (other.transform.parent != null && other.transform.parent.tag == "Player")
		{
			HitOpponent(other.gameObject);
		}
	}

	public virtual void Hit()
	{
		animator.SetTrigger(ANIM_TRIGGER_HIT);
	}

	public virtual void HitDone()
	{
		Destroy(gameObject);
	}

	public virtual void WasHit(GameObject opponent, int damage, bool isHeavy)
	{
		Hit();
	}

	public virtual void HitOpponent(GameObject opponent)
	{
		if ((ICombatable)opponent.transform.GetComponentInParent(typeof(ICombatable)) != null)
		{
			((ICombatable)opponent.transform.GetComponentInParent(typeof(ICombatable))).WasHit(gameObject, (int)damage, false);
		}
		// The shadow plays its own hit animation after dealing damage, so a single contact both
		// hurts the player and removes the shadow.
		Hit();
	}
}
