/*
 * Builds the arcade and starts it the way the house does. BuildArcade creates the arcade's objects
 * under a given parent and fills in each component's fields with the values a scene would hold:
 * sprites named by digit, clips with only a name and length. Arcade loads the House level and
 * builds the arcade under an inactive Prefabs object. It then hands that tree to an
 * Active_miniGame launcher and sends it "ActiveMiniGame". The closure it returns reports the state
 * of whatever GameControllerVertical and KnightVertical exist at the time it is called, not the
 * handles BuildArcade returned.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>002: the arcade, started by its launcher.</summary>
public static partial class Scenes
{
	/// <summary>The arcade's objects that the tests drive; the state line finds its own, as the
	/// launcher plays a copy of the prefab.</summary>
	public class ArcadeScene
	{
		public GameObject Root, Camera, StartScreen, Level, Player, Model, Coin, EndGame;
		public CameraControllerVertical CameraController;
		public GameControllerVertical GameController;
		public UIController UI;
		public KnightVertical Knight;
	}

	/// <summary>
	/// The arcade as its prefab joins it, as "Arcade" under the given parent (inactive, so the
	/// inspector values are set before Awake): camera, controller with its HUD, and the level (knight
	/// with model, foot, body and sword; a coin, an enemy, the ground and the EndGame trigger),
	/// inactive until a game starts.
	/// </summary>
	public static ArcadeScene BuildArcade (Transform parent)
	{
		var a = new ArcadeScene ();
		GameObject arcade = a.Root = Make ("Arcade", parent);
		GameObject cam = a.Camera = Make ("Camera", arcade.transform, typeof(Camera), typeof(Animator), typeof(CameraControllerVertical));
		cam.tag = "MainCamera";
		cam.transform.localPosition = new Vector3 (0, 0, -10);
		GameObject g = Make ("GameController", arcade.transform, typeof(SpritesManager), typeof(UIController), typeof(GameControllerVertical));
		g.tag = "GameController";
		// Ten sprites named "0" to "9"; Digits reads HUD images back through these names, so a
		// score of 100 would be seen as the names of the sprites the HUD picked.
		g.GetComponent<SpritesManager> ().numbers = Enumerable.Range (0, 10).Select (i => new Sprite { name = i.ToString () }).ToArray ();
		var ui = a.UI = g.GetComponent<UIController> ();
		// The image counts fix the width of each readout: Digits gives 3 characters for time, 5
		// for score, 2 for kills and 6 for the final score, with "_" for every image whose sprite
		// is still null, e.g. "_____" for an untouched score.
		ui.imageTime = Images (g.transform, "Time", 3);
		ui.imageScore = Images (g.transform, "Score", 5);
		ui.imageKills = Images (g.transform, "Kills", 2);
		ui.imageFinalScore = Images (g.transform, "Final", 6);
		// Each message is a single image, so the one-element array's first entry is taken.
		ui.messageScore = Images (g.transform, "MessageScore", 1) [0];
		ui.messageHurryUp = Images (g.transform, "MessageHurry", 1) [0];
		ui.messageGameOver = Images (g.transform, "MessageGameOver", 1) [0];
		ui.messageDuration = 1;
		var gc = a.GameController = g.GetComponent<GameControllerVertical> ();
		// Three separate AudioSource components on the same object, so music, extra sounds and the
		// TV sound don't cut each other off.
		gc.musicSource = g.AddComponent<AudioSource> ();
		gc.extraSource = g.AddComponent<AudioSource> ();
		gc.tvTurnOffSource = g.AddComponent<AudioSource> ();
		gc.startSound = new AudioClip { name = "start", length = 0.5f };
		gc.coinPickSound = new AudioClip { name = "coin", length = 0.2f };
		gc.jumpSound = new AudioClip { name = "jump", length = 0.2f };
		gc.diedSound = new AudioClip { name = "died", length = 0.5f };
		gc.attackSound = new AudioClip { name = "attack", length = 0.2f };
		gc.gameOverDuration = 1;
		gc.startScreen = a.StartScreen = Make ("StartScreen", arcade.transform);
		GameObject level = gc.gameLevel = a.Level = Make ("Level", arcade.transform);
		// Turned off before its children are made, so the knight, coin, enemy and triggers stay
		// asleep until the level itself is switched on, even after the arcade copy becomes active.
		level.SetActive (false);
		GameObject player = a.Player = Make ("Knight", level.transform, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(KnightVertical));
		player.tag = "Player";
		// Positions along x put the knight at 2, the coin at 4 and the enemy at 8, so walking
		// right meets the coin before the enemy.
		player.transform.localPosition = new Vector3 (2, 1, 0);
		var knight = gc.knight = a.Knight = player.GetComponent<KnightVertical> ();
		knight.buttonWalk = "Horizontal";
		knight.buttonJump = "Jump";
		knight.buttonAttack = "Fire1";
		knight.speed = 3;
		knight.jumpForce = 2;
		knight.jumpForceMax = 10;
		knight.jumpMinFactor = 0.4f;
		a.Model = Make ("Model", player.transform, typeof(SpriteRenderer), typeof(Animator), typeof(KnightAnimationVertical));
		a.Model.GetComponent<KnightAnimationVertical> ().knight = knight;
		// Trigger gives each of these a BoxCollider2D marked as trigger, because none of the
		// listed components is a collider.
		Trigger ("Foot", player.transform, typeof(KnightFoot));
		Trigger ("Body", player.transform, typeof(KnightBodyVertical));
		Trigger ("Sword", player.transform, typeof(KnightAttackVertical));
		GameObject coin = a.Coin = Trigger ("Coin", level.transform, typeof(SpriteRenderer), typeof(Animator), typeof(CoinVertical));
		coin.transform.localPosition = new Vector3 (4, 1, 0);
		coin.GetComponent<CoinVertical> ().score = 100;
		// Three child SpriteRenderers, Digit0 to Digit2, made under the coin and handed to it as
		// its sprites.
		coin.GetComponent<CoinVertical> ().sprites = Enumerable.Range (0, 3).Select (i => Make ("Digit" + i, coin.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer> ()).ToArray ();
		ArcadeEnemy (level.transform, new Vector3 (8, 1, 0));
		GameObject ground = Make ("Ground", level.transform, typeof(BoxCollider2D));
		ground.tag = "Ground";
		a.EndGame = Trigger ("EndGame", level.transform, typeof(EndGame));
		a.EndGame.GetComponent<EndGame> ().GC = gc;
		var camCtl = a.CameraController = cam.GetComponent<CameraControllerVertical> ();
		// Camera markers sit under the level so they move with it: the end at x 50, LimitLeft at
		// the level's origin and LimitRight at x 40.
		camCtl.cameraEnd = Make ("CameraEnd", level.transform);
		camCtl.cameraEnd.transform.localPosition = new Vector3 (50, 0, 0);
		camCtl.LimitLeft = Make ("LimitLeft", level.transform).transform;
		camCtl.LimitRight = Make ("LimitRight", level.transform).transform;
		camCtl.LimitRight.localPosition = new Vector3 (40, 0, 0);
		return a;
	}

	/// <summary>An arcade enemy walking right at speed 1 from the given place.</summary>
	public static GameObject ArcadeEnemy (Transform parent, Vector3 position)
	{
		GameObject enemy = Make ("Enemy", parent, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator), typeof(EnemyVertical));
		enemy.tag = "Enemy";
		enemy.transform.localPosition = position;
		enemy.GetComponent<EnemyVertical> ().speed = 1;
		return enemy;
	}

	/// <summary>
	/// 002: the launcher of the house scene starts the arcade from its prefab (camera, controller
	/// with its HUD, the level with the knight, a coin, an enemy and the EndGame trigger).
	/// </summary>
	public static Func<string> Arcade ()
	{
		Host.SetScenes ("House", "Loading", "FinalTower");
		Application.LoadLevel ("House");
		// This camera is the one the launcher gets in DisableGO.
		GameObject houseCamera = Make ("HouseCamera", null, typeof(Camera));
		houseCamera.tag = "MainCamera";
		// An inactive parent keeps the built arcade from waking; it serves only as the launcher's
		// GAMEprefab.
		GameObject prefabs = Make ("Prefabs", null);
		prefabs.SetActive (false);
		GameObject arcade = BuildArcade (prefabs.transform).Root;

		GameObject launcherObject = Make ("ArcadeMachine", null);
		// Inactive while its fields are set, then turned on, so the launcher's own start-up code
		// already sees GAMEprefab, RootGame and DisableGO.
		launcherObject.SetActive (false);
		var launcher = launcherObject.AddComponent<Active_miniGame> ();
		launcher.GAMEprefab = arcade;
		launcher.RootGame = Make ("RootGame", null);
		launcher.DisableGO = new[] { houseCamera };
		launcherObject.SetActive (true);
		launcher.SendMessage ("ActiveMiniGame");

		return () => {
			GameControllerVertical c = UnityEngine.Object.FindObjectOfType<GameControllerVertical> ();
			KnightVertical k = UnityEngine.Object.FindObjectOfType<KnightVertical> ();
			// Without a controller, the line shows the loaded level and the NextLevelToLoad
			// preference instead.
			if (c == null)
				return "level=" + Application.loadedLevelName + " NextLevelToLoad=" + PlayerPrefs.GetString ("NextLevelToLoad");
			UIController u = c.GetComponent<UIController> ();
			// F prints two decimals with invariant culture, so a knight at x 2 shows "2.00"; a
			// missing knight shows "-".
			return "knight=" + (k == null ? "-" : F (k.transform.position.x) + "," + F (k.transform.position.y) + " vx=" + F (k.rigidbody2D.velocity.x) + " vy=" + F (k.rigidbody2D.velocity.y)
				+ " grounded=" + k.isGrounded + " dead=" + k.isDead)
				+ " score=" + c.score + " kills=" + c.kills + " hud time=" + Digits (u.imageTime) + " score=" + Digits (u.imageScore)
				+ " kills=" + Digits (u.imageKills) + " final=" + Digits (u.imageFinalScore)
				+ " level=" + Application.loadedLevelName;
		};
	}
}
