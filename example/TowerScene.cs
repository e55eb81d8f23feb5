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
