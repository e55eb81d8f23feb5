/*
 * Drives an enemy's Mecanim animator and its EnemyAxe on behalf of EnemyController, and passes
 * progress callbacks such as AppearDone, AlertDone, AttackDone, StepBackDone and HitDone back to
 * that controller. Command methods only set animator parameters, while Attack and AttackCombo also
 * fire the matching axe trigger so body and weapon start together. AttackPause freezes both
 * animators and notifies the controller, and AttackResume restores both. The parameter names below
 * must match those defined in the Animator controller.
 */
using UnityEngine;

public partial class EnemyAnimation : EnemyBase {
	public EnemyController enemy;
	
	// Mecanim ANIM_TRIGGERs
	private readonly string ANIM_TRIGGER_IDLE = "idle";
	private readonly string ANIM_TRIGGER_COMBATIDLE = "combatidle";
	private readonly string ANIM_TRIGGER_ALERT = "alert";
	private readonly string ANIM_TRIGGER_HIT = "hit";
	private readonly string ANIM_TRIGGER_ATTACK = "attack";
	private readonly string ANIM_TRIGGER_COMBO = "combo";
	private readonly string ANIM_TRIGGER_STEPBACK = "stepback";
	private readonly string ANIM_TRIGGER_MOVE = "move";
	private readonly string ANIM_FLOAT_SPEED = "speed";
	private readonly string ANIM_BOOL_ATTACKMODE = "attackmode";
	private readonly string ANIM_BOOL_ISDEAD = "isdead";
	/// <summary>
	/// Found in Awake, so none of the methods here may run before Awake.
	/// </summary>
	private Animator	animator;
	public EnemyAxe enemyAxe;

	// Use this for initialization
	public void Awake () {
		animator = (Animator)GetComponent(typeof(Animator));
	}
	public void AppearDone() {
		enemy.EnterPatrol();
	}
	
	// Idle enemy animation
	public void Idle() {
		animator.SetTrigger(ANIM_TRIGGER_IDLE);
	}
	
	
	public void Move()
	{
		animator.SetTrigger(ANIM_TRIGGER_MOVE);
	}
	
	// Alert enemy animation
	public void Alert() {
		animator.SetTrigger(ANIM_TRIGGER_ALERT);
	}
	void AlertDone() {
		enemy.AlertDone();
	}
	
	// Idle combat enemy animation
	public void IdleCombat() {
		animator.SetTrigger(ANIM_TRIGGER_COMBATIDLE);
	}
		
	// AttackMode enemy animation
	public void AttackMode(bool attackMode) {
		animator.SetBool(ANIM_BOOL_ATTACKMODE, attackMode);
	}
	
	// Attack enemy animation
	public void Attack() {
		animator.SetTrigger(ANIM_TRIGGER_ATTACK);
		enemyAxe.Attack();
	}
	
	// AttackCombo enemy animation
	public void AttackCombo() {
		animator.SetTrigger(ANIM_TRIGGER_COMBO);
		enemyAxe.AttackCombo();

	}
	public void AttackPause() {
		// Speed 0 holds the body on its current frame until AttackResume or Hit sets it back to 1.
		animator.speed = 0;
		enemyAxe.Pause();
		enemy.AttackPaused();
	}
	public void AttackDisplace()
	{
		enemy.AttackDisplace();
	}
	public void AttackResume() {
		animator.speed = 1;
		enemyAxe.Resume();
	}
	public void AttackDone() {
		enemy.AttackDone();
	}
	public void StepBack() {
		animator.SetTrigger(ANIM_TRIGGER_STEPBACK);
	}
	public void StartStepBack() {
		enemy.StartStepBack();
	}
	public void StepBackDone() {
		enemy.StepBackDone();
	}
	
	// Dead
	public void IsDead(bool isDead) {
		animator.SetBool(ANIM_BOOL_ISDEAD, isDead);
	}
	
	// Hit enemy animation
	public void Hit() {
		// A hit unfreezes a paused body so the hit animation plays, but the axe stays at speed 0
		// until AttackResume.
		animator.speed = 1;
		animator.SetTrigger(ANIM_TRIGGER_HIT);

	}
	public void HitDone() {
		enemy.HitDone();
	}
	
	
	// Speed animation in movement
	public void SetSpeed(float speed) {
		animator.SetFloat(ANIM_FLOAT_SPEED, speed);
	}
	
	// Weapon
	public void WeaponIdle()
	{
		enemyAxe.Idle();
	}
	
	// ResetTrigger
	public void ResetTriggers() {
		// Clears pending triggers so a queued one is not consumed by a later transition; the speed
		// float and the attackmode and isdead bools are left as they are.
		animator.ResetTrigger(ANIM_TRIGGER_IDLE);
		animator.ResetTrigger(ANIM_TRIGGER_COMBATIDLE);
		animator.ResetTrigger(ANIM_TRIGGER_ALERT);
		animator.ResetTrigger(ANIM_TRIGGER_HIT);
		animator.ResetTrigger(ANIM_TRIGGER_ATTACK);
		animator.ResetTrigger(ANIM_TRIGGER_COMBO);
		animator.ResetTrigger(ANIM_TRIGGER_STEPBACK);
		animator.ResetTrigger(ANIM_TRIGGER_MOVE);
	}

}
