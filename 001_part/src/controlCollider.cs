/*
 * Deactivates or activates the GameObject g on request.
 */
using UnityEngine;

public class controlCollider : MonoBehaviour {
	public GameObject g;

	public void DesactivaHijo()
	{
		g.SetActive (false);
	}

	public void ActivaHijo()
	{
		g.SetActive (true);
	}
}
