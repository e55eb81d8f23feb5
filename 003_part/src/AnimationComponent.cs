/*
 * Turns named animation requests into Animator controller changes and keeps the sprite facing the
 * right way. Each request method stores the matching AnimationObject as currentAnimation and then
 * calls UpdateDirection with the stored direction, so a new animation keeps the last facing.
 * UpdateDirection is also how callers change facing. It either switches between a left and a right
 * controller, or reuses a single controller and mirrors the sprite through the sign of
 * localScale.x. Awake must run first, because it captures the Animator and the unflipped scale. At
 * least one request must run before UpdateDirection, because UpdateDirection reads
 * currentAnimation.
 */
#pragma warning disable 168, 219, 414
public class AnimationComponent : UnityEngine.MonoBehaviour {
	public virtual void Awake() {
		// The Animator is looked up once here. If none is found, the error is logged and execution
		// continues, and the other methods use the field as it is.
		animator = (UnityEngine.Animator)GetComponent(typeof(UnityEngine.Animator));
		if (null == animator) {
			UnityEngine.Debug.LogError(COMPONENT_NAME + "Animator not found!");
		}
		// This unflipped width is the reference for every flip. Flips write +initialScaleX or
		// -initialScaleX instead of negating the current scale, so repeated calls never toggle the
		// sprite back and forth. For example, with initialScaleX 2, facing Right in RIGHT mode
		// gives -2 on every call.
		initialScaleX = transform.localScale.x;
	}
	
	public virtual void Idle() {
		currentAnimation = idle;
		UpdateDirection(currentDirection);
	}
	
	public virtual void Walk() {
		currentAnimation = walk;
		UpdateDirection(currentDirection);
	}
	
	public virtual void IdleFocusEnter() {
		currentAnimation = idleFocusEnter;
		UpdateDirection(currentDirection);
	}
	
	public virtual void IdleFocus() {
		currentAnimation = idleFocus;
		UpdateDirection(currentDirection);
	}
	
	public virtual void IdleFocusExit() {
		currentAnimation = idleFocusExit;
		UpdateDirection(currentDirection);
	}
	
	public virtual void WalkFocus() {
		currentAnimation = walkFocus;
		UpdateDirection(currentDirection);
	}
	
	public virtual void Run() {
		currentAnimation = run;
		UpdateDirection(currentDirection);
	}
	
	/// <summary>
	/// 0 is the plain attack, 1 the combo middle and 2 the combo last. Any other number keeps the
	/// previous animation, but the direction is still reapplied.
	/// </summary>
	public virtual void Attack(int attackNumber) {
		switch (attackNumber) {
			case 0:
				currentAnimation = attack;
				break;
			case 1:
				currentAnimation = attackComboMid;
				break;
			case 2:
				currentAnimation = attackComboLast;
				break;
			default:
				break;
		}
		UpdateDirection(currentDirection);
	}
	
	/// <summary>
	/// Passing false plays blockReverse rather than returning to idle.
	/// </summary>
	public virtual void Block(bool block) {
		if (!block) {
			currentAnimation = blockReverse;
		}
		else {
			currentAnimation = this.@block;
		}
		UpdateDirection(currentDirection);
	}
	
	public virtual void BlockFocus(bool block) {
		if (!block) {
			currentAnimation = blockFocusExit;
		}
		else {
			currentAnimation = blockFocusEnter;
		}
		UpdateDirection(currentDirection);
	}
	
	public virtual void BlockFocusIdle() {
		currentAnimation = blockFocusIdle;
		UpdateDirection(currentDirection);
	}
	
	public virtual void BlockFocusWalk() {
		currentAnimation = blockFocusWalk;
		UpdateDirection(currentDirection);
	}
	
	public virtual void Roll() {
		currentAnimation = roll;
		UpdateDirection(currentDirection);
	}
	
	public virtual void TurnAround() {
		currentAnimation = turnAround;
		UpdateDirection(currentDirection);
	}
	
	public virtual void TurnAroundSlide() {
		currentAnimation = turnAroundSlide;
		UpdateDirection(currentDirection);
	}
	
	public virtual void Hit() {
		currentAnimation = hit;
		UpdateDirection(currentDirection);
	}
	
	public virtual void Death() {
		currentAnimation = death;
		UpdateDirection(currentDirection);
	}
	
	public virtual void StairsUp() {
		currentAnimation = stairsUp;
		UpdateDirection(currentDirection);
	}
	
	public virtual void StairsUpRun() {
		currentAnimation = stairsUpRun;
		UpdateDirection(currentDirection);
	}
	
	public virtual void StairsDown() {
		currentAnimation = stairsDown;
		UpdateDirection(currentDirection);
	}
	
	public virtual void StairsDownRun() {
		currentAnimation = stairsDownRun;
		UpdateDirection(currentDirection);
	}
	
	/// <summary>
	/// The direction is stored first so that later animation requests reuse it.
	/// </summary>
	public virtual void UpdateDirection(KnightDirection direction) {
		currentDirection = direction;
		AnimationObject.SpriteInvertMode mode = currentAnimation.GetSpriteInvertMode();
		// Both controllers are set, so the unflipped scale is restored in case a mirrored animation
		// flipped it. Also reached when both are missing, because the mode then defaults to NO and
		// a null controller is assigned.
		if (mode == AnimationObject.SpriteInvertMode.NO) {
			UnityEngine.Vector3 scale = transform.localScale;
			scale.x = initialScaleX;
			transform.localScale = scale;
			if (direction == KnightDirection.Left) {
				animator.runtimeAnimatorController = currentAnimation.animationLeft;
			}
			else {
				animator.runtimeAnimatorController = currentAnimation.animationRight;
			}
		}
		else {
			// Only the left controller exists. Facing Right negates initialScaleX and facing Left
			// keeps it.
			if (mode == AnimationObject.SpriteInvertMode.RIGHT) {
				animator.runtimeAnimatorController = currentAnimation.animationLeft;
				if (direction == KnightDirection.Right) {
					UnityEngine.Vector3 scale = transform.localScale;
					scale.x = -initialScaleX;
					transform.localScale = scale;
				}
				else {
					UnityEngine.Vector3 scale = transform.localScale;
					scale.x = initialScaleX;
					transform.localScale = scale;
				}
			}
			else {
				// Only the right controller exists here. Facing Left sets -initialScaleX and
				// facing Right keeps initialScaleX.
				if (mode == AnimationObject.SpriteInvertMode.LEFT) {
					animator.runtimeAnimatorController = currentAnimation.animationRight;
					if (direction == KnightDirection.Left) {
						UnityEngine.Vector3 scale = transform.localScale;
						scale.x = -initialScaleX;
						transform.localScale = scale;
					}
					else {
						UnityEngine.Vector3 scale = transform.localScale;
						scale.x = initialScaleX;
						transform.localScale = scale;
					}
				}
			}
		}
	}
	
	public virtual UnityEngine.Animator GetAnimator() {
		return animator;
	}
	
	public virtual float GetAnimatorSpeed() {
		return animator.speed;
	}
	
	public virtual void SetAnimatorSpeed(float speed) {
		animator.speed = speed;
	}
	
	public virtual void Main() {
	}
	
	public AnimationObject idle;
	
	public AnimationObject walk;
	
	public AnimationObject run;
	
	public AnimationObject stairsUp;
	
	public AnimationObject stairsUpRun;
	
	public AnimationObject stairsDown;
	
	public AnimationObject stairsDownRun;
	
	public AnimationObject attack;
	
	public AnimationObject attackComboMid;
	
	public AnimationObject attackComboLast;
	
	public AnimationObject block;
	
	public AnimationObject blockReverse;
	
	public AnimationObject idleFocusEnter;
	
	public AnimationObject idleFocus;
	
	public AnimationObject idleFocusExit;
	
	public AnimationObject walkFocus;
	
	public AnimationObject blockFocusEnter;
	
	public AnimationObject blockFocusIdle;
	
	public AnimationObject blockFocusExit;
	
	public AnimationObject blockFocusWalk;
	
	public AnimationObject roll;
	
	public AnimationObject turnAround;
	
	public AnimationObject turnAroundSlide;
	
	public AnimationObject hit;
	
	public AnimationObject death;
	
	UnityEngine.Animator animator;
	
	float initialScaleX;
	
	KnightDirection currentDirection;
	
	/// <summary>
	/// This stays null until the first request method runs.
	/// </summary>
	AnimationObject currentAnimation;
	
	public bool debug;
	
	private readonly string COMPONENT_NAME = "Knight Animation: ";
}
