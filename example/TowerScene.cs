using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>003: the tower.</summary>
public static partial class Scenes
{
	static AudioClip[] Clips (string name) { return new[] { new AudioClip { name = name, length = 0.3f } }; }

	static RuntimeAnimatorController[] Pair (string name) { return new[] { new RuntimeAnimatorController (name + "L", 0.5f), new RuntimeAnimatorController (name + "R", 0.5f) }; }

	/// <summary>The effects child (particles, audio) that plays a fighter's attack, damage and death sounds.</summary>
	public static AudioEffectsComponent Sounds (Transform parent)
	{
		GameObject go = Make ("Effects", parent, typeof(ParticleSystem), typeof(AudioSource));
		var audio = go.AddComponent<AudioEffectsComponent> ();
		audio.attackVocals = Clips ("vocal");
		audio.attackSword = Clips ("swing");
		audio.attackSpecial = Clips ("special");
		audio.damageDefault = Clips ("hit");
		audio.damageHeavy = Clips ("heavy");
		audio.deathSounds = Clips ("death");
		audio.disappearSounds = Clips ("vanish");
		audio.secondaryAudioSource = Make ("Effects2", go.transform, typeof(AudioSource)).GetComponent<AudioSource> ();
		return audio;
	}

	/// <summary>The tower knight's objects and components that the start and the tests read.</summary>
	public class TowerKnight
	{
		public GameObject camera, gameObject, body, sword, hitBox, cameraTarget;
		public AnimationComponent animation;
		public Knight knight;
		public KnightEnergy energy;
		public KnightFocus focus;
		/// <summary>With the Knight set-up only.</summary>
		public KnightHit hit;
		/// <summary>With the KnightController set-up only.</summary>
		public KnightController controller;
		/// <summary>The knight's own audio source, which plays the steps.</summary>
		public AudioSource steps;
	}

	/// <summary>The tower's scene: the knight, the swordsman and the stairs.</summary>
	public class TowerScene
	{
		public TowerKnight knight;
		public EnemyController swordsman;
		public Stairs stairs;
	}

	/// <summary>
	/// The main camera (CameraZoom, CameraShake) and the knight under parent: the Knight set-up
	/// (state holder, KnightInput and KnightControls, moves, attack, energy, block, focus, hit,
	/// stairs); with controller set, the KnightController set-up drives the same object instead of
	/// KnightInput, KnightControls and KnightHit, the Knight disabled. Both objects wake as soon as parent is active
	/// (at once without a parent).
	/// </summary>
	public static TowerKnight BuildKnight (Transform parent, bool controller = false)
	{
		var t = new TowerKnight ();
		GameObject cam = t.camera = Make ("Main Camera", parent);
		cam.SetActive (false);
		cam.AddComponent<Camera> ();
		cam.AddComponent<CameraZoom> ();
		cam.AddComponent<CameraShake> ();
		cam.tag = "MainCamera";
		cam.transform.localPosition = new Vector3 (0, 0, -10);
		cam.GetComponent<CameraZoom> ().zoomSize = 3;
		cam.GetComponent<CameraZoom> ().zoomDuration = 0.5f;

		GameObject k = t.gameObject = Make ("Knight", parent);
		k.SetActive (false);
		k.AddComponent<Rigidbody2D> ();
		t.steps = k.AddComponent<AudioSource> ();
		k.tag = "Player";
		GameObject body = t.body = Make ("Body", k.transform, typeof(Animator), typeof(AnimationComponent));
		t.animation = body.GetComponent<AnimationComponent> ();
		foreach (var f in typeof(AnimationComponent).GetFields ().Where (f => f.FieldType == typeof(AnimationObject)))
			f.SetValue (t.animation, new AnimationObject {
				animationLeft = new RuntimeAnimatorController (f.Name + "L", 0.5f), animationRight = new RuntimeAnimatorController (f.Name + "R", 0.5f) });
		GameObject sword = t.sword = Make ("Sword", k.transform, typeof(Animator), typeof(BoxCollider2D), typeof(SwordColliderComponent));
		sword.tag = "Weapon";
		var swordColliders = sword.GetComponent<SwordColliderComponent> ();
		swordColliders.controllerAttack = Pair ("swordA");
		swordColliders.controllerAttackSecond = Pair ("swordB");
		swordColliders.controllerAttackThird = Pair ("swordC");
		t.hitBox = Make ("PlayerCollision", k.transform, typeof(BoxCollider2D), typeof(SwordComponent));
		t.hitBox.tag = "PlayerCollision";
		// An enemy's weapon meeting the knight's body makes that enemy strike the knight.
		t.hitBox.GetComponent<SwordComponent> ().controller = k;
		t.hitBox.GetComponent<SwordComponent> ().myWeapon = sword;
		GameObject camTarget = t.cameraTarget = Make ("CameraTarget", k.transform);
		camTarget.transform.localPosition = new Vector3 (0, 1, 0);
		AudioEffectsComponent fx = Sounds (k.transform);
		var knight = t.knight = k.AddComponent<Knight> ();
		knight.doTurn = knight.doSlide = true;
		// Where KnightController drives, the Knight is there for KnightFocus's calls only: its focus loop stays off.
		knight.enabled = !controller;
		if (!controller) {
			var input = k.AddComponent<KnightInput> ();
			input.walkHorz = "Horizontal";
			input.walkVert = "Vertical";
			input.run = "Run";
			input.attack = "Fire1";
			input.block = "Fire2";
			input.focus = "Focus";
			input.focusChange = "FocusChange";
			k.AddComponent<KnightControls> ();
		}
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
		anim.knight = t.animation;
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
		var energy = t.energy = k.AddComponent<KnightEnergy> ();
		energy.energyMax = 100;
		energy.energyIncrement = 10;
		energy.energyBlockImpact = 20;
		energy.energyAttack = 10;
		energy.energyAttackCharged = 30;
		energy.energyRoll = 20;
		k.AddComponent<KnightBlock> ().blockIsReadyOnFrame = 0.5f;
		var focus = t.focus = k.AddComponent<KnightFocus> ();
		focus.focusRange = new Vector2 (10, 4);
		focus.cameraTarget = camTarget;
		focus.cameraTargetYOffset = 1;
		if (!controller) {
			var hit = t.hit = k.AddComponent<KnightHit> ();
			hit.hitEffectAmount = 0.5f;
			hit.hitEffectDuration = 0.3f;
			hit.playerHealth = 30;
			hit.healthSprite = Make ("HealthBar", k.transform, typeof(SpriteRenderer), typeof(EnemyHealth)).GetComponent<EnemyHealth> ();
			hit.healthSprite.colorHealth = Color.green;
			hit.healthSprite.colorDeath = Color.red;
		}
		k.AddComponent<KnightStairs> ();
		var steps = k.AddComponent<AudioEffectsMovement> ();
		steps.walkingSounds = Clips ("step");
		steps.runningSounds = Clips ("run");
		steps.stairsUpSounds = Clips ("up");
		steps.stairsDownSounds = Clips ("down");
		if (controller)
			t.controller = AddController (k, swordColliders, fx, steps);
		cam.SetActive (true);
		k.SetActive (true);
		return t;
	}

	/// <summary>The KnightController set-up: the controller with its body, blade and shield
	/// animators, KnightMovement and KnightStateObserver.</summary>
	static KnightController AddController (GameObject k, SwordColliderComponent sword, AudioEffectsComponent fx, AudioEffectsMovement steps)
	{
		var ctl = k.AddComponent<KnightController> ();
		CombatComponent Part (string n)
		{
			var c = Make (n, k.transform, typeof(Animator), typeof(CombatComponent)).GetComponent<CombatComponent> ();
			foreach (var f in typeof(CombatComponent).GetFields ().Where (f => f.FieldType == typeof(RuntimeAnimatorController[])))
				f.SetValue (c, Pair (n + "." + f.Name.Substring (10)));
			return c;
		}
		ctl.knight = Part ("CBody");
		ctl.sword = Part ("Blade");
		ctl.shield = Part ("Shield");
		ctl.swordCollider = sword;
		ctl.audioController = fx;
		ctl.glideEffect = fx.GetComponent<ParticleSystem> ();
		ctl.chargeSwordEffect = Make ("ChargeFx", k.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem> ();
		ctl.inputAttack = "Fire1";
		ctl.inputBlock = "Fire2";
		ctl.inputStepBack = "Jump";
		ctl.inputFocus = "Focus";
		ctl.inputChooseEnemy = "FocusChange";
		ctl.animationPauseFrame = ctl.blockIsReadyOnFrame = ctl.chargeFrameToHold = 0.5f;
		ctl.attackEndWaitTime = ctl.chargeRecoveryTime = ctl.glideDuration = 0.1f;
		ctl.comboMin = 0.3f;
		ctl.comboMax = 0.9f;
		ctl.fastForwardSpeed = 2;
		ctl.glideAmount = 0.2f;
		ctl.stepBackAmount = 1;
		ctl.stepBackDuration = ctl.hitEffectDuration = ctl.chargeMinHoldTime = 0.3f;
		ctl.hitEffectAmount = 0.5f;
		ctl.playerHealth = 30;
		ctl.playerAttackDamage = 10;
		ctl.playerComboMidDamage = 15;
		ctl.playerComboLastDamage = 25;
		ctl.chargeMaxDamage = 50;
		ctl.chargeDamageIncrement = 20;
		ctl.rollAmount = 2;
		ctl.rollDuration = 0.4f;
		ctl.deathAnimationDuration = 1;
		var kmove = k.AddComponent<KnightMovement> ();
		kmove.playerController = ctl;
		kmove.audioController = steps;
		kmove.inputRun = "Run";
		kmove.speed = 2;
		kmove.focusSpeed = 1;
		kmove.runningSpeed = 5;
		kmove.stairsSpeed = 1.5f;
		k.AddComponent<KnightStateObserver> ();
		return ctl;
	}

	/// <summary>
	/// The swordsman under parent at x: the controller on the root, the animation child with its
	/// axe (tagged Weapon), the body (tagged Enemy) whose SwordComponent takes the knight's sword,
	/// the effects and the health bar; its waypoints at the given x under parent. It wakes as soon
	/// as parent is active (at once without a parent).
	/// </summary>
	public static EnemyController BuildSwordsman (Transform parent, float x, params float[] waypoints)
	{
		GameObject foe = Make ("Swordsman", parent);
		foe.SetActive (false);
		foe.transform.localPosition = new Vector3 (x, 0, 0);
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
		Make ("Health", foe.transform, typeof(SpriteRenderer), typeof(EnemyHealth));
		enemy.audioController = Sounds (foe.transform);
		enemy.waypoints = waypoints.Select (w => { GameObject g = Make ("Waypoint" + w, parent); g.transform.localPosition = new Vector3 (w, 0, 0); return g; }).ToArray ();
		foe.SetActive (true);
		return enemy;
	}

	/// <summary>The tower: the knight, a swordsman patrolling between two waypoints, and stairs.</summary>
	public static TowerScene BuildTower ()
	{
		GameObject root = Make ("Tower", null);
		root.SetActive (false);
		var scene = new TowerScene { knight = BuildKnight (root.transform), swordsman = BuildSwordsman (root.transform, 6, 4, 8) };
		scene.swordsman.health = 30;

		GameObject stairs = Trigger ("stairs", root.transform, typeof(Stairs));
		stairs.transform.localPosition = new Vector3 (-3, 0, 0);
		scene.stairs = stairs.GetComponent<Stairs> ();
		scene.stairs.nextWaypoint = Make ("StairsTop", root.transform).transform;
		scene.stairs.nextWaypoint.localPosition = new Vector3 (-6, 3, 0);
		root.SetActive (true);
		return scene;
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
		TowerScene scene = BuildTower ();
		GameObject k = scene.knight.gameObject, foe = scene.swordsman.gameObject;
		Knight knight = scene.knight.knight;
		KnightHit hit = scene.knight.hit;
		KnightEnergy energy = scene.knight.energy;
		EnemyController enemy = scene.swordsman;

		return () => "knight=" + F (k.transform.position.x) + "," + F (k.transform.position.y) + " busy=" + knight.isBusy + " walking=" + knight.isWalking
			+ " running=" + knight.isRunning + " attacking=" + knight.isAttacking + " blocking=" + knight.isBlocking + " focused=" + knight.isFocused
			+ " stairs=" + knight.isWalkingStairs + " hit=" + knight.isBeingHit + " dying=" + knight.isDying
			+ " health=" + F (hit.currentHealth) + " energy=" + F (energy.GetEnergyLevel ())
			+ (enemy && enemy.gameObject.activeInHierarchy ? " swordsman=" + F (foe.transform.position.x) + " health=" + F (enemy.health) : " swordsman=gone")
			+ " level=" + Application.loadedLevelName;
	}
}
