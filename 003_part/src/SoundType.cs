/*
 * Internal serializable sound categories: attack kinds, death, disappear, damage kinds.
 */
using UnityEngine;

[System.Serializable]
internal enum SoundType {
	ATTACK_VOCALS,
	ATTACK_SWORD,
	ATTACK_SPECIAL,
	DEATH,
	DISAPPEAR,
	DAMAGE_DEFAULT,
	DAMAGE_HEAVY	
}
