/*
 * Controls a rock that hurts combatants while makeDamage is on and can be broken by player weapons
 * while it is off. The AnimationDone animation event turns damage off. AreaDisplace turns it back
 * on, slides the whole root object sideways while spinning and drifting it, then destroys it.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class RockDestroyable : MonoBehaviour
{
	public float damage;
	public bool makeDamage = true;
	public int health;
	public int currentHealth;
	public float rotationSpeedMin;
	public float rotationSpeedMax;
	public GameObject rockShadow;

	public virtual void Awake()
	{
		currentHealth = health;
	}

	public virtual void OnTriggerEnter2D(Collider2D other)
	{
		if (makeDamage)
		{
			// The combatant is looked up through the collider's parents, so touching any child
			// collider of a combatant counts as a hit.
			if ((ICombatable)other.transform.GetComponentInParent(typeof(ICombatable)) != null)
			{
				((ICombatable)other.transform.GetComponentInParent(typeof(ICombatable))).WasHit(gameObject, (int)damage, false);
			}
		}
		else if (other.tag == "Weapon" && other.transform.parent.tag == "Player")
		{
			// Each player weapon contact removes one point; at zero or below, the rock's parent
			// object is destroyed.
			health--;
			if (health <= 0)
			{
				Destroy(transform.parent.gameObject);
			}
		}
	}

	public virtual void AnimationDone()
	{
		makeDamage = false;
	}

	public virtual void AreaDisplace(float amount, float duration, bool isLeft)
	{
		StartCoroutine(DoAreaDisplacement(amount, duration, isLeft));
	}

	public virtual IEnumerator DoAreaDisplacement(float amount, float duration, bool isLeft)
	{
		rockShadow.SetActive(false);
		makeDamage = true;
		// Speed in units per second, so amount is covered in about duration seconds; for example,
		// amount 10 over 2 seconds gives 5 per second.
		float delta = amount / duration;
		float currentPosition = transform.root.localPosition.x;
		float rotation = UnityEngine.Random.Range(rotationSpeedMin, rotationSpeedMax);
		// This is the int overload of Range, so the vertical drift is a whole number from -5 to 4
		// units per second.
		float deltaY = UnityEngine.Random.Range(-5, 5);
		if (isLeft)
		{
			// The loop ends once the root has moved amount units from where it started, not after
			// duration; frame-rate-scaled steps may overshoot slightly.
			while (transform.root.localPosition.x > currentPosition - amount)
			{
				Vector3 localPosition = transform.root.localPosition;
				localPosition.x = localPosition.x - delta * Time.deltaTime;
				transform.root.localPosition = localPosition;
				localPosition = transform.root.localPosition;
				localPosition.y = localPosition.y + deltaY * Time.deltaTime;
				transform.root.localPosition = localPosition;
				transform.Rotate(Vector3.forward * rotation);
				yield return 0;
			}
		}
		else
		{
			while (transform.root.localPosition.x < currentPosition + amount)
			{
				Vector3 localPosition = transform.root.localPosition;
				localPosition.x = localPosition.x + delta * Time.deltaTime;
				transform.root.localPosition = localPosition;
				localPosition = transform.root.localPosition;
				localPosition.y = localPosition.y + deltaY * Time.deltaTime;
				transform.root.localPosition = localPosition;
				transform.Rotate(Vector3.forward * -rotation);
				yield return 0;
			}
		}
		Destroy(transform.root.gameObject);
	}
}
