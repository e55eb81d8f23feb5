/*
 * Adds enemy-only animation sets to CombatComponent using the same pattern. Each method gets a
 * slot from GetAnimatorIndex, which may also mirror the sprite. It then installs that controller
 * and records the array so UpdateDirection can re-face it.
 */
using System;
using UnityEngine;


[System.Serializable]
public class CombatComponentEnemy : CombatComponent {
	public RuntimeAnimatorController[] controllerAlert;
	public RuntimeAnimatorController[] controllerAppear;
	public RuntimeAnimatorController[] controllerCombatIdle;
	public RuntimeAnimatorController[] controllerDisappear;
	public RuntimeAnimatorController[] controllerRun;

	public virtual void Alert (KnightDirection direction) {
		int animIndex = GetAnimatorIndex(direction);

		animator.runtimeAnimatorController = controllerAlert[animIndex];
		currentAnimatorController = controllerAlert;
	}

	public virtual void Appear (KnightDirection direction) {
		int animIndex = GetAnimatorIndex(direction);

		animator.runtimeAnimatorController = controllerAppear[animIndex];
		currentAnimatorController = controllerAppear;
	}

	public virtual void CombatIdle (KnightDirection direction) {
		int animIndex = GetAnimatorIndex(direction);

		animator.runtimeAnimatorController = controllerCombatIdle[animIndex];
		currentAnimatorController = controllerCombatIdle;
	}

	public virtual void Disappear (KnightDirection direction) {
		int animIndex = GetAnimatorIndex(direction);

		animator.runtimeAnimatorController = controllerDisappear[animIndex];
		currentAnimatorController = controllerDisappear;
	}

	/// <summary>
	/// controllerRun is separate from the inherited controllerRunning, which UpdateState uses for
	/// the Run behaviour.
	/// </summary>
	public virtual void Run (KnightDirection direction) {
		int animIndex = GetAnimatorIndex(direction);

		animator.runtimeAnimatorController = controllerRun [animIndex];
		currentAnimatorController = controllerRun;
	}
}
