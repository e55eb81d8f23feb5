/*
 * Serializable two-value facing choice for a knight: left or right.
 */
using UnityEngine;

[System.Serializable]
public enum KnightDirection {
	Left,
	Right
}
