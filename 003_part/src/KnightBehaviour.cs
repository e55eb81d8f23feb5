/*
 * Serializable states: idle, walking, stairs, running, plus focus, block, crouch, roll.
 */
using UnityEngine;

[System.Serializable]
public enum KnightBehaviour {
	Idle,
	Walk,
	StairsDown,
	StairsDownRun,
	StairsUp,
	StairsUpRun,
	Run,
	IdleFocus,
	WalkFocus,
	BlockFocus,
	BlockFocusWalking,
	CrouchFocus,
	RollFocus
}
