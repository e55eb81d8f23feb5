/*
 * Draws counters as digit sprites. Each Update method takes a zero-padded string, turns it into
 * sprites through SpritesManager and assigns them to its Image slots in order. Other methods show
 * or hide the hurry-up, game-over and score messages. The hurry-up message hides itself after
 * messageDuration.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIController : MonoBehaviour {

	public Image[] imageKills;
	public Image[] imageScore;
	public Image[] imageTime;
	public Image[] imageFinalScore;
	public Image messageHurryUp;
	public Image messageGameOver;
	public Image messageScore;
	public float messageDuration;

	private SpritesManager spritesManager;

	void Awake () {
		spritesManager = GetComponent<SpritesManager>();
	}

	public void UpdateKills ( string kills ) {
		Sprite[] sprites = spritesManager.GetSpritesForNumber(kills);

		// Slots are filled by index, so the string needs at least as many digits as there are
		// images. The caller pads kills to "00", so two slots fit. A shorter string would index
		// past the sprite array.
		for ( int i = 0; i < imageKills.Length; i++ ) {
			imageKills[i].sprite = sprites[i];
		}
	}

	public void UpdateScore ( string score ) {
		Sprite[] sprites = spritesManager.GetSpritesForNumber(score);
		for ( int i = 0; i < imageScore.Length; i++ ) {
			imageScore[i].sprite = sprites[i];
		}
	}

	public void UpdateTime ( string time ) {
		Sprite[] sprites = spritesManager.GetSpritesForNumber(time);

		for ( int i = 0; i < imageTime.Length; i++ ) {
			imageTime[i].sprite = sprites[i];
		}
	}
		
	/// <summary>
	/// Shows the hurry-up message and starts a coroutine that hides it again after messageDuration.
	/// </summary>
	public void ShowMessage () {
		messageHurryUp.gameObject.SetActive(true);
		StartCoroutine(HideMessage());
	}

	private IEnumerator HideMessage () {
		yield return new WaitForSeconds(messageDuration);
		messageHurryUp.gameObject.SetActive(false);
	}

	public void GameOver () {
		messageGameOver.gameObject.SetActive(true);
	}

	/// <summary>
	/// Clears game over and score but leaves the hurry-up message as it is.
	/// </summary>
	public void HideAll () {
		messageGameOver.gameObject.SetActive(false);
		messageScore.gameObject.SetActive(false);
	}

	/// <summary>
	/// Hides any hurry-up message first. The caller passes six digits ("000000" format) to fill the
	/// final score slots before the panel appears.
	/// </summary>
	public void ShowScore (string score) {
		messageHurryUp.gameObject.SetActive(false);
		Sprite[] sprites = spritesManager.GetSpritesForNumber(score);
		for ( int i = 0; i < imageFinalScore.Length; i++ ) {
			imageFinalScore[i].sprite = sprites[i];
		}
		messageScore.gameObject.SetActive(true);
	}

	public void HideScore () {
		messageScore.gameObject.SetActive(false);
	}
}
