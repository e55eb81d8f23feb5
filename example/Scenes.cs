using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main scene of each part, built from the project's classes with the inspector values a Unity
/// scene would hold and blank placeholder art. Each builder returns the state line's writer.
/// </summary>
public static class Scenes
{
	static GameObject Make (string name, Transform parent, params Type[] components)
	{
		var go = new GameObject (name);
		if (parent != null)
			go.transform.SetParent (parent, false);
		foreach (Type t in components)
			go.AddComponent (t);
		return go;
	}

	static GameObject Trigger (string name, Transform parent, params Type[] components)
	{
		GameObject go = Make (name, parent, components);
		(go.GetComponent<Collider2D> () ?? go.AddComponent<BoxCollider2D> ()).isTrigger = true;
		return go;
	}

	static Image[] Images (Transform parent, string name, int count)
	{
		return Enumerable.Range (0, count).Select (i => Make (name + i, parent, typeof(Image)).GetComponent<Image> ()).ToArray ();
	}

	static string Digits (Image[] images) { return string.Concat (images.Select (i => i.sprite == null ? "_" : i.sprite.name)); }

	static string F (float v) { return v.ToString ("0.00", CultureInfo.InvariantCulture); }

	static Button NewButton (string name, Transform parent, string method = null)
	{
		var b = Make (name, parent, typeof(Image), typeof(Button)).GetComponent<Button> ();
		if (method != null)
			b.onClick.AddPersistentListener (method);
		return b;
	}

	static GameObject MenuButton (string name, Transform menu, string method, int scene = 0)
	{
		GameObject go = NewButton (name, menu, method).gameObject;
		var act = go.AddComponent<UIBtActions> ();
		act.Highlight = Make ("Highlight", go.transform, typeof(Image)).GetComponent<Image> ();
		act.On = new Sprite { name = "on" };
		act.Off = new Sprite { name = "off" };
		act.LoadSceneNum = scene;
		return go;
	}

	/// <summary>
	/// 001: the main menu scene: camera with the brightness filter, the language controller with
	/// the translation table, the menus and their buttons (persistent listeners by name), the
	/// message box and the brightness screen. Keys: any key, arrows, Return, Escape.
	/// </summary>
	public static Func<string> Menu ()
	{
		const string main = "MainMenuEarlyAccess";
		Host.SetScenes (main, "Room", "Street", "Tower");
		Host.SetResolutions (new Resolution (800, 600), new Resolution (1280, 720), new Resolution (1920, 1080));
		Application.LoadLevel (main);
		GameObject lang = Make ("Language", null);
		lang.SetActive (false);
		lang.AddComponent<LanguageController> ().translationFile = new TextAsset (System.IO.File.ReadAllText (System.IO.Path.Combine (AppContext.BaseDirectory, "translation.csv")));
		lang.SetActive (true);
		GameObject cam = Make ("Camera", null, typeof(Camera), typeof(CameraFilterPack_Color_BrightContrastSaturation));
		cam.tag = "MainCamera";
		var root = Make ("UI", null);
		root.SetActive (false);
		UIMenus ui = Make ("Menus", root.transform, typeof(UIMenus)).GetComponent<UIMenus> ();
		ui.FirstScene = "Room";
		ui.optionsControlSprite = Make ("Controls", root.transform, typeof(Image)).GetComponent<Image> ();
		Transform home = Make ("Home", root.transform).transform, play = Make ("Play", root.transform).transform;
		Transform pause = Make ("Pause", root.transform).transform, config = Make ("Config", root.transform).transform;
		Transform chapter = Make ("Chapter", root.transform).transform;
		ui.MenuHome = home.gameObject;
		ui.MenuPlay = play.gameObject;
		ui.MenuPause = pause.gameObject;
		ui.MenuConfig = config.gameObject;
		ui.MenuChapter = chapter.gameObject;
		ui.OrderBtnsMenuHome = new[] { MenuButton ("NewGame", home, "PressNewGame"), MenuButton ("PlayGame", home, "PressPlayBtnMainScene"),
			MenuButton ("Options", home, "PressConfigBtn"), MenuButton ("Exit", home, "PressExitBtn") };
		ui.OrderBtnsMenuPlay = new[] { MenuButton ("PlayNew", play, "PressNewGame"), MenuButton ("Chapters", play, "PressChapterBtn"),
			MenuButton ("Continue", play, "PressContinueGame") };
		ui.OrderBtnsMenuPause = new[] { MenuButton ("Resume", pause, "PressPlayBtn"), MenuButton ("PauseOptions", pause, "PressConfigBtn"),
			MenuButton ("Quit", pause, "PressCancelBtn") };
		ui.OrderBtnsMenuChapter = new[] { MenuButton ("Chapter1", chapter, "OnLoadScene", 1), MenuButton ("Chapter2", chapter, "OnLoadScene", 3) };
		ui.OrderBtnsMenuConfig = Enum.GetValues (typeof(UIScrollListOption.Option)).Cast<UIScrollListOption.Option> ().Select (o => {
			GameObject row = MenuButton (o.ToString (), config, null);
			var list = Make (o + "List", row.transform, typeof(UIScrollListOption)).GetComponent<UIScrollListOption> ();
			list.option = o;
			list.ValueText = Make (o + "Value", list.transform, typeof(Text)).GetComponent<Text> ();
			row.GetComponent<UIBtActions> ().SecondaryMenu = list.gameObject;
			return row;
		}).ToArray ();
		GameObject bright = MenuButton ("Brightness", config, null);
		bright.GetComponent<UIBtActions> ().SecondaryBtn = NewButton ("BrightnessGo", bright.transform, "showMenuGamma");
		ui.OrderBtnsMenuConfig = ui.OrderBtnsMenuConfig.Append (bright).ToArray ();
		MSGBoxManager box = ui.MSGbox = Make ("MsgBox", root.transform, typeof(MSGBoxManager)).GetComponent<MSGBoxManager> ();
		box.panel = Make ("Panel", box.transform);
		box.titulo = Make ("Title", box.panel.transform, typeof(Text)).GetComponent<Text> ();
		box.mensaje = Make ("Message", box.panel.transform, typeof(Text)).GetComponent<Text> ();
		box.btn_OK = NewButton ("OK", box.panel.transform);
		box.btn_Cancel = NewButton ("Cancel", box.panel.transform);
		GameObject gamma = Make ("Gamma", root.transform);
		gamma.SetActive (false);
		ui.MenuGamma = gamma;
		UIGammaController g = ui.UIGammaCtrl = gamma.AddComponent<UIGammaController> ();
		g.SL = Make ("Slider", gamma.transform, typeof(Slider)).GetComponent<Slider> ();
		g.SL.maxValue = 2;
		g.btn_OK = NewButton ("GammaOK", gamma.transform);
		g.btn_Cancel = NewButton ("GammaCancel", gamma.transform);
		root.SetActive (true);

		var fx = cam.GetComponent<CameraFilterPack_Color_BrightContrastSaturation> ();
		return () => {
			GameObject[] menus = { ui.MenuHome, ui.MenuPlay, ui.MenuPause, ui.MenuConfig, ui.MenuGamma, ui.MenuChapter };
			GameObject open = menus.FirstOrDefault (m => m.activeSelf);
			GameObject[] buttons = ui.OrderBtnsMenuHome.Concat (ui.OrderBtnsMenuPlay).Concat (ui.OrderBtnsMenuPause).Concat (ui.OrderBtnsMenuConfig).Concat (ui.OrderBtnsMenuChapter).ToArray ();
			GameObject selected = buttons.FirstOrDefault (b => b.activeInHierarchy && b.GetComponent<UIBtActions> ().Highlight.enabled);
			return "menu=" + (open == null ? "none" : open.name) + " selected=" + (selected == null ? "-" : selected.name)
				+ (box.isAct ? " msgbox=\"" + box.mensaje.text + "\"" : "")
				+ " values=" + string.Join ("|", ui.OrderBtnsMenuConfig.Take (4).Select (r => r.GetComponent<UIBtActions> ().SecondaryMenu.GetComponent<UIScrollListOption> ().ValueText.text))
				+ " brightness=" + F (fx.ChangeBrightness) + " timeScale=" + F (Time.timeScale)
				+ " level=" + Application.loadedLevelName + (Application.isQuitting ? " quit" : "");
		};
	}

	/// <summary>
	/// 002: the launcher of the house scene starts the arcade from its prefab (camera, controller
	/// with its HUD, the level with the knight, a coin, an enemy and the EndGame trigger).
	/// </summary>
	public static Func<string> Arcade ()
	{
		Host.SetScenes ("House", "Loading", "FinalTower");
		Application.LoadLevel ("House");
		GameObject houseCamera = Make ("HouseCamera", null, typeof(Camera));
		houseCamera.tag = "MainCamera";
		GameObject prefabs = Make ("Prefabs", null);
		prefabs.SetActive (false);
		GameObject arcade = Make ("Arcade", prefabs.transform);
		GameObject cam = Make ("Camera", arcade.transform, typeof(Camera), typeof(Animator), typeof(CameraControllerVertical));
		cam.tag = "MainCamera";
		cam.transform.localPosition = new Vector3 (0, 0, -10);
		GameObject g = Make ("GameController", arcade.transform, typeof(SpritesManager), typeof(UIController), typeof(GameControllerVertical));
		g.tag = "GameController";
		g.GetComponent<SpritesManager> ().numbers = Enumerable.Range (0, 10).Select (i => new Sprite { name = i.ToString () }).ToArray ();
		var ui = g.GetComponent<UIController> ();
		ui.imageTime = Images (g.transform, "Time", 3);
		ui.imageScore = Images (g.transform, "Score", 5);
		ui.imageKills = Images (g.transform, "Kills", 2);
		ui.imageFinalScore = Images (g.transform, "Final", 6);
		ui.messageScore = Images (g.transform, "MessageScore", 1) [0];
		ui.messageHurryUp = Images (g.transform, "MessageHurry", 1) [0];
		ui.messageGameOver = Images (g.transform, "MessageGameOver", 1) [0];
		ui.messageDuration = 1;
		var gc = g.GetComponent<GameControllerVertical> ();
		gc.musicSource = g.AddComponent<AudioSource> ();
		gc.extraSource = g.AddComponent<AudioSource> ();
		gc.tvTurnOffSource = g.AddComponent<AudioSource> ();
		gc.startSound = new AudioClip { name = "start", length = 0.5f };
		gc.coinPickSound = new AudioClip { name = "coin", length = 0.2f };
		gc.jumpSound = new AudioClip { name = "jump", length = 0.2f };
		gc.diedSound = new AudioClip { name = "died", length = 0.5f };
		gc.gameOverDuration = 1;
		gc.startScreen = Make ("StartScreen", arcade.transform);
		GameObject level = gc.gameLevel = Make ("Level", arcade.transform);
		level.SetActive (false);
		GameObject player = Make ("Knight", level.transform, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(KnightVertical));
		player.tag = "Player";
		player.transform.localPosition = new Vector3 (2, 1, 0);
		var knight = gc.knight = player.GetComponent<KnightVertical> ();
		knight.buttonWalk = "Horizontal";
		knight.buttonJump = "Jump";
		knight.buttonAttack = "Fire1";
		knight.speed = 3;
		knight.jumpForce = 2;
		knight.jumpForceMax = 10;
		knight.jumpMinFactor = 0.4f;
		Make ("Model", player.transform, typeof(SpriteRenderer), typeof(Animator), typeof(KnightAnimationVertical)).GetComponent<KnightAnimationVertical> ().knight = knight;
		Trigger ("Foot", player.transform, typeof(KnightFoot));
		Trigger ("Body", player.transform, typeof(KnightBodyVertical));
		Trigger ("Sword", player.transform, typeof(KnightAttackVertical));
		GameObject coin = Trigger ("Coin", level.transform, typeof(SpriteRenderer), typeof(Animator), typeof(CoinVertical));
		coin.transform.localPosition = new Vector3 (4, 1, 0);
		coin.GetComponent<CoinVertical> ().score = 100;
		coin.GetComponent<CoinVertical> ().sprites = Enumerable.Range (0, 3).Select (i => Make ("Digit" + i, coin.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer> ()).ToArray ();
		GameObject enemy = Make ("Enemy", level.transform, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator), typeof(EnemyVertical));
		enemy.transform.localPosition = new Vector3 (8, 1, 0);
		enemy.GetComponent<EnemyVertical> ().speed = 1;
		GameObject ground = Make ("Ground", level.transform, typeof(BoxCollider2D));
		ground.tag = "Ground";
		Trigger ("EndGame", level.transform, typeof(EndGame)).GetComponent<EndGame> ().GC = gc;
		var camCtl = cam.GetComponent<CameraControllerVertical> ();
		camCtl.cameraEnd = Make ("CameraEnd", level.transform);
		camCtl.cameraEnd.transform.localPosition = new Vector3 (50, 0, 0);
		camCtl.LimitLeft = Make ("LimitLeft", level.transform).transform;
		camCtl.LimitRight = Make ("LimitRight", level.transform).transform;
		camCtl.LimitRight.localPosition = new Vector3 (40, 0, 0);

		GameObject launcherObject = Make ("ArcadeMachine", null);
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
			if (c == null)
				return "level=" + Application.loadedLevelName + " NextLevelToLoad=" + PlayerPrefs.GetString ("NextLevelToLoad");
			UIController u = c.GetComponent<UIController> ();
			return "knight=" + (k == null ? "-" : F (k.transform.position.x) + "," + F (k.transform.position.y) + " vx=" + F (k.rigidbody2D.velocity.x) + " vy=" + F (k.rigidbody2D.velocity.y)
				+ " grounded=" + k.isGrounded + " dead=" + k.isDead)
				+ " score=" + c.score + " kills=" + c.kills + " hud time=" + Digits (u.imageTime) + " score=" + Digits (u.imageScore)
				+ " kills=" + Digits (u.imageKills) + " final=" + Digits (u.imageFinalScore)
				+ " level=" + Application.loadedLevelName;
		};
	}

	static AudioClip[] Clips (string name) { return new[] { new AudioClip { name = name, length = 0.3f } }; }

	static RuntimeAnimatorController[] Pair (string name) { return new[] { new RuntimeAnimatorController (name + "L", 0.5f), new RuntimeAnimatorController (name + "R", 0.5f) }; }

	static AudioEffectsComponent Sounds (Transform parent)
	{
		GameObject go = Make ("Effects", parent, typeof(ParticleSystem), typeof(AudioSource));
		var audio = go.AddComponent<AudioEffectsComponent> ();
		audio.attackVocals = audio.attackSword = audio.attackSpecial = Clips ("swing");
		audio.deathSounds = audio.disappearSounds = audio.damageDefault = audio.damageHeavy = Clips ("ouch");
		audio.secondaryAudioSource = Make ("Effects2", go.transform, typeof(AudioSource)).GetComponent<AudioSource> ();
		return audio;
	}

	/// <summary>
	/// 003: the knight (KnightInput and KnightControls on the Knight set-up), a swordsman patrolling
	/// between two waypoints, and stairs. Input: Horizontal/Vertical axes, Run, Fire1 (attack),
	/// Fire2 (block), Focus, FocusChange.
	/// </summary>
	public static Func<string> Tower ()
	{
		Host.SetScenes ("Tower");
		Application.LoadLevel ("Tower");
		GameObject root = Make ("Tower", null);
		root.SetActive (false);
		GameObject cam = Make ("Main Camera", root.transform, typeof(Camera), typeof(CameraZoom), typeof(CameraShake));
		cam.tag = "MainCamera";
		cam.transform.localPosition = new Vector3 (0, 0, -10);
		cam.GetComponent<CameraZoom> ().zoomSize = 3;
		cam.GetComponent<CameraZoom> ().zoomDuration = 0.5f;

		GameObject k = Make ("Knight", root.transform, typeof(Rigidbody2D), typeof(AudioSource));
		k.tag = "Player";
		GameObject body = Make ("Body", k.transform, typeof(Animator), typeof(AnimationComponent));
		foreach (var f in typeof(AnimationComponent).GetFields ().Where (f => f.FieldType == typeof(AnimationObject)))
			f.SetValue (body.GetComponent<AnimationComponent> (), new AnimationObject {
				animationLeft = new RuntimeAnimatorController (f.Name + "L", 0.5f), animationRight = new RuntimeAnimatorController (f.Name + "R", 0.5f) });
		GameObject sword = Make ("Sword", k.transform, typeof(Animator), typeof(BoxCollider2D), typeof(SwordColliderComponent));
		sword.tag = "Weapon";
		var swordColliders = sword.GetComponent<SwordColliderComponent> ();
		swordColliders.controllerAttack = Pair ("swordA");
		swordColliders.controllerAttackSecond = Pair ("swordB");
		swordColliders.controllerAttackThird = Pair ("swordC");
		Make ("PlayerCollision", k.transform, typeof(BoxCollider2D)).tag = "PlayerCollision";
		GameObject camTarget = Make ("CameraTarget", k.transform);
		camTarget.transform.localPosition = new Vector3 (0, 1, 0);
		AudioEffectsComponent fx = Sounds (k.transform);
		var knight = k.AddComponent<Knight> ();
		knight.doTurn = knight.doSlide = true;
		var input = k.AddComponent<KnightInput> ();
		input.walkHorz = "Horizontal";
		input.walkVert = "Vertical";
		input.run = "Run";
		input.attack = "Fire1";
		input.block = "Fire2";
		input.focus = "Focus";
		input.focusChange = "FocusChange";
		k.AddComponent<KnightControls> ();
		var move = k.AddComponent<KnightMovements> ();
		move.walkSpeed = 2;
		move.runSpeed = 5;
		move.battleSpeed = 1;
		move.rollAmount = 2;
		move.rollDuration = 0.4f;
		move.turnSlideAmount = 0.5f;
		move.turnSlideDuration = 0.2f;
		move.stopMinDuration = 0.2f;
		var anim = k.AddComponent<KnightAnimation> ();
		anim.knight = body.GetComponent<AnimationComponent> ();
		anim.swordCollider = swordColliders;
		var attack = k.AddComponent<KnightAttack> ();
		attack.animationPauseFrame = attack.chargeFrameToHold = 0.5f;
		attack.attackEndWaitTime = attack.glideDuration = attack.chargeRecoveryTime = 0.1f;
		attack.comboMin = 0.3f;
		attack.comboMax = 0.9f;
		attack.fastForwardSpeed = 2;
		attack.glideAmount = 0.2f;
		attack.glideEffect = fx.GetComponent<ParticleSystem> ();
		attack.chargeMinHoldTime = 0.3f;
		attack.chargeMaxDamage = 50;
		attack.chargeDamageIncrement = 20;
		attack.playerAttackDamage = 10;
		attack.playerComboMidDamage = 15;
		attack.playerComboLastDamage = 25;
		var energy = k.AddComponent<KnightEnergy> ();
		energy.energyMax = 100;
		energy.energyIncrement = 10;
		energy.energyBlockImpact = 20;
		energy.energyAttack = 10;
		energy.energyAttackCharged = 30;
		energy.energyRoll = 20;
		k.AddComponent<KnightBlock> ().blockIsReadyOnFrame = 0.5f;
		var focus = k.AddComponent<KnightFocus> ();
		focus.focusRange = new Vector2 (10, 4);
		focus.cameraTarget = camTarget;
		focus.cameraTargetYOffset = 1;
		var hit = k.AddComponent<KnightHit> ();
		hit.hitEffectAmount = 0.5f;
		hit.hitEffectDuration = 0.3f;
		hit.playerHealth = 30;
		hit.healthSprite = Make ("HealthBar", k.transform, typeof(SpriteRenderer), typeof(EnemyHealth)).GetComponent<EnemyHealth> ();
		k.AddComponent<KnightStairs> ();
		var steps = k.AddComponent<AudioEffectsMovement> ();
		steps.walkingSounds = Clips ("step");
		steps.runningSounds = Clips ("run");
		steps.stairsUpSounds = Clips ("up");
		steps.stairsDownSounds = Clips ("down");

		GameObject foe = Make ("Swordsman", root.transform);
		foe.transform.localPosition = new Vector3 (6, 0, 0);
		var enemy = foe.AddComponent<EnemyController> ();
		GameObject foeAnim = Make ("Animation", foe.transform, typeof(Animator), typeof(EnemyAnimation));
		GameObject axe = Make ("Axe", foeAnim.transform, typeof(Animator), typeof(EnemyAxe), typeof(BoxCollider2D));
		axe.tag = "Weapon";
		enemy.enemyAnimation = foeAnim.GetComponent<EnemyAnimation> ();
		enemy.enemyAnimation.enemy = enemy;
		enemy.enemyAnimation.enemyAxe = axe.GetComponent<EnemyAxe> ();
		GameObject foeBody = Make ("SwordsmanBody", foe.transform, typeof(BoxCollider2D), typeof(SwordComponent));
		foeBody.tag = "Enemy";
		foeBody.GetComponent<SwordComponent> ().controller = foe;
		foeBody.GetComponent<SwordComponent> ().myWeapon = axe;
		enemy.audioController = Sounds (foe.transform);
		enemy.waypoints = new[] { 4f, 8f }.Select (x => { GameObject w = Make ("Waypoint" + x, root.transform); w.transform.localPosition = new Vector3 (x, 0, 0); return w; }).ToArray ();
		enemy.health = 30;

		GameObject stairs = Trigger ("stairs", root.transform, typeof(Stairs));
		stairs.transform.localPosition = new Vector3 (-3, 0, 0);
		stairs.GetComponent<Stairs> ().nextWaypoint = Make ("StairsTop", root.transform).transform;
		stairs.GetComponent<Stairs> ().nextWaypoint.localPosition = new Vector3 (-6, 3, 0);
		root.SetActive (true);

		return () => "knight=" + F (k.transform.position.x) + "," + F (k.transform.position.y) + " busy=" + knight.isBusy + " walking=" + knight.isWalking
			+ " running=" + knight.isRunning + " attacking=" + knight.isAttacking + " blocking=" + knight.isBlocking + " focused=" + knight.isFocused
			+ " stairs=" + knight.isWalkingStairs + " hit=" + knight.isBeingHit + " dying=" + knight.isDying
			+ " health=" + F (hit.currentHealth) + " energy=" + F (energy.GetEnergyLevel ())
			+ (enemy ? " swordsman=" + F (foe.transform.position.x) + " health=" + F (enemy.health) : " swordsman=gone")
			+ " level=" + Application.loadedLevelName;
	}
}
