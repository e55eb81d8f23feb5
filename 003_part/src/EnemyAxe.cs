/*
 * Plays the enemy axe's own idle, attack and combo animations, and pauses or resumes them on the
 * same calls as the body animation.
 */
using UnityEngine;

public class EnemyAxe : MonoBehaviour {
	
	// Mecanim ANIM_TRIGGERs
	private readonly string ANIM_TRIGGER_IDLE = "idle";
	private readonly string ANIM_TRIGGER_ATTACK = "attack";
	private readonly string ANIM_TRIGGER_COMBO = "combo";
	private Animator animator;

	// Use this for initialization
	public void Awake () {
		animator = (Animator)GetComponent(typeof(Animator));
	}
	
	public void Idle() {
		animator.SetTrigger(ANIM_TRIGGER_IDLE);
	}
	
	public void Attack() {
		animator.SetTrigger(ANIM_TRIGGER_ATTACK);
	}
	public void AttackCombo() {
		animator.SetTrigger(ANIM_TRIGGER_COMBO);
	}
	/// <summary>
	/// Speed 0 freezes the axe mid-swing until Resume sets speed back to 1.
	/// </summary>
	public void Pause() {
		animator.speed = 0;
	}
	public void Resume() {
		animator.speed = 1;
	}
}
