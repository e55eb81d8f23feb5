/*
 * Empty MonoBehaviour serving as the base type for slash hitbox components.
 */
using UnityEngine;

public class SlashHitboxComponent : MonoBehaviour {
}
