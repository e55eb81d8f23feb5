using UnityEngine;

/// <summary>
/// Tells KnightInput whether the player is on a joystick. Moving the JoyH/JoyV axes sets
/// fromJoystick, moving Horizontal/Vertical clears it, and no input leaves it as it was.
/// </summary>
public class KnightControls : MonoBehaviour {
	public bool fromJoystick;

	void Update () {
		if (Input.GetAxis("JoyH") != 0 || Input.GetAxis("JoyV") != 0)
			fromJoystick = true;
		if (Input.GetAxis("Horizontal") != 0 || Input.GetAxis("Vertical") != 0)
			fromJoystick = false;
	}
}
