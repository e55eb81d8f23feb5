/*
 * Holds the player's health and reacts to incoming damage. WasHit is the main entry for enemy
 * hits: while blocking, each hit spends block energy from KnightEnergy and is absorbed with only a
 * knockback unless energy runs out or the hit is heavy. A hit that lands lowers health and plays
 * the hit animation with a knockback, and health at or below zero starts Respawn, which plays the
 * death animation and then reloads the current scene or the one passed to RespawnAndLoadScene.
 * InsideAreaDamage stores area knockback values in fields that the WasHit call it makes uses, and
 * Damage is a direct path with no blocking or knockback.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class KnightHit : KnightBase, ICombatable {
	private Knight knight;
	private KnightAttack attack;
	private KnightEnergy energy;
	private KnightAnimation anim;
	private AudioEffectsComponent audioController;
	private KnightMovements movement;
	public float hitEffectAmount;
	public float hitEffectDuration;
	public float playerHealth;
	public float currentHealth;
	
	private Vector3 initialPosition;
	private bool isAreaDamage = false;
	private bool areaDamageIsLeft;
	private float areaDamageAmount;
	private float areaDamageDuration;

	private float damageHit;
	private bool loadScene = false;
	private string sceneToLoad;

	public EnemyHealth healthSprite;

	public bool DontUseAchivement = false;
	
	public virtual void Awake() {
		knight = GetComponentInChildren(typeof(Knight)) as Knight;
		if(knight == null)
			DebugError("Knight not found!");
		attack = GetComponent(typeof(KnightAttack)) as KnightAttack;
		if(attack == null)
			DebugError("Attack not found!");
		energy = GetComponentInChildren(typeof(KnightEnergy)) as KnightEnergy;
		if(energy == null)
			DebugError("Energy not found!");
		anim = GetComponent(typeof(KnightAnimation)) as KnightAnimation;
		if(anim == null)
			DebugError("Animation not found!");
		audioController = GetComponentInChildren(typeof(AudioEffectsComponent)) as AudioEffectsComponent;
		if(audioController == null)
			DebugError("Audio not found!");
        movement = GetComponent(typeof(KnightMovements)) as KnightMovements;
        if(movement == null)
            DebugError("Movement not found!");
	}
	
	public virtual void Start () {
		currentHealth = playerHealth;
		initialPosition = transform.position;

		if(healthSprite != null) {
			healthSprite.Show(false);
			healthSprite.SetMaxHealth(currentHealth);
		}
	}

	public virtual void Update () {
		if(healthSprite != null)
			healthSprite.Show(knight.isFocused);
	}
	
	public virtual void InsideAreaDamage (GameObject opponent, int damage, float distance, bool toLeft) {
		isAreaDamage = true;
		areaDamageAmount = hitEffectAmount;
		// A distance of -1 means no override, so the default hitEffectAmount is used as the
		// knockback amount.
		if(distance != -1)
			areaDamageAmount = distance;
		areaDamageDuration = hitEffectDuration;
		areaDamageIsLeft = toLeft;
		WasHit(opponent, damage, true);
	}

	public virtual void WasHit (GameObject opponent, int damage, bool isHeavy) {
		bool canBeTouched = false;

		if(!DontUseAchivement)
		{
			// The counter rises on every call, before blocking is checked, so blocked hits are
			// counted too.
			PlayerPrefs.SetInt("NOPROBLEMO", PlayerPrefs.GetInt("NOPROBLEMO") + 1);
			PlayerPrefs.Save(); // Achievement
		}

		if(knight.isBlockingDamage) {
			energy.BlockedDamage();
			// BlockedDamage does not clamp, so energy may be negative here; zero or below means
			// the guard is broken and the hit lands.
			if(energy.GetEnergyLevel() <= 0)
				canBeTouched = true;
		}

		if(isHeavy)
			canBeTouched = true;
		
		// A broken guard or a heavy hit always lands, even while dying; otherwise a hit lands only
		// if the knight is neither blocking nor dying. A blocking knight with energy left
		// therefore takes only the knockback in the else branch.
		if(canBeTouched || (!knight.isBlockingDamage && !knight.isDying)) {
			DebugMessage("I was hit by " + opponent.name + " with damage of " + damage);
			// SendMessage calls Reset on every component of this GameObject that has one; this
			// class's own Reset does nothing.
			SendMessage("Reset");
			damageHit = damage;
			knight.SetIsBusy(true);
			knight.SetIsBeingHit(true);
			currentHealth -= damage;
			if(healthSprite != null)
				healthSprite.SetCurrentHealth(currentHealth);
			audioController.PlayDamageDefault();
			if(currentHealth > 0) {
				// Stopping coroutines cancels an earlier WaitForHitToEnd, so the busy and hit
				// flags clear only after the latest hit's duration.
				StopAllCoroutines();
				anim.Hit();
				StartCoroutine(WaitForHitToEnd());
				if(!isAreaDamage)
					movement.Displace(hitEffectAmount, hitEffectDuration, true);
				else {
					isAreaDamage = false;
					movement.AreaDisplace(areaDamageAmount, areaDamageDuration, areaDamageIsLeft);
				}
			} else {
				Respawn();
			}
		}
		else {
			DebugMessage("I was hit but I'm blocking");
            movement.Displace(hitEffectAmount, hitEffectDuration, true);
		}
	}

	public virtual IEnumerator WaitForHitToEnd () {
		yield return new WaitForSeconds(hitEffectDuration);
		knight.SetIsBusy(false);
		knight.SetIsBeingHit(false);
	}

	public virtual void HitOpponent (GameObject opponent) {
		attack.HitOpponent(opponent);
	}

	public virtual void RespawnAndLoadScene (string scene) {
		sceneToLoad = scene;
		loadScene = true;
		Respawn();
	}

	public virtual void Respawn () {
		DebugMessage("I'm dead!");
		knight.SetIsDying(true);
		knight.SetIsBusy(true);
		// Stopping coroutines here keeps a pending WaitForHitToEnd from clearing the busy flag
		// during the death animation.
		StopAllCoroutines();
		anim.Death();
		StartCoroutine(WaitForRespawnToEnd());
	}	
	
	public virtual IEnumerator WaitForRespawnToEnd () {
		// Waits for the end of the frame in which Death was started before reading the animation
		// length, then reloads the scene once that length has passed.
		yield return new WaitForEndOfFrame();
		yield return new WaitForSeconds(anim.GetAnimationLength());
		if(loadScene)
			Application.LoadLevel(sceneToLoad);
		else
			Application.LoadLevel(Application.loadedLevelName);
	}

	public virtual void Damage (float damage) {
		DebugMessage("Hit! Damage of " + damage);
		knight.SetIsBusy(true);
		// Unlike WasHit, this skips blocking, the achievement counter, the dying check and
		// knockback.
		currentHealth -= damage;
		if(healthSprite != null)
			healthSprite.SetCurrentHealth(currentHealth);
		if(currentHealth > 0) {
			StopAllCoroutines();
			audioController.PlayDamageDefault();
			anim.Hit();
			StartCoroutine(WaitForHitToEnd());
		}
		else
			Respawn();
	}

	public override void Reset () {
	}
}
