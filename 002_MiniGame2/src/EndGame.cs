/*
 * When a Player-tagged collider enters this trigger, the assigned controller ends the game.
 */
using UnityEngine;

public class EndGame : MonoBehaviour {

	public GameControllerVertical GC;
	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter2D(Collider2D other)
    {
		if (other.gameObject.tag == "Player")
		{

			GC.GameEnd ();
		}
    }
}
