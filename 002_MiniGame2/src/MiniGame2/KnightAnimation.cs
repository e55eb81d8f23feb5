using UnityEngine;

namespace MiniGame2 {

/// <summary>
/// Drives the knight's Animator; these parameter names must match the Animator controller exactly.
/// </summary>
public class KnightAnimation : MonoBehaviour {

	private const string ANIM_FLOAT_SPEED_HORZ = "speedHorz";
	private const string ANIM_FLOAT_SPEED_VERT = "speedVert";

	private const string ANIM_TRIGGER_ATTACK = "attack";
	private const string ANIM_BOOL_ISATTACKING = "isAttacking";

	private const string ANIM_TRIGGER_DIE = "die";
	private const string ANIM_BOOL_ISDEAD = "isDead";

	public KnightVertical knight;

	private Animator animator; //This holds the reference to animator that controls knight

	void Awake () {
		//This gets the reference to animator on this gameobject
		animator = GetComponent<Animator>();
	}

	public void SetVelocityHorz (float speed) {
		//This sets the float Speed in the animator to whatever value it gets
		animator.SetFloat(ANIM_FLOAT_SPEED_HORZ, speed);
	}

	public void SetVelocityVert(float speed){
		animator.SetFloat(ANIM_FLOAT_SPEED_VERT, speed);
	}
	

	public void Attack(){
		animator.SetBool(ANIM_BOOL_ISATTACKING, true);
		animator.SetTrigger(ANIM_TRIGGER_ATTACK);
	}

	/// <summary>
	/// isAttacking is cleared before notifying the knight, so an Attack() started from
	/// knight.AttackDone is not cancelled.
	/// </summary>
	public void AttackDone(){
		animator.SetBool(ANIM_BOOL_ISATTACKING, false);
		knight.AttackDone();
	}

	public void Die(){
		// The sound coroutine runs on this component, so it stops if this object is disabled or
		// destroyed.
		StartCoroutine(knight.gameController.SetSound(knight.gameController.diedSound));
		animator.SetBool(ANIM_BOOL_ISDEAD, true);
		animator.SetTrigger(ANIM_TRIGGER_DIE);
	}
	
	public void DieDone(){
		animator.SetBool(ANIM_BOOL_ISDEAD, false);
		knight.DieDone();
	}

	/// <summary>
	/// Pending triggers are dropped so a queued attack or death does not fire later; isDead is left
	/// unchanged.
	/// </summary>
	public void ResetTriggers(){
		animator.ResetTrigger(ANIM_TRIGGER_ATTACK);
		animator.ResetTrigger(ANIM_TRIGGER_DIE);
		animator.SetBool(ANIM_BOOL_ISATTACKING, false);
	}
}
}
