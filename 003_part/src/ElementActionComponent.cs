/*
 * Tells the player's Knight, via OnActionElement, whenever its "PlayerCollision" collider enters
 * (true) or leaves (false) this trigger, and sends false again if this object is disabled.
 */
using UnityEngine;

public class ElementActionComponent : MonoBehaviour {

	private Knight player;
	
	public void OnTriggerEnter2D (Collider2D other) {		
		if (other.collider2D.gameObject.tag == "PlayerCollision" && (Knight)other.GetComponentInParent(typeof(Knight)) != null)
		{
			player = (Knight)other.GetComponentInParent(typeof(Knight));
			player.OnActionElement(true);
		}
	}	
	
	public void OnTriggerExit2D (Collider2D other) {
		if (other.collider2D.gameObject.tag == "PlayerCollision" && (Knight)other.GetComponentInParent(typeof(Knight)) != null)
			((Knight)(other.GetComponentInParent(typeof(Knight)))).OnActionElement(false);
	}
	
	public void OnDisable()
	{
		// player is set only on enter and never cleared, so disabling after an exit still sends
		// false to that Knight.
		if(player) player.OnActionElement(false);
	}
	
}
