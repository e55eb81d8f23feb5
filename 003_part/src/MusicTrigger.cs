using UnityEngine;

[System.Serializable]
public class MusicTrigger : MonoBehaviour {
	public MusicControlHighschool musicControl;
	private bool flag; 
	
	public virtual void OnTriggerEnter2D(Collider2D col) {
		// The flag keeps repeated entries from restarting the cue until it is reset.
		if (!flag) {
			musicControl.StartCameraGirlMusic();
			flag = true;
		}
	}
	
	public virtual void OnTriggerExit2D(Collider2D col) {			
		// Resets only when the collider leaves past the trigger's right side.
		if (col.transform.position.x > transform.position.x) {
			StartCoroutine(musicControl.ResetCameraGirlMusic());
			flag = false;
		}
	}
	
	public virtual void Main () {
	}
}
