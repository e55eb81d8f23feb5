/*
 * Runs a round from start screen to final score. Arcade music fades in at Start, and any key calls
 * StartGame, which resets time to 5 and clears score and kills. Kills count player deaths and
 * coins add score, each shown as digit sprites through UIController. GameEnd fades the music,
 * stops the knight and computes the final score. CoShowScore then plays the shutdown sequence, and
 * only after it sets readyToRestart does a key load the Loading scene. SetSound plays one-shot
 * clips on a temporary AudioSource.
 */
using UnityEngine;
using System.Collections;

public class GameControllerVertical : MonoBehaviour {

	public CameraControllerVertical cameraController;
	public GameObject startScreen;
	public GameObject gameLevel;
	public float gameOverDuration;

	private UIController uiController;

	public int kills;
	public int score;
	public float time;
	private bool hurryShown;
	private bool gameActive;
	private bool gameEnd;
	private bool readyToRestart;

	public KnightVertical knight;

	public AudioClip coinPickSound;
	public AudioClip startSound;
	public AudioClip diedSound;
	public AudioClip jumpSound;
	public AudioClip attackSound;

	public AudioClip musicArcade;
	public AudioClip extraArcade;
	public AudioSource musicSource;
	public AudioSource extraSource;
	public AudioSource tvTurnOffSource;

	void Awake () {
		uiController = GetComponent<UIController>();
	}

	void Start () {
		StartArcade();
		if ( startScreen ) {
			startScreen.SetActive(true);
		}

		gameActive = false;
	}

	/// <summary>
	/// Volume rises by deltaTime/2 each frame, so the fade-in takes two seconds.
	/// </summary>
	IEnumerator SetArcadeMusic (AudioSource newSource, AudioClip newMusic) {
		newSource.clip = newMusic;
		newSource.volume = 0;
		newSource.Play();
		newSource.loop = true;
		float i = 0f;
		while( i < 1f )
		{
			i += Time.deltaTime/2f;
			newSource.volume = Mathf.Lerp(0,1,i);
			yield return null;
		}
	}

	/// <summary>
	/// Mirrors the fade-in over two seconds and stops early if the source is destroyed.
	/// </summary>
	IEnumerator FadeArcade (AudioSource newSource) {
		float i = 0f;
		while( i < 1f && newSource != null)
		{
			i += Time.deltaTime/2f;
			newSource.volume = Mathf.Lerp(1,0,i);
			yield return null;
		}
	}

	void StartArcade () {
		StartCoroutine(SetArcadeMusic(musicSource,musicArcade));
		StartCoroutine(SetArcadeMusic(extraSource,extraArcade));
	}
	public void StartGame () {
		if ( startScreen ) {
			startScreen.SetActive(false);
		}
		StartCoroutine(SetSound(startSound));
		gameLevel.SetActive(true);
		// Calls StarScroll on every component in the level hierarchy.
		gameLevel.BroadcastMessage("StarScroll");
		time = 5;
		score = 0;
		kills = 0;
		score = 0;
		uiController.UpdateTime(time.ToString("000"));
		uiController.UpdateScore(score.ToString("00000"));
		uiController.UpdateKills(kills.ToString("00"));
		uiController.HideScore();
		gameActive = true;
		gameEnd = false;
		knight.ActivePlayer();
	}

	public void PlayerDied () {
		kills++;
		// The counter has two digits, so the display stops changing past 99 while kills keeps
		// rising.
		if ( kills <= 99 ) {
			uiController.UpdateKills(kills.ToString("00"));
		}
	}

	/// <summary>
	/// A coroutine that callers must start. Each call adds its own AudioSource to the main camera,
	/// so sounds can overlap, and it removes that source once playback ends.
	/// </summary>
	public IEnumerator SetSound (AudioClip newSound) {
		Debug.Log("SetSound " + newSound);
		AudioSource newSource = Camera.main.gameObject.AddComponent<AudioSource>();
		newSource.clip = newSound;
		newSource.volume = 0.4f;
		newSource.Play();
		newSource.loop = false;

		while ( newSource.isPlaying ) {
			yield return null;
		}

		Destroy(newSource);
	}

	public void CoinPickedUp (int score) {
		this.score += score;
		StartCoroutine(SetSound(coinPickSound));
		// Five digits are shown, so the display freezes above 99999.
		if ( this.score <= 99999 ) {
			uiController.UpdateScore(this.score.ToString("00000"));
		}
	}

	/// <summary>
	/// Nothing happens during play. Before a game, any key starts it. After the end, a key works
	/// only once readyToRestart is set, and it stores the next level name and loads the Loading
	/// scene.
	/// </summary>
	public void Update () {
		if ( gameActive && !gameEnd ) {
		} else {
			if ( Input.anyKeyDown ) {
				if ( gameEnd ) {
					if ( readyToRestart ) {
						PlayerPrefs.SetString("NextLevelToLoad", "FinalTower");
						Application.LoadLevel("Loading");
					}
				} else {
					StartGame();
				}
			}
		}
	}

	/// <summary>
	/// Stops the knight, shows game over, then waits gameOverDuration.
	/// </summary>
	private IEnumerator RestartGame () {
		knight.StopPlayer();
		uiController.GameOver();
		yield return new WaitForSeconds(gameOverDuration);
	}

	public void GameEnd () {
		StartCoroutine(FadeArcade(musicSource));
		StartCoroutine(FadeArcade(extraSource));
		gameEnd = true;
		knight.StopPlayer();
		// Example: score 200, time 5 and kills 3 give 200 + 205/3 = 268.3, rounded to 268. With
		// zero kills the divisor is 1, giving 405.
		int finalScore = Mathf.RoundToInt(score+((score+time)/((kills>0)?kills:1)));
		StartCoroutine(CoShowScore(finalScore.ToString("000000")));
	}

	/// <summary>
	/// Waits one second, stops both music sources, triggers the camera's shutdown animation and TV
	/// sound, then waits two more seconds before showing the score.
	/// </summary>
	private IEnumerator CoShowScore (string finalScore) {
		// Wait to return to reality
		yield return new WaitForSeconds(1);
		musicSource.Stop();
		extraSource.Stop();
		// Set trigger to turn off animation
		Camera.main.gameObject.GetComponent<Animator>().SetTrigger("shutdown");
		tvTurnOffSource.Play();
		yield return new WaitForSeconds(2);
		uiController.ShowScore(finalScore);

		// Allow to restard the game
		readyToRestart = true;
	}

	/// <summary>
	/// Setting gameEnd keeps Update from calling StartGame, and until readyToRestart is set keys do
	/// nothing.
	/// </summary>
	public void ExitGame () {
		uiController.HideScore();
		gameEnd = true;
	}
}
