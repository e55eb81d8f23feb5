using UnityEngine;

[System.Serializable]
public class MusicTrigger : MonoBehaviour {
	public MusicControlHighschool musicControl;
	private bool musicStarted; 
	
	public virtual void OnTriggerEnter2D(Collider2D col) {
		// musicStarted keeps repeated entries from restarting the cue until it is reset.
		if (!musicStarted) {
			musicControl.StartCameraGirlMusic();
			musicStarted = true;
		}
	}
	
	public virtual void OnTriggerExit2D(Collider2D col) {			
		// Resets only when the collider leaves past the trigger's right side.
		if (col.transform.position.x > transform.position.x) {
			StartCoroutine(musicControl.ResetCameraGirlMusic());
			musicStarted = false;
		}
	}
	
	public virtual void Main () {
	}
}
