/*
 * Drives an archer enemy's Mecanim animator for EnemyArcher: idle, run, speed, load, shoot, hit
 * and death parameters. LoadDone, ShootDone and HitDone pass animation progress back to the
 * EnemyArcher. Pause and Resume freeze and restore playback by setting the animator speed.
 */
using UnityEngine;

public partial class EnemyArcherAnimation : EnemyBase {
	public EnemyArcher enemy;
	
	// Mecanim ANIM_TRIGGERs
	private readonly string ANIM_TRIGGER_IDLE = "idle";
	private readonly string ANIM_TRIGGER_LOAD = "load";
	private readonly string ANIM_TRIGGER_SHOOT = "shoot";
	private readonly string ANIM_TRIGGER_HIT = "hit";
	private readonly string ANIM_FLOAT_SPEED = "speed";
	private readonly string ANIM_BOOL_RUN = "run";
	/// <summary>
	/// This name must match the Animator parameter exactly, including case.
	/// </summary>
	private readonly string ANIM_BOOL_ISDEAD = "isDead";
	private Animator animator;

	
	// Use this for initialization
	public void Awake () {
		animator = (Animator)GetComponent(typeof(Animator));
	}
	
	public void Idle() {
		animator.SetTrigger(ANIM_TRIGGER_IDLE);
	}

	public void SetSpeed(float speed) {
		animator.SetFloat(ANIM_FLOAT_SPEED, speed);
	}
	
	public void Run(bool run) {
		animator.SetBool(ANIM_BOOL_RUN, run);
	}
	
	public void Load() {
		animator.SetTrigger(ANIM_TRIGGER_LOAD);
	}
	public void LoadDone() {
		enemy.LoadDone();
	}
	
	public void Shoot() {
		animator.SetTrigger(ANIM_TRIGGER_SHOOT);
	}
	public void ShootDone() {
		enemy.ShootDone();
	}

	/// <summary>
	/// Speed 0 holds the current frame, and any trigger set meanwhile waits until playback resumes.
	/// </summary>
	public void Pause() {
		animator.speed = 0;
	}
	public void Resume() {
		animator.speed = 1;
	}

	// Dead
	public void IsDead(bool isDead) {
		animator.SetBool(ANIM_BOOL_ISDEAD, isDead);
	}
	
	// Hit enemy animation
	public void Hit() {
		// Restores normal speed first so the hit animation plays even while paused.
		animator.speed = 1;
		animator.SetTrigger(ANIM_TRIGGER_HIT);
	}
	public void HitDone() {
		enemy.HitDone();
	}
}
