/*
 * Animates a sprite character by swapping whole RuntimeAnimatorController assets instead of
 * setting Animator parameters. Each state method picks the array for the requested state and
 * indexes it by facing. It installs that controller and remembers the array as the current set.
 * GetAnimatorIndex handles facing in one of two ways: it picks slot 1 for Right and slot 0
 * otherwise, or, when isToInvertScale is set, it always uses slot 0 and mirrors the x scale
 * recorded in Awake. UpdateDirection reuses the remembered array. The other members pass through
 * to the Animator, reading layer 0 state info.
 */
using System;
using UnityEngine;


[System.Serializable]
public class CombatComponent : MonoBehaviour {
	/// <summary>
	/// The facing the unflipped art shows; InvertSprites keeps the initial x scale when the
	/// requested direction matches this and negates it otherwise.
	/// </summary>
	public KnightDirection spritesToInvertDirection;
	public Animator animator;
	/// <summary>
	/// When true, facing comes from mirroring the transform and every array is read at slot 0; when
	/// false, each array also needs a slot 1 for Right.
	/// </summary>
	public bool isToInvertScale;
	public GameObject objectToInvert;

	/// <summary>
	/// Recorded once in Awake so each flip starts from the original sign instead of toggling
	/// whatever the scale currently is.
	/// </summary>
	float initialScaleX;

	/// <summary>
	/// The array last chosen by a state method; UpdateDirection reindexes it, and it stays null
	/// until one of them runs.
	/// </summary>
	protected RuntimeAnimatorController[] currentAnimatorController;

	public RuntimeAnimatorController[] controllerIdle;
	public RuntimeAnimatorController[] controllerWalk;
	public RuntimeAnimatorController[] controllerStairsDown;
	public RuntimeAnimatorController[] controllerStairsUp;
	public RuntimeAnimatorController[] controllerRunning;
	public RuntimeAnimatorController[] controllerEnterIdleFocus;
	public RuntimeAnimatorController[] controllerIdleFocus;
	public RuntimeAnimatorController[] controllerExitIdleFocus;
	public RuntimeAnimatorController[] controllerWalkFocus;
	public RuntimeAnimatorController[] controllerBlockFocus;
	public RuntimeAnimatorController[] controllerBlockFocusWalking;
	public RuntimeAnimatorController[] controllerCrouchFocus;
	public RuntimeAnimatorController[] controllerRollFocus;
	public RuntimeAnimatorController[] controllerAttack;
	public RuntimeAnimatorController[] controllerComboMid;
	public RuntimeAnimatorController[] controllerComboLast;
	public RuntimeAnimatorController[] controllerBlock;
	public RuntimeAnimatorController[] controllerDamage;
	public RuntimeAnimatorController[] controllerStepBack;
	public RuntimeAnimatorController[] controllerDeath;

	/// <summary>
	/// The scale is read before any flip can happen; the animator field is then replaced by the
	/// Animator on this GameObject, overriding any Inspector assignment.
	/// </summary>
	public virtual void Awake() {
		if(objectToInvert != null)
			initialScaleX = objectToInvert.transform.localScale.x;
		else
			initialScaleX = transform.localScale.x;

		animator = (Animator) GetComponent(typeof(Animator));
	}

	/// <summary>
	/// Behaviours without a case here install a null controller and leave currentAnimatorController
	/// unchanged. Example: Walk facing Right without inversion installs controllerWalk[1].
	/// </summary>
	public virtual void UpdateState(KnightDirection direction, KnightBehaviour behaviour) {
		int animIndex = GetAnimatorIndex(direction);
		RuntimeAnimatorController animController = null;

		switch(behaviour) {
			case KnightBehaviour.Idle:
				animController = controllerIdle[animIndex];
				currentAnimatorController = controllerIdle;
				break;
			case KnightBehaviour.Walk:
				animController = controllerWalk[animIndex];
				currentAnimatorController = controllerWalk;
				break;
			case KnightBehaviour.StairsDown:
				animController = controllerStairsDown[animIndex];
				currentAnimatorController = controllerStairsDown;
				break;
			case KnightBehaviour.StairsUp:
				animController = controllerStairsUp[animIndex];
				currentAnimatorController = controllerStairsUp;
				break;
			case KnightBehaviour.Run:
				animController = controllerRunning[animIndex];
				currentAnimatorController = controllerRunning;
				break;
			case KnightBehaviour.IdleFocus:
				animController = controllerIdleFocus[animIndex];
				currentAnimatorController = controllerIdleFocus;
				break;
			case KnightBehaviour.WalkFocus:
				animController = controllerWalkFocus[animIndex];
				currentAnimatorController = controllerWalkFocus;
				break;
			case KnightBehaviour.BlockFocus:
				animController = controllerBlockFocus[animIndex];
				currentAnimatorController = controllerBlockFocus;
				break;
			case KnightBehaviour.BlockFocusWalking:
				animController = controllerBlockFocusWalking[animIndex];
				currentAnimatorController = controllerBlockFocusWalking;
				break;
			case KnightBehaviour.CrouchFocus:
				animController = controllerCrouchFocus[animIndex];
				currentAnimatorController = controllerCrouchFocus;
				break;
			case KnightBehaviour.RollFocus:
				animController = controllerRollFocus[animIndex];
				currentAnimatorController = controllerRollFocus;
				break;
		}

		animator.runtimeAnimatorController = animController;
	}

	/// <summary>
	/// Numbers outside 0 to 2 install a null controller and keep the previous current set.
	/// </summary>
	public virtual void Attack(KnightDirection direction, int attackNumber) {
		int animIndex = GetAnimatorIndex(direction);
		RuntimeAnimatorController animController = null;

		switch(attackNumber) {
			case 0:
				animController = controllerAttack[animIndex];
				currentAnimatorController = controllerAttack;
				break;
			case 1:
				animController = controllerComboMid[animIndex];
				currentAnimatorController = controllerComboMid;
				break;
			case 2:
				animController = controllerComboLast[animIndex];
				currentAnimatorController = controllerComboLast;
				break;
		}

		animator.runtimeAnimatorController = animController;
	}

	public virtual void Hit(KnightDirection direction) {
		int animIndex = GetAnimatorIndex(direction);
		RuntimeAnimatorController animController = controllerDamage[animIndex];

		animator.runtimeAnimatorController = animController;
		currentAnimatorController = controllerDamage;
	}

	/// <summary>
	/// The focused block shares its array with the BlockFocus behaviour in UpdateState.
	/// </summary>
	public virtual void Block(KnightDirection direction, bool isFocused) {
		int animIndex = GetAnimatorIndex(direction);
		RuntimeAnimatorController animController;

		if(isFocused) {
			animController = controllerBlockFocus[animIndex];
			currentAnimatorController = controllerBlockFocus;
		} else {
			animController = controllerBlock[animIndex];
			currentAnimatorController = controllerBlock;
		}

		animator.runtimeAnimatorController = animController;
	}
	
	public virtual void StepBack(KnightDirection direction) {
		int animIndex = GetAnimatorIndex(direction);
		RuntimeAnimatorController animController = controllerStepBack[animIndex];

		animator.runtimeAnimatorController = animController;
		currentAnimatorController = controllerStepBack;
	}

	public virtual void Death(KnightDirection direction) {
		int animIndex = GetAnimatorIndex(direction);
		RuntimeAnimatorController animController = controllerDeath[animIndex];

		animator.runtimeAnimatorController = animController;
		currentAnimatorController = controllerDeath;
	}

	/// <summary>
	/// Not a pure query: with inversion on it also flips the sprite, so every state method applies
	/// facing through this call. Without inversion Right maps to 1 and every other direction to 0;
	/// with inversion the result is always 0.
	/// </summary>
	public virtual int GetAnimatorIndex(KnightDirection direction) {
		int animIndex = 0;

		if(!isToInvertScale) {
			if(direction == KnightDirection.Right)
				animIndex = 1;
		} else
			InvertSprites(direction);

		return animIndex;
	}

	/// <summary>
	/// Re-faces the current animation set; it throws if no state method has run yet, because
	/// currentAnimatorController is still null.
	/// </summary>
	public virtual void UpdateDirection(KnightDirection direction) {
		int animIndex = GetAnimatorIndex(direction);

		animator.runtimeAnimatorController = currentAnimatorController[animIndex];
	}

	public virtual float GetCurrentFrame() {
		// Layer 0 normalized time, whose integer part counts completed loops of a looping clip.
		return animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
	}

	public virtual float GetAnimationLength() {
		return animator.GetCurrentAnimatorStateInfo(0).length;
	}

	public virtual bool IsName(string name) {
		return animator.GetCurrentAnimatorStateInfo(0).IsName(name);
	}

	public virtual float GetAnimatorSpeed() {
		return animator.speed;
	}

	public virtual void SetAnimatorSpeed(float speed) {
		animator.speed = speed;
	}

	public virtual bool IsInTransition(int layer) {
		return animator.IsInTransition(layer);
	}

	public virtual bool IsAnimatorTag(string tag) {
		return animator.GetCurrentAnimatorStateInfo(0).IsTag(tag);
	}


	/// <summary>
	/// Example: initialScaleX 1.5, spritesToInvertDirection Left and direction Right give -1.5;
	/// direction Left restores 1.5. It writes to the same transform Awake read from.
	/// </summary>
	void InvertSprites(KnightDirection direction) {
		float scaleX = this.initialScaleX;

		if(this.spritesToInvertDirection != direction)
			scaleX = -scaleX;

		if(this.objectToInvert != null) {
			Vector3 scaleVec = objectToInvert.transform.localScale;
			scaleVec.x = scaleX;

			objectToInvert.transform.localScale = scaleVec;
		} else {
			Vector3 scaleVec = this.transform.localScale;
			scaleVec.x = scaleX;

			this.transform.localScale = scaleVec;
		}
	}

	/// <summary>
	/// Takes a raw slot index instead of a direction, so it skips GetAnimatorIndex and never flips
	/// the sprite.
	/// </summary>
	void EnterIdleFocus(int index) {
		RuntimeAnimatorController animController = this.controllerEnterIdleFocus[index];

		currentAnimatorController = this.controllerEnterIdleFocus;
		this.animator.runtimeAnimatorController = animController;
	}
}
