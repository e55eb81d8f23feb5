/*
 * Drives the arcade mini-game end to end through its real components. Build assembles the scene
 * with Scenes.BuildArcade and keeps references to its parts, Play starts the game with one key
 * press, and each test then feeds the components messages, input and frames through Host and
 * checks their fields, animator parameters and HUD. Contacts are faked with Host.Send, using
 * colliders made by Solid or the player's own body; no physics step produces them. Every test
 * calls Build or Play first, because the helpers read the fields Build fills.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>A level object that starts scrolling on the StarScroll message.</summary>
public class ArcadeScroller : MonoBehaviour
{
	public bool scrolling;
	/// <summary>
	/// Private and without parameters, so only a message sent by name can reach it. A1 reads the
	/// flag to see that the StarScroll broadcast got into the level.
	/// </summary>
	void StarScroll () { scrolling = true; }
}

/// <summary>Arcade jobs A1-A5 (002_MiniGame2) through the real classes, joined as the arcade scene joins them.</summary>
public class ArcadeTests : SceneTest
{
	GameObject level, cam, player, model, startScreen, endGame, coin;
	GameControllerVertical gc;
	UIController ui;
	KnightVertical knight;
	CameraControllerVertical camCtl;

	/// <summary>
	/// Joins the sprite names of the images in order, writing _ for an image with no sprite. The
	/// HUD's digit images carry sprites named for their digits, so a score of 100 reads as "00100".
	/// </summary>
	static string Shown (Image[] images) { return string.Concat (images.Select (i => i.sprite?.name ?? "_")); }

	/// <summary>
	/// Reuses a collider that the given components already brought, or else adds a BoxCollider2D,
	/// and makes it a trigger. In A2 the platform's solid collider is a second BoxCollider2D added
	/// later, so the two stay apart.
	/// </summary>
	static GameObject Trigger (string name, Transform parent, params System.Type[] components)
	{
		GameObject go = Make (name, parent, components);
		(go.GetComponent<Collider2D> () ?? go.AddComponent<BoxCollider2D> ()).isTrigger = true;
		return go;
	}

	/// <summary>
	/// The collider passed as "the other" whenever a test fakes the knight touching a coin,
	/// trigger, enemy or zone.
	/// </summary>
	Collider2D Body { get { return player.GetComponent<BoxCollider2D> (); } }

	/// <summary>
	/// Has no parent and serves only as the other side of a faked contact. The tests vary its tag
	/// and position; in WallBump, x 5 or x -1 puts the wall right or left of the knight at x 2.
	/// </summary>
	static Collider2D Solid (string name, string tag, float x, float y)
	{
		GameObject go = Make (name, null, typeof(BoxCollider2D));
		go.tag = tag;
		go.transform.position = new Vector3 (x, y, 0);
		return go.GetComponent<Collider2D> ();
	}

	/// <summary>The arcade as the start builds it (camera, controller with its HUD, and the level
	/// with the knight, a coin, an enemy and the EndGame trigger), under a root of its own.</summary>
	void Build ()
	{
		GameObject root = new GameObject ("Scene");
		// Kept inactive while BuildArcade creates and links the objects, so nothing starts
		// half-wired. Activating the root and running one frame then starts them together.
		root.SetActive (false);
		Scenes.ArcadeScene a = Scenes.BuildArcade (root.transform);
		(level, cam, player, model, startScreen, endGame, coin) = (a.Level, a.Camera, a.Player, a.Model, a.StartScreen, a.EndGame, a.Coin);
		(gc, ui, knight, camCtl) = (a.GameController, a.UI, a.Knight, a.CameraController);
		root.SetActive (true);
		Host.Frame ();
	}

	/// <summary>Any key starts the game from the start screen.</summary>
	void Play ()
	{
		Build ();
		// Space is held for one frame to leave the start screen, then released before a second
		// frame so it no longer counts as down.
		Host.SetKey (KeyCode.Space, true);
		Host.Frame ();
		Host.ReleaseAll ();
		Host.Frame ();
	}

	/// <summary>The level's coin, worth the given score.</summary>
	GameObject Coin (int score)
	{
		// Changes the one coin the level already has rather than making a new one.
		coin.GetComponent<CoinVertical> ().score = score;
		Host.Frame ();
		return coin;
	}

	// StartGame broadcasts StarScroll into the level, which no 002 class receives (see the report).
	static void NoErrors ()
	{
		// Fails on any logged line containing "Exception", and on any line starting with "Error: "
		// unless it names StarScroll.
		Assert.DoesNotContain (Host.Log, l => (l.StartsWith ("Error: ") && !l.Contains ("StarScroll")) || l.Contains ("Exception"));
	}

	/// <summary>
	/// Looks up a direct child of the player by name. A missing child gives null from Find and then
	/// fails on GetComponent.
	/// </summary>
	T Child<T> (string name) where T : Component { return player.transform.Find (name).GetComponent<T> (); }

	GameObject Enemy ()
	{
		// Each call adds a fresh enemy at (10, 1), to the right of the knight, and runs a frame
		// before the test acts on it.
		GameObject go = Scenes.ArcadeEnemy (level.transform, new Vector3 (10, 1, 0));
		Host.Frame ();
		return go;
	}

	/// <summary>Presses the jump button on the ground, holds it for the given frames, releases it.</summary>
	void Jump (int heldFrames)
	{
		// Grounds the knight through its foot before every press, so the helper can be called
		// again after an earlier jump.
		Host.Send (Child<KnightFoot> ("Foot").gameObject, "OnTriggerStay2D", Solid ("Floor", "Ground", 2, 0));
		Host.SetButton ("Jump", true);
		for (int i = 0; i < heldFrames; i++)
			Host.Frame ();
		Host.SetButton ("Jump", false);
		Host.Run (0.1f);
	}

	[Fact]
	public void A1_ArcadeFlow ()
	{
		Build ();
		Assert.True (startScreen.activeSelf);
		Assert.False (level.activeSelf);
		// Added while the level is still inactive, so the Space press must both show the level and
		// reach this object with the broadcast.
		var scroller = Make ("Stars", level.transform, typeof(ArcadeScroller)).GetComponent<ArcadeScroller> ();
		Host.SetKey (KeyCode.Space, true);
		Host.Frame ();
		Host.ReleaseAll ();
		Assert.False (startScreen.activeSelf);
		Assert.True (level.activeSelf);
		Assert.True (scroller.scrolling);
		// Before any pickup the HUD shows time 005, score 00000 and kills 00.
		Assert.Equal ("005|00000|00", Shown (ui.imageTime) + "|" + Shown (ui.imageScore) + "|" + Shown (ui.imageKills));
		GameObject coin = Coin (100);
		Host.Send (coin, "OnTriggerEnter2D", Body);
		Assert.Equal ("00100", Shown (ui.imageScore));
		// After EndGame and 1.5 s, a Space press does nothing yet: the score message stays hidden
		// and no level is loaded.
		Host.Send (endGame, "OnTriggerEnter2D", Body);
		Host.Run (1.5f);
		Host.SetKey (KeyCode.Space, true);
		Host.Frame ();
		Host.ReleaseAll ();
		Assert.False (ui.messageScore.gameObject.activeSelf);
		Assert.Equal ("", Application.loadedLevelName);
		Host.Run (1.6f);
		Assert.True (cam.GetComponent<Animator> ().GetBool ("shutdown"));
		Assert.True (ui.messageScore.gameObject.activeSelf);
		// By 3.1 s after EndGame the final score is up: 100 + (100 + 5) / 1 = 205, with no kills.
		Assert.Equal ("000205", Shown (ui.imageFinalScore));
		Host.SetScenes ("Main", "Loading", "FinalTower");
		// Return, not Space, leaves the arcade: it loads Loading and stores FinalTower as the next
		// level.
		Host.SetKey (KeyCode.Return, true);
		Host.Frame ();
		Assert.Equal ("Loading", Application.loadedLevelName);
		Assert.Equal ("FinalTower", PlayerPrefs.GetString ("NextLevelToLoad"));
		NoErrors ();
	}

	[Fact]
	public void A2_ArcadeKnight ()
	{
		Play ();
		Rigidbody2D body = player.GetComponent<Rigidbody2D> ();
		Animator anim = model.GetComponent<Animator> ();
		Host.SetAxis ("Horizontal", -1);
		Host.Run (0.1f);
		// Walking left gives an x velocity of -3, flips the knight with a local x scale of -1, and
		// feeds the animator the speed without its sign.
		Assert.Equal (-3, body.velocity.x);
		Assert.Equal (-1, player.transform.localScale.x);
		Assert.Equal (3, anim.GetFloat ("speedHorz"));
		Host.ReleaseAll ();
		Jump (10);
		Assert.Equal (10, body.velocity.y);
		Assert.True (knight.hasJumped);
		GameObject foot = Child<KnightFoot> ("Foot").gameObject;
		// Leaving the floor ungrounds the knight, and the animator's speedVert then shows the
		// upward 10.
		Host.Send (foot, "OnTriggerExit2D", Solid ("Floor", "Ground", 2, 0));
		Host.Frame ();
		Assert.False (knight.isGrounded);
		Assert.Equal (10, anim.GetFloat ("speedVert"));
		body.velocity = Vector2.zero;
		Host.Send (foot, "OnTriggerStay2D", Solid ("Floor", "Ground", 2, 0));
		Assert.True (knight.isGrounded);
		Assert.False (knight.hasJumped);
		Host.SetAxis ("Horizontal", 1);
		Host.SetButton ("Fire1", true);
		Host.Run (0.1f);
		// Attacking stops walking even with the axis held at 1. The model's AttackDone ends the
		// attack, and walking resumes at 3.
		Assert.True (knight.isAttacking);
		Assert.True (anim.GetBool ("attack"));
		Assert.Equal (0, body.velocity.x);
		Host.Send (model, "AttackDone");
		Host.Run (0.1f);
		Assert.False (knight.isAttacking);
		Assert.Equal (3, body.velocity.x);
		Host.ReleaseAll ();
		GameObject platform = Trigger ("Platform", level.transform, typeof(MiniGame2.Platform));
		platform.GetComponent<MiniGame2.Platform> ().collider = platform.AddComponent<BoxCollider2D> ();
		// The knight entering the platform's trigger turns its solid collider off so he can pass
		// through. Leaving turns the collider back on.
		Host.Send (platform, "OnTriggerEnter2D", Body);
		Assert.False (platform.GetComponent<MiniGame2.Platform> ().collider.enabled);
		Host.Send (platform, "OnTriggerExit2D", Body);
		Assert.True (platform.GetComponent<MiniGame2.Platform> ().collider.enabled);
		// At y -1 the knight dies on the next frame. DieDone respawns him at (2, 1) and adds one
		// to the kills display.
		player.transform.position = new Vector3 (8, -1, 0);
		Host.Frame ();
		Assert.True (knight.isDead);
		Assert.True (anim.GetBool ("die"));
		Host.Send (model, "DieDone");
		Assert.False (knight.isDead);
		Assert.Equal (new Vector3 (2, 1, 0), player.transform.position);
		Assert.Equal ("01", Shown (ui.imageKills));
		NoErrors ();
	}

	[Fact]
	public void A3_Coins ()
	{
		Play ();
		GameObject coin = Coin (250);
		// An untagged collider touching the coin scores nothing.
		Host.Send (coin, "OnTriggerEnter2D", Solid ("Rock", "Untagged", 0, 0));
		Assert.Equal (0, gc.score);
		Host.Send (coin, "OnTriggerEnter2D", Body);
		Assert.Equal (250, gc.score);
		Assert.Equal ("00250", Shown (ui.imageScore));
		// After pickup the coin shows its own value in digit sprites, hides its renderer and
		// collider, and plays the score animation until ScoreDone destroys it a frame later.
		Assert.Equal ("250", string.Concat (coin.GetComponent<CoinVertical> ().sprites.Select (r => r.sprite.name)));
		Assert.True (coin.GetComponent<Animator> ().GetBool ("score"));
		Assert.False (coin.GetComponent<SpriteRenderer> ().enabled);
		Assert.False (coin.GetComponent<BoxCollider2D> ().enabled);
		Host.Send (coin, "ScoreDone");
		Host.Frame ();
		Assert.True (coin == null);
		NoErrors ();
	}

	[Fact]
	public void A4_EnemiesAndHazards ()
	{
		Play ();
		GameObject enemy = Enemy ();
		Host.Run (1f);
		// In 1 s the enemy walks from x 10 to about 11, one unit a second.
		Assert.InRange (enemy.transform.position.x, 10.9f, 11.1f);
		// A sword hit makes the enemy play its death, become kinematic and lose its collider.
		// HitDone then removes it.
		Host.Send (Child<KnightAttackVertical> ("Sword").gameObject, "OnTriggerEnter2D", enemy.GetComponent<BoxCollider2D> ());
		Assert.True (enemy.GetComponent<Animator> ().GetBool ("die"));
		Assert.True (enemy.GetComponent<Rigidbody2D> ().isKinematic);
		Assert.False (enemy.GetComponent<BoxCollider2D> ().enabled);
		Host.Send (enemy, "HitDone");
		Host.Frame ();
		Assert.True (enemy == null);
		Host.Send (Enemy (), "OnCollisionEnter2D", new Collision2D (Body, new Vector2 (-1, 0)));
		Assert.True (knight.isDead);
		Host.Send (model, "DieDone");
		GameObject holder = Make ("Prefabs");
		// The fireball template sits under an inactive holder, so only the skull's copies run.
		holder.SetActive (false);
		GameObject fireball = Make ("Fireball", holder.transform, typeof(BoxCollider2D), typeof(Spike));
		fireball.GetComponent<Spike> ().speed = 2;
		GameObject skull = Make ("Skull", level.transform, typeof(Animator), typeof(Skull));
		skull.transform.position = new Vector3 (4, 6, 0);
		skull.GetComponent<Skull> ().prefab = fireball;
		skull.GetComponent<Skull> ().waitMin = 1;
		skull.GetComponent<Skull> ().waitMax = 2;
		// With waits of 1 to 2 s, the skull is not yet alert at 0.9 s but is alert by 2.1 s.
		Host.Run (0.9f);
		Assert.False (skull.GetComponent<Animator> ().GetBool ("alert"));
		Host.Run (1.2f);
		Assert.True (skull.GetComponent<Animator> ().GetBool ("alert"));
		Host.Send (skull, "AlertDone");
		GameObject shot = GameObject.Find ("Fireball(Clone)");
		Host.Run (0.5f);
		// The shot starts at the skull's y of 6 and falls at speed 2, so after 0.5 s it is near 6
		// - 2 * 0.5 = 5.
		Assert.InRange (shot.transform.position.y, 4.9f, 5.1f);
		Host.Send (shot, "OnCollisionEnter2D", new Collision2D (Body, new Vector2 (0, 1)));
		Host.Frame ();
		Assert.True (shot == null);
		Assert.True (knight.isDead);
		NoErrors ();
	}

	[Fact]
	public void A5_ArcadeCamera ()
	{
		Play ();
		camCtl.goBackDuration = 2;
		GameObject star = Make ("Stars", level.transform, typeof(ParallaxItem));
		star.transform.position = new Vector3 (1, 2, 5);
		camCtl.parallaxItems = new[] { star.GetComponent<ParallaxItem> () };
		Host.Frame ();
		// At start the camera sits on the knight at (2, 1), 10 units back on z.
		Assert.Equal (new Vector3 (2, 1, -10), cam.transform.position);
		player.transform.position = new Vector3 (60, 3, 0);
		star.transform.position = new Vector3 (9, 9, 5);
		Host.Frame ();
		// With the knight at x 60 the camera stops at x 40 but still follows y 3.
		Assert.Equal (new Vector3 (40, 3, -10), cam.transform.position);
		camCtl.GoBack ();
		// GoBack puts the parallax item back at (1, 2, 5) at once.
		Assert.Equal (new Vector3 (1, 2, 5), star.transform.position);
		player.transform.position = new Vector3 (-5, 0, 0);
		Host.Run (1f);
		// The camera returns over goBackDuration: 1 s into the 2 s, x is near 20 of 40. After 2.2
		// s it rests at (0, 0), though the knight is at x -5.
		Assert.InRange (cam.transform.position.x, 15, 25);
		Host.Run (1.2f);
		Assert.Equal (new Vector3 (0, 0, -10), cam.transform.position);
		player.transform.position = new Vector3 (10, 3, 0);
		Host.Frame ();
		Assert.Equal (new Vector3 (10, 3, -10), cam.transform.position);
		// Moved only vertically (x held at the left limit): the camera still returns, then follows.
		player.transform.position = new Vector3 (-5, 4, 0);
		Host.Frame ();
		camCtl.GoBack ();
		Host.Run (1f);
		Assert.InRange (cam.transform.position.y, 1.5f, 2.5f);
		Host.Run (1.1f);
		player.transform.position = new Vector3 (3, 1, 0);
		Host.Frame ();
		Assert.Equal (new Vector3 (3, 1, -10), cam.transform.position);
		NoErrors ();
	}

	[Theory]
	[InlineData (10, 10)] // held: one impulse a physics step until jumpForceMax
	[InlineData (1, 4)] // tap: topped up to jumpForceMax * jumpMinFactor
	[InlineData (3, 6)] // released above the minimum: no top-up
	public void Jump_HeldUpToMax_TapToppedUpToMinimum (int heldFrames, float velocity)
	{
		Play ();
		Jump (heldFrames);
		Assert.Equal (velocity, player.GetComponent<Rigidbody2D> ().velocity.y);
		Jump (10);
		// The first jump's velocity remains, and a second full jump adds 10 on top of it.
		Assert.Equal (velocity + 10, player.GetComponent<Rigidbody2D> ().velocity.y);
	}

	[Theory]
	[InlineData (5, 1, 0)] // wall on the right blocks walking right
	[InlineData (5, -1, -3)] // ... but not walking away
	[InlineData (-1, -1, 0)] // wall on the left blocks walking left
	public void WallBump_BlocksOnlyTowardsTheWall (float wallX, float axis, float velocity)
	{
		Play ();
		GameObject body = Child<KnightBodyVertical> ("Body").gameObject;
		// The knight stands at x 2, so a wall at 5 lies to his right and one at -1 to his left.
		Host.Send (body, "OnTriggerStay2D", Solid ("Wall", "Wall", wallX, 1));
		Host.SetAxis ("Horizontal", axis);
		Host.Run (0.1f);
		Assert.Equal (velocity, player.GetComponent<Rigidbody2D> ().velocity.x);
		Host.Send (body, "OnTriggerExit2D", Solid ("Wall", "Wall", wallX, 1));
		Host.Run (0.1f);
		Assert.Equal (axis * 3, player.GetComponent<Rigidbody2D> ().velocity.x);
	}

	[Fact]
	public void Kills_CountedOnDieDoneOnly ()
	{
		Play ();
		// Two hits before DieDone still count as one kill; kills rise only on DieDone.
		knight.Hit ();
		knight.Hit ();
		Assert.Equal (0, gc.kills);
		Host.Send (model, "DieDone");
		Assert.Equal (1, gc.kills);
		Assert.Equal ("01", Shown (ui.imageKills));
		knight.isInvincible = true;
		knight.Hit ();
		Assert.False (knight.isDead);
		// DieDone counts even though the invincible knight did not die. From 98, two messages give
		// 100 kills, while the two-digit display stops at 99.
		gc.kills = 98;
		Host.Send (model, "DieDone");
		Host.Send (model, "DieDone");
		Assert.Equal (100, gc.kills);
		Assert.Equal ("99", Shown (ui.imageKills));
	}

	[Theory]
	[InlineData (200, 2, "00300", "000452")] // 300 + (300 + 5) / 2 = 452.5, rounded to even
	[InlineData (99990, 0, "00000", "200185")] // past 99999 the HUD stops, the score does not; no kills divide by 1
	public void FinalScore_ScorePlusScoreAndTimeOverKills (int score, int kills, string hud, string final)
	{
		Play ();
		// Setting score and kills directly leaves the HUD unchanged until the coin adds 100. Then
		// 200 becomes 300, shown as 00300, while 99990 becomes 100090, past the HUD, which keeps
		// 00000.
		gc.score = score;
		gc.kills = kills;
		Host.Send (Coin (100), "OnTriggerEnter2D", Body);
		Assert.Equal (hud, Shown (ui.imageScore));
		gc.GameEnd ();
		Host.Run (3.1f);
		Assert.Equal (final, Shown (ui.imageFinalScore));
	}

	[Theory]
	[InlineData ("Wall", 1, 0, true)]
	[InlineData ("Ground", 0, 1, false)] // landing on top
	[InlineData ("Enemy", 1, 0, false)]
	[InlineData ("Player", -1, 0, true)] // hits the player and turns
	public void Enemy_TurnsOnSideContactOnly (string tag, float nx, float ny, bool turns)
	{
		Play ();
		GameObject enemy = Enemy ();
		Collider2D other = tag == "Player" ? Body : Solid (tag, tag, 11, 1);
		// The normal tells side from top: (±1, 0) is a side contact. Only a Wall or the player at
		// the side turns the enemy, flipping speed and x scale from 1 to -1.
		Host.Send (enemy, "OnCollisionEnter2D", new Collision2D (other, new Vector2 (nx, ny)));
		Assert.Equal (turns ? -1 : 1, enemy.GetComponent<EnemyVertical> ().speed);
		Assert.Equal (turns ? -1 : 1, enemy.transform.localScale.x);
		Assert.Equal (tag == "Player", knight.isDead);
	}

	[Fact]
	public void DeathZone_KillsThePlayer_DestroysAnythingElse ()
	{
		Play ();
		GameObject zone = Make ("DeathZone", level.transform, typeof(BoxCollider2D), typeof(DeathZoneVertical));
		GameObject enemy = Enemy ();
		// The zone destroys the enemy a frame later but leaves the player object in place and
		// kills the knight instead.
		Host.Send (zone, "OnCollisionEnter2D", new Collision2D (enemy.GetComponent<BoxCollider2D> (), new Vector2 (0, 1)));
		Host.Send (zone, "OnCollisionEnter2D", new Collision2D (Body, new Vector2 (0, 1)));
		Host.Frame ();
		Assert.True (enemy == null);
		Assert.True (player != null && knight.isDead);
	}
}
