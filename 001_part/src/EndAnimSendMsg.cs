/*
 * Sends the message named Msg2Send to Obj2SendMsg whenever SendMsg is called.
 */
using UnityEngine;

public class EndAnimSendMsg : MonoBehaviour
{
	public GameObject Obj2SendMsg;
	public string Msg2Send;

	
	public void SendMsg ()
	{
		Obj2SendMsg.SendMessage(Msg2Send);
	}
}
