/*
 * Shows MsgJoy or MsgKey depending on which input source last moved. Joystick axes win when both
 * move, and with no movement the last choice stays, which is keyboard at start.
 */
using UnityEngine;

public class ChangePressKeyyJoyKey : MonoBehaviour {

	public GameObject MsgJoy;
	public GameObject MsgKey;

	bool fromJoystick;

	void Update()
	{
		if(Input.GetAxis("JoyH") !=0 || Input.GetAxis("JoyV") !=0)
		{
			fromJoystick = true;
		}else
		if(Input.GetAxis("Horizontal") !=0 || Input.GetAxis("Vertical") !=0)
		{
			fromJoystick = false;
		}


		if(fromJoystick)
		{
			MsgJoy.SetActive(true);
			MsgKey.SetActive(false);
		}
		else
		{
			MsgJoy.SetActive(false);
			MsgKey.SetActive(true);
		}
	}
}
