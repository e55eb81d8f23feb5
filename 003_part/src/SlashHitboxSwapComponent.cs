/*
 * Slash hitbox subtype holding a facing direction and a parent Transform.
 */
using UnityEngine;

public class SlashHitboxSwapComponent : SlashHitboxComponent {
	public KnightDirection direction;
	public Transform parent;

	void Update () {

	}
}
