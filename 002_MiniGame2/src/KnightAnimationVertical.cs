using UnityEngine;

/// <summary>
/// Uses the same parameters as KnightAnimation plus isGrounded; Die here plays no sound.
/// </summary>
public class KnightAnimationVertical : MonoBehaviour {

	private const string ANIM_FLOAT_SPEED_HORZ = "speedHorz";
	private const string ANIM_FLOAT_SPEED_VERT = "speedVert";

	private const string ANIM_TRIGGER_ATTACK = "attack";
	private const string ANIM_BOOL_ISATTACKING = "isAttacking";

	private const string ANIM_TRIGGER_DIE = "die";
	private const string ANIM_BOOL_ISDEAD = "isDead";

	private const string ANIM_BOOL_ISGROUNDED = "isGrounded";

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

	public void isGround(bool value){
		animator.SetBool(ANIM_BOOL_ISGROUNDED, value);
	}
	

	public void Attack(){
		animator.SetBool(ANIM_BOOL_ISATTACKING, true);
		animator.SetTrigger(ANIM_TRIGGER_ATTACK);
	}

	/// <summary>
	/// isAttacking is cleared before notifying the knight, so an attack restarted from
	/// knight.AttackDone keeps its flag.
	/// </summary>
	public void AttackDone(){
        Debug.Log("dfasdf");
		animator.SetBool(ANIM_BOOL_ISATTACKING, false);
		knight.AttackDone();
	}

	public void Die(){
		animator.SetBool(ANIM_BOOL_ISDEAD, true);
		animator.SetTrigger(ANIM_TRIGGER_DIE);
	}

	public void DieDone(){
		animator.SetBool(ANIM_BOOL_ISDEAD, false);
		knight.DieDone();
	}

	/// <summary>
	/// isDead and isGrounded are left unchanged.
	/// </summary>
	public void ResetTriggers(){
		animator.ResetTrigger(ANIM_TRIGGER_ATTACK);
		animator.ResetTrigger(ANIM_TRIGGER_DIE);
		animator.SetBool(ANIM_BOOL_ISATTACKING, false);
	}
}
