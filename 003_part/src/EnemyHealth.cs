/*
 * Tints this object's sprite from colorDeath to colorHealth according to the share of maximum
 * health left. SetMaxHealth also refills current health.
 */
using UnityEngine;

public class EnemyHealth : MonoBehaviour {
	
	public Color colorHealth;
	public Color colorDeath;
	
	private SpriteRenderer healthSprite;
	private float healthMax;
	private float healthCurrent;

	// Use this for initialization
	public void Awake () {
		healthSprite = (SpriteRenderer)GetComponent(typeof(SpriteRenderer));
	}
	
	public void SetMaxHealth(float health) {
		healthMax = health;
		healthCurrent = healthMax;
		UpdateSprite();
	}
		
	public void SetCurrentHealth(float health) {
		healthCurrent = health;
		UpdateSprite();
	}
	
	
	public void Show(bool show) {
		healthSprite.enabled = show;
	}	
	
	private void UpdateSprite() {
		
		// With healthCurrent 25 and healthMax 100, t is 0.25 and the colour lies a quarter of the
		// way from colorDeath to colorHealth, and Color.Lerp clamps t to 0–1.
		healthSprite.color = Color.Lerp(colorDeath, colorHealth, healthCurrent / healthMax);
	}

}
