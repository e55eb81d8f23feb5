/*
 * Drives the boss, tower, music and scene-flow behaviours through the Host's simulated frames,
 * messages and clock, then checks the animator bools, active flags, positions, health values and
 * log lines they leave. BossScene and TowerScene build whole wired scenes under an inactive root,
 * switch it on and step one frame, so each test starts from a settled state. Their Hit helpers
 * send OnTriggerEnter2D with the weapon-tagged sword collider. Timing rests on the equal min and
 * max waits set in those builders, so each Host.Run length lands just past one wait, and
 * animation-event callbacks are sent by hand in the order the animations would fire them.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The player's side in the boss scenes: its weapon hits what it touches for the given damage and it keeps what hit it.</summary>
public class TowerSword : MonoBehaviour, ICombatable
{
	/// <summary>
	/// Read at the moment of each HitOpponent call, so TowerScene.Hit can change the damage of the
	/// next hit by writing this field first.
	/// </summary>
	public int damage = 5;
	/// <summary>
	/// A running sum of the damage received, not a count of hits: one hit from a shadow with damage
	/// 1 makes it 1, and two such hits would make it 2.
	/// </summary>
	public int hitsTaken;
	/// <summary>
	/// The opponent must carry an ICombatable component, because the cast result is used at once.
	/// The hit always goes out as a light hit (isHeavy false), with this object as the attacker.
	/// </summary>
	public void HitOpponent (GameObject opponent) { ((ICombatable)opponent.GetComponent (typeof(ICombatable))).WasHit (gameObject, damage, false); }
	/// <summary>
	/// The isHeavy flag and the attacker are ignored; only the damage is added to the sum.
	/// </summary>
	public void WasHit (GameObject opponent, int damage, bool isHeavy) { hitsTaken += damage; }
}

/// <summary>
/// Each fact builds its own scene, because the SceneTest base resets the Host before and after
/// every test and fixes the random seed at 1.
/// </summary>
public class TowerTests : SceneTest
{
	/// <summary>
	/// T is appended after the extra component types, so the extras are added to the new object
	/// first. Only the T component is returned, for example Add&lt;BossBody&gt;("Body", parent,
	/// typeof(Animator)) gives the BossBody of an object that also carries an Animator.
	/// </summary>
	static T Add<T> (string name, Transform parent, params Type[] more) where T : Component
	{
		return Make (name, parent, more.Concat (new[] { typeof(T) }).ToArray ()).GetComponent<T> ();
	}

	/// <summary>
	/// Assumes the component's object has an Animator; the animator helpers below read through
	/// this.
	/// </summary>
	static Animator AnimOf (Component c) { return c.GetComponent<Animator> (); }

	/// <summary>
	/// A trigger is read as a bool, so it stays true once set until something resets it. That is
	/// why T11 calls ResetTrigger before waiting for a second grab.
	/// </summary>
	static bool Triggered (Component c, string trigger) { return AnimOf (c).GetBool (trigger); }

	/// <summary>No error but the knight rig's own reports of the parts the boss never reaches.</summary>
	static void NoErrors () { Assert.DoesNotContain (Host.Log, l => l.StartsWith ("Error: ") && !l.ToLower ().Contains ("not found!") || l.Contains ("Exception")); }

	/// <summary>The knight as far as the boss parts reach it: state, animation (idle and death controllers) and hit.</summary>
	static GameObject Knight (Transform parent)
	{
		// Carries the state, animation and hit components, with a Rigidbody2D whose gravityScale
		// T13 later checks.
		var knight = Make ("Player", parent, typeof(Rigidbody2D), typeof(Knight), typeof(KnightAnimation), typeof(KnightHit));
		// The body carries both the Animator and the AnimationComponent that the KnightAnimation
		// drives.
		var body = Add<AnimationComponent> ("KnightBody", knight.transform, typeof(Animator));
		// The same controller instance serves both facing sides, so the direction never changes
		// which clip plays.
		body.idle = new AnimationObject { animationLeft = new RuntimeAnimatorController ("idle"), animationRight = new RuntimeAnimatorController ("idle") };
		// The death controller is built with a second argument of 2, unlike idle.
		body.death = new AnimationObject { animationLeft = new RuntimeAnimatorController ("death", 2), animationRight = new RuntimeAnimatorController ("death", 2) };
		knight.GetComponent<KnightAnimation> ().knight = body;
		// With knight set to true, BossScene uses this rig as the player, so it gets a health
		// value as well.
		knight.GetComponent<KnightHit> ().playerHealth = 10;
		return knight;
	}

	/// <summary>The first boss scene: boss with one body, head, a hand under its holder, two portals with a shadow prefab, rocks and a player with a sword.</summary>
	class BossScene
	{
		/// <summary>
		/// The root stays inactive while it is wired; player is either the knight rig or a bare
		/// object with a TowerSword.
		/// </summary>
		public GameObject root, player;
		public Collider2D sword, playerBody;
		public Boss boss;
		public BossBody body;
		public BossHead head;
		public BossHand hand;
		public BossHandCollider handCollider;
		public ShadowPortalsController portals;
		public ShadowPortal left, right;
		public RayCharge charge;
		public BossRay ray;
		public CrystalRays crystalRays;
		public RocksSpawner rocks;

		/// <summary>
		/// With knight true, the player is the full knight rig instead of a TowerSword; phase is
		/// stored on the boss before activation, so the boss starts in that phase.
		/// </summary>
		public BossScene (bool knight = false, Boss.BossPhase phase = Boss.BossPhase.FIRST)
		{
			root = new GameObject ("Scene");
			// Kept inactive until every reference below is assigned, so no behaviour wakes up with
			// a missing field.
			root.SetActive (false);
			Make ("Camera", root.transform, typeof(Camera), typeof(CameraShake)).tag = "MainCamera";
			var prefabs = Make ("Prefabs", root.transform);
			// The prefab holder is inactive, so the shadow and rock templates never run
			// themselves; only the copies made from them do. FindObjectsOfType and
			// FindGameObjectsWithTag skip inactive objects, which keeps the templates out of the
			// counts the tests make.
			prefabs.SetActive (false);
			// When the knight rig is used, the player gets no TowerSword of its own, so shadow
			// hits land on the knight's own hit component instead.
			player = knight ? Knight (root.transform) : Make ("Player", root.transform, typeof(TowerSword));
			player.tag = "Player";
			// The sword collider is the object passed in every Hit; the TowerSword on it sets the
			// damage of that hit.
			sword = Add<BoxCollider2D> ("Sword", player.transform, typeof(TowerSword));
			sword.tag = "Weapon";
			playerBody = Add<BoxCollider2D> ("PlayerBody", player.transform);
			boss = Add<Boss> ("Boss", root.transform);
			body = Add<BossBody> ("Body", boss.transform, typeof(Animator));
			head = Add<BossHead> ("Head", boss.transform, typeof(Animator));
			// The hand sits one level lower than the body and head, under its own holder object.
			hand = Add<BossHand> ("Hand", Make ("HandHolder", boss.transform).transform, typeof(Animator));
			handCollider = Add<BossHandCollider> ("HandCollider", hand.transform, typeof(PolygonCollider2D));
			portals = Add<ShadowPortalsController> ("Portals", root.transform);
			var shadow = Add<Shadow> ("Shadow", prefabs.transform, typeof(Animator));
			// Speed 2 makes a spawned shadow move within one frame, which T11 checks by comparing
			// x before and after a frame.
			shadow.speed = 2;
			shadow.damage = 1;
			foreach (bool isLeft in new[] { true, false }) {
				var portal = Add<ShadowPortal> (isLeft ? "PortalLeft" : "PortalRight", portals.transform, typeof(Animator));
				Make ("Spawn", portal.transform);
				portal.gameObject.SetActive (false);
				portal.controller = portals;
				portal.shadow = shadow.gameObject;
				// Equal min and max make the first shadow appear exactly 1 s after SummonDone, so
				// T11 expects two shadows, one per portal, after 1.1 s.
				portal.shadowWaitMin = portal.shadowWaitMax = 1;
				// With 1 damage per hit, the Portals test expects two hits to leave a portal up
				// and the third to make it hide.
				portal.health = 2;
				// The loop runs once for each side, so left and right both get a portal with the
				// same settings.
				if (isLeft) left = portal; else right = portal;
			}
			portals.portalLeft = left;
			portals.portalRight = right;
			portals.boss = boss;
			// All three boss parts report to the same Boss.
			body.boss = head.boss = hand.boss = boss;
			body.mainBody = true;
			hand.player = player;
			// Health 10 with break damage 4 sets the outcomes checked by the BossHand theory. A
			// 4-damage hit gives "hit", 5 gives the angry portals, 10 takes the hand to 0 and
			// moves the boss to the second phase, and no hit leads to a crush.
			hand.health = 10;
			hand.breakDamageMin = 4;
			// The grab lasts 5 s, so in the theory 4 s plus 1.1 s without a hit runs past it and
			// ends in the crush.
			hand.grabDuration = 5;
			handCollider.bossHand = hand;
			charge = Add<RayCharge> ("Charge", head.transform, typeof(Animator));
			ray = Add<BossRay> ("Ray", head.transform, typeof(Animator));
			// Charge and ray start hidden; T12 expects them to be shown only during the angry-ray
			// attack.
			charge.gameObject.SetActive (false);
			ray.gameObject.SetActive (false);
			charge.bossHead = ray.bossHead = head;
			crystalRays = Add<CrystalRays> ("CrystalRays", root.transform);
			crystalRays.head = head;
			crystalRays.rayLeft = Add<ParticleSystem> ("RayLeft", crystalRays.transform);
			crystalRays.rayRight = Add<ParticleSystem> ("RayRight", crystalRays.transform);
			// Each crystal ray is switched off 1 s after it starts, which T12 checks with waits of
			// 0.5 s and 0.6 s.
			crystalRays.waitTime = 1;
			head.crystalRays = crystalRays;
			head.rayCharge = charge;
			head.ray = ray;
			// A ground limit of 100 is never reached by 5-damage hits, so only the 3 s ground time
			// ends a head-down phase in T12.
			head.groundMaxDamage = 100;
			head.groundMaxTime = 3;
			rocks = Add<RocksSpawner> ("Rocks", root.transform, typeof(BoxCollider2D));
			// A 20-wide spawn box centred at the origin spans x from -10 to 10, the range the
			// RocksSpawner test checks.
			rocks.GetComponent<BoxCollider2D> ().size = new Vector2 (20, 1);
			var rock = Make ("RockRoot", prefabs.transform);
			var rockBody = Add<Rock> ("Rock", rock.transform);
			rockBody.tag = "Rock";
			rocks.rock = rock;
			// Three rocks, each after a fixed 0.5 s, so the tests count exactly 3 rocks after
			// running 0.6 s.
			rocks.rocksMin = rocks.rocksMax = 3;
			rocks.minTime = rocks.maxTime = 0.5f;
			var sweep = Add<RocksAreaSweep> ("Sweep", root.transform, typeof(BoxCollider2D));
			sweep.sweepWaitMin = sweep.sweepWaitMax = 2;
			boss.player = player;
			boss.crystal = Make ("Crystal", root.transform);
			boss.leftPosition = Make ("LeftPosition", root.transform);
			// The reposition target; T12 expects the boss at x = -10 after RepositionDone, with a
			// negative x scale.
			boss.leftPosition.transform.position = new Vector3 (-10, 0, 0);
			boss.portals = portals;
			boss.rocks = rocks;
			boss.rocksAreaSweep = sweep;
			boss.head = head;
			boss.hand = hand;
			boss.body = new[] { body };
			// T11 waits 2.1 s after building the scene before it expects the first grab, not just
			// the 1 s idle wait.
			boss.idleWaitMin = boss.idleWaitMax = 1;
			// The Portals test runs 5.1 s after AngryDone to get past this 5 s window. After that,
			// destroyed portals no longer log "Portals Destroyed".
			boss.portalsWaitMin = boss.portalsWaitMax = 5;
			boss.health = 10;
			boss.currentPhase = phase;
			root.SetActive (true);
			// One frame after activation lets the behaviours run their first update before the
			// test's clock starts.
			Host.Frame ();
		}

		/// <summary>
		/// Damage comes from the sword's TowerSword, 5 unless a test has changed it.
		/// </summary>
		public void Hit (Component target) { Host.Send (target.gameObject, "OnTriggerEnter2D", sword); }
	}

	[Fact]
	public void T11_BossFirstPhase ()
	{
		// The default scene has no knight and starts in the first phase.
		var s = new BossScene ();
		// Waits past the idle time until the body starts a grab.
		Host.Run (2.1f);
		Assert.True (Triggered (s.body, "grab"));
		// Body, then hand: the test expects the hand's grab trigger only after the body's
		// GrabDone.
		Host.Send (s.body.gameObject, "GrabDone");
		Assert.True (Triggered (s.hand, "grab"));
		Host.Send (s.hand.gameObject, "GrabDone");
		Host.Run (1);
		// 5 damage is above the hand's break damage of 4 but leaves it at 5 of 10 health, so the
		// test expects a break and the angry portal attack instead of a phase change.
		s.Hit (s.handCollider);
		Assert.True (Triggered (s.hand, "break"));
		Assert.True (Triggered (s.body, "angry") && Triggered (s.head, "angry"));
		// The portals are expected to open only after the body's angry animation reports done.
		Host.Send (s.body.gameObject, "AngryDone");
		Assert.True (s.left.gameObject.activeSelf && s.right.gameObject.activeSelf);
		Host.Send (s.left.gameObject, "SummonDone");
		Host.Send (s.right.gameObject, "SummonDone");
		// Portal shadow waits are 1 s, so 1.1 s after SummonDone each portal has spawned one
		// shadow.
		Host.Run (1.1f);
		var shadows = UnityEngine.Object.FindObjectsOfType (typeof(Shadow)).Cast<Shadow> ().ToArray ();
		Assert.Equal (2, shadows.Length);
		float x = shadows [0].transform.position.x;
		Host.Frame ();
		Assert.NotEqual (x, shadows [0].transform.position.x);
		// Touching the player body makes the shadow deal its damage of 1 to the player's
		// TowerSword.
		Host.Send (shadows [0].gameObject, "OnTriggerEnter2D", s.playerBody);
		Assert.Equal (1, s.player.GetComponent<TowerSword> ().hitsTaken);
		Host.Send (shadows [0].gameObject, "HitDone");
		Host.Frame ();
		// A destroyed Unity object compares as false, so this checks that HitDone plus one frame
		// removed the shadow.
		Assert.False (shadows [0]);
		foreach (var portal in new[] { s.left, s.right }) {
			// Three hits of 5 on a portal with health 2, and the test then expects the hide
			// trigger.
			for (int i = 0; i < 3; i++)
				s.Hit (portal);
			Assert.True (Triggered (portal, "hide"));
			Host.Send (portal.gameObject, "DisappearDone");
		}
		Assert.False (s.left.gameObject.activeSelf || s.right.gameObject.activeSelf);
		// Both portals gone during the wait is what sends the boss back to idle.
		Assert.Contains (Host.Log, l => l.EndsWith ("Portals Destroyed. Back to Idle"));
		// The first grab trigger is still read as set, so it is cleared before the test checks for
		// a new grab.
		AnimOf (s.body).ResetTrigger ("grab");
		Host.Run (2.1f);
		Assert.True (Triggered (s.body, "grab"));
		Host.Send (s.body.gameObject, "GrabDone");
		Host.Send (s.hand.gameObject, "GrabDone");
		// A second 5-damage break hit brings the hand from 5 to 0, which the test expects to move
		// the boss into the second phase.
		s.Hit (s.handCollider);
		Assert.Equal (Boss.BossPhase.SECOND, s.boss.currentPhase);
		NoErrors ();
	}

	[Fact]
	public void T12_BossSecondPhase ()
	{
		// Built straight into the second phase, with no knight.
		var s = new BossScene (false, Boss.BossPhase.SECOND);
		// The crystal is added after the scene is already active, with two hits to break and 1 s
		// until it switches off.
		var crystal = Add<CrystalsComponent> ("CrystalRock", s.root.transform, typeof(Animator));
		crystal.hitMax = 2;
		crystal.timeToDeactivate = 1;
		Host.Run (1.1f);
		// After the 1 s idle wait, the second phase is expected to reposition with bodyFront
		// false.
		Assert.True (AnimOf (s.body).GetBool ("bodyFront") == false && Triggered (s.body, "reposition"));
		// The true argument is passed along with the message to the body.
		Host.Send (s.body.gameObject, "RepositionDone", true);
		Host.Frame ();
		Assert.Equal (-10, s.boss.transform.position.x);
		// A negative x scale shows the boss turned to face the other way at the left position.
		Assert.True (s.boss.transform.localScale.x < 0);
		Host.Send (s.body.gameObject, "RepositionStarted");
		// 1.6 s after the reposition started, the head is expected to charge its angry ray.
		Host.Run (1.6f);
		Assert.True (Triggered (s.head, "angryRay") && s.charge.gameObject.activeSelf && Triggered (s.charge, "charge"));
		Host.Send (s.charge.gameObject, "ChargeDone");
		Assert.True (s.ray.gameObject.activeSelf && Triggered (s.ray, "ray"));
		// The ray hides itself on RayDone and the left crystal ray starts, with a 1 s wait before
		// it switches off.
		Host.Send (s.ray.gameObject, "RayDone");
		Assert.False (s.ray.gameObject.activeSelf);
		Assert.True (s.crystalRays.rayLeft.gameObject.activeSelf);
		// A ray on the right before the left crystal ray has hit: each wait switches off its own ray.
		s.boss.StartCoroutine (s.head.AngryRay (false));
		Host.Run (0.6f);
		Host.Send (s.charge.gameObject, "ChargeDone");
		Host.Send (s.ray.gameObject, "RayDone");
		// 1.1 s after the left crystal ray started, only the right one, started 0.6 s ago, is
		// expected to still be on.
		Host.Run (0.5f);
		Assert.False (s.crystalRays.rayLeft.gameObject.activeSelf);
		Assert.True (s.crystalRays.rayRight.gameObject.activeSelf);
		Host.Run (0.6f);
		Assert.False (s.crystalRays.rayRight.gameObject.activeSelf);
		Assert.True (Triggered (s.head, "hit") && Triggered (s.body, "hit"));
		Host.Send (s.body.gameObject, "HitDone");
		Assert.True (Triggered (s.head, "down"));
		s.Hit (s.head);
		// A hit before HeadGround is expected not to touch the boss's health of 10.
		Assert.Equal (10, s.boss.healthCurrent);
		Host.Send (s.head.gameObject, "HeadGround");
		s.Hit (s.head);
		// Once the head is on the ground, a 5-damage hit takes the boss from 10 to 5.
		Assert.Equal (5, s.boss.healthCurrent);
		// Past the 3 s ground time, head and body are expected to rise.
		Host.Run (3.1f);
		Assert.True (Triggered (s.head, "up") && Triggered (s.body, "up"));
		Host.Run (0.6f);
		// After rising, the rocks fall: three after 0.6 s, then none 1.5 s later, with the hand
		// sweeping.
		Assert.Equal (3, GameObject.FindGameObjectsWithTag ("Rock").Length);
		Host.Run (1.5f);
		Assert.Empty (GameObject.FindGameObjectsWithTag ("Rock"));
		Assert.True (Triggered (s.hand, "sweep"));
		s.Hit (crystal);
		// Two hits reach the crystal's hitMax of 2 and break it; 1.1 s later it has switched off
		// after its 1 s timeToDeactivate.
		s.Hit (crystal);
		Assert.True (Triggered (crystal, "broken"));
		Host.Run (1.1f);
		Assert.False (crystal.gameObject.activeSelf);
		Host.Send (s.head.gameObject, "HeadGround");
		// With the boss at 5 health, this 5-damage hit on the grounded head leaves 0 and the death
		// trigger is expected.
		s.Hit (s.head);
		Assert.True (Triggered (s.body, "death"));
		// The dead boss stays down once the ground time has passed.
		int dead = Host.Log.Count;
		Host.Run (3.1f);
		// No new log lines after the 3 s ground time means the dead boss starts no rise or attack.
		Assert.Equal (dead, Host.Log.Count);
		NoErrors ();
	}

	/// <summary>The tower: the knight, the left hand (attacks) and the right hand (fingers), the rocks, the stand trigger and the foot.</summary>
	class TowerScene
	{
		/// <summary>
		/// stairs is kept so T13 can check that the stand trigger hides it.
		/// </summary>
		public GameObject root, player, stairs;
		public Collider2D sword, playerBody;
		public BossLeftHand left;
		public BossLeftHandAnimation leftAnim;
		public BossRightHand right;
		public BossRightHandAnimation rightAnim;
		public BossRightHandCollider rightCollider;
		public BossHandStandTrigger stand;
		public BossFoot foot;
		public BossFootCollider footCollider;
		public RocksSpawner rocks;

		/// <summary>
		/// fingersLost removes fingers from the four-finger hand. chance sets both follow-up smash
		/// chances, on a scale where 100 always passes and -5 never passes in the theory. footBreak
		/// sets the foot's break damage.
		/// </summary>
		public TowerScene (int fingersLost = 0, float chance = 100, int footBreak = 100)
		{
			root = new GameObject ("Tower");
			root.SetActive (false);
			Make ("Camera", root.transform, typeof(Camera), typeof(CameraShake)).tag = "MainCamera";
			var prefabs = Make ("Prefabs", root.transform);
			prefabs.SetActive (false);
			player = Knight (root.transform);
			player.tag = "Player";
			// The knight stands at x = 10; T13 expects the smash to move the left hand to x = 8,
			// which with the smash collider's offset of 2 lines the collider up with the knight.
			player.transform.position = new Vector3 (10, 0, 0);
			// The player's own collider serves as its body here, unlike BossScene's separate child
			// collider.
			playerBody = player.AddComponent<BoxCollider2D> ();
			sword = Add<BoxCollider2D> ("Sword", player.transform, typeof(TowerSword));
			sword.tag = "Weapon";
			rocks = Add<RocksSpawner> ("Rocks", root.transform, typeof(BoxCollider2D));
			rocks.GetComponent<BoxCollider2D> ().size = new Vector2 (20, 1);
			var rock = Make ("RockRoot", prefabs.transform);
			var rockBody = Add<RockDestroyable> ("Rock", rock.transform);
			rockBody.tag = "Rock";
			// Each rock prefab carries a shadow as its first child; T13 expects the area sweep to
			// hide it.
			rockBody.rockShadow = Make ("RockShadow", rockBody.transform);
			rockBody.rotationSpeedMin = rockBody.rotationSpeedMax = 1;
			rocks.rock = rock;
			rocks.rocksMin = rocks.rocksMax = 3;
			rocks.minTime = rocks.maxTime = 0.5f;
			var sweep = Add<RocksAreaSweep> ("Sweep", root.transform, typeof(BoxCollider2D));
			// A 30-wide sweep box covers the whole 20-wide rock span.
			sweep.GetComponent<BoxCollider2D> ().size = new Vector2 (30, 1);
			sweep.sweepWaitMin = sweep.sweepWaitMax = 1;
			// The sweep waits 1 s and lasts 1 s; T13 expects every rock gone within 1.5 s of the
			// sweep callback.
			sweep.sweepDurationMin = sweep.sweepDurationMax = 1;
			right = Add<BossRightHand> ("RightHand", root.transform);
			rightAnim = Add<BossRightHandAnimation> ("RightHandAnim", right.transform, typeof(Animator));
			rightCollider = Add<BossRightHandCollider> ("RightHandCollider", right.transform, typeof(BoxCollider2D));
			rightCollider.hand = right;
			right.handAnimation = rightAnim;
			// Health 100 with break damage 4; T13 ends at 85, because only one 5-damage hit of
			// each finger-loss pair is expected to count across the three losses.
			right.health = 100;
			right.breakDamageMin = 4;
			// Builds 4 - fingersLost fingers, so fingersLost 3 leaves one finger, which LeftHand
			// theory expects to end in the "fall" attack.
			right.fingers = Enumerable.Range (0, 4 - fingersLost).Select (i => Add<BossRightHandFinger> ("Finger" + i, right.transform)).ToArray ();
			foreach (var finger in right.fingers)
				finger.fingerParts = new[] { Add<Animator> ("Part", finger.transform) };
			left = Add<BossLeftHand> ("LeftHand", root.transform);
			leftAnim = Add<BossLeftHandAnimation> ("LeftHandAnim", left.transform, typeof(Animator));
			left.smashCollider = Make ("SmashCollider", left.transform);
			left.smashCollider.transform.localPosition = new Vector3 (2, 0, 0);
			left.smashColliderLimit = Make ("SmashLimit", root.transform);
			// The limit sits at x = -5, to the left of the hand's start at x = 0.
			left.smashColliderLimit.transform.position = new Vector3 (-5, 0, 0);
			left.handAnimation = leftAnim;
			// The two hands hold references to each other.
			left.handRigth = right;
			right.handLeft = left;
			left.smashSpeed = 10;
			// The first attack comes after 1 s, and the later attacks after 3 s, so the theory's
			// 3.1 s run reaches the choice of attack.
			left.firstAttackWaitMin = left.firstAttackWaitMax = 1;
			left.secondAttackWaitMin = left.secondAttackWaitMax = left.thirdAttackWaitMin = left.thirdAttackWaitMax = 3;
			left.secondSmashChance = left.thirdSmashChance = chance;
			// A fixed follow time of 1 s, after which T13 expects the hand at x = 8, then
			// SmashPause freezes the animator for about 1.5 s.
			left.smashFollowMin = left.smashFollowMax = 1;
			left.smashWaitMin = left.smashWaitMax = 0.5f;
			left.rocksSpawner = rocks;
			left.rocksAreaSweep = sweep;
			stand = Add<BossHandStandTrigger> ("StandTrigger", left.transform, typeof(BoxCollider2D));
			stand.handLeft = left;
			stand.stairs = stairs = Make ("Stairs", root.transform);
			stand.secondFloorCollider = Add<BoxCollider2D> ("SecondFloor", root.transform);
			stand.secondFloorCollider.enabled = false;
			left.handStandTrigger = stand;
			foot = Add<BossFoot> ("Foot", root.transform, typeof(Animator));
			footCollider = Add<BossFootCollider> ("FootCollider", foot.transform, typeof(BoxCollider2D));
			footCollider.controller = foot.gameObject;
			foot.health = 20;
			foot.breakDamageMin = footBreak;
			foot.climbMinTime = foot.climbMaxTime = 3;
			// 100 makes each foot action always eligible, so only the foot's health decides which
			// one plays.
			foot.kickChance = foot.shakeChance = foot.stepOnChance = 100;
			// Every action waits 1 s, so the tests check the action 1.1 s after AnimationHitDone.
			foot.kickWaitMin = foot.kickWaitMax = foot.shakeWaitMin = foot.shakeWaitMax = foot.stepOnWaitMin = foot.stepOnWaitMax = 1;
			foot.rocksSpawner = rocks;
			root.SetActive (true);
			Host.Frame ();
		}

		/// <summary>
		/// Writes the damage onto the sword before sending, so every Hit call sets its own damage,
		/// 5 by default.
		/// </summary>
		public void Hit (Component target, int damage = 5)
		{
			sword.GetComponent<TowerSword> ().damage = damage;
			Host.Send (target.gameObject, "OnTriggerEnter2D", sword);
		}
	}

	[Fact]
	public void T13_TowerHandsAndFoot ()
	{
		var s = new TowerScene ();
		// 1.1 s gets past the left hand's 1 s first wait; with all four fingers it hits the tower.
		Host.Run (1.1f);
		Assert.True (Triggered (s.leftAnim, "hitTower"));
		// Sending the rock callback before HitTowerDone starts the spawner's 0.5 s rock wait.
		Host.Send (s.leftAnim.gameObject, "SpawnRocksCallback");
		Host.Send (s.leftAnim.gameObject, "HitTowerDone");
		Host.Run (0.6f);
		var rocks = GameObject.FindGameObjectsWithTag ("Rock");
		Assert.Equal (3, rocks.Length);
		Host.Run (0.5f);
		Assert.True (Triggered (s.leftAnim, "shoo"));
		float x = rocks [0].transform.root.position.x;
		Host.Send (s.leftAnim.gameObject, "AreaSweepCallback");
		// The area sweep hides each rock's first child, its shadow.
		Assert.False (rocks [0].transform.GetChild (0).gameObject.activeSelf);
		Host.Run (0.5f);
		// The rock roots are expected to move left by more than 1 unit in 0.5 s.
		Assert.True (rocks [0].transform.root.position.x < x - 1);
		Host.Run (1);
		Assert.Empty (GameObject.FindGameObjectsWithTag ("Rock"));
		Host.Send (s.leftAnim.gameObject, "SweepDone");
		Assert.True (s.left.IsIdle ());
		// Fingers: a break hit makes the idle left hand smash; the callback takes the finger.
		for (int lost = 1; lost <= 3; lost++) {
			// The first hit breaks a finger and sets the smash; the second arrives while the
			// finger is being lost.
			s.Hit (s.rightCollider);
			Assert.True (AnimOf (s.rightAnim).GetBool ("loseFinger") && Triggered (s.leftAnim, "smash"));
			s.Hit (s.rightCollider);
			Host.Send (s.rightAnim.gameObject, "LoseAFingerCallback");
			// The callback removes one finger per loop, in order, so fingers[lost - 1] is the one
			// switched off.
			Assert.Equal (4 - lost, s.right.GetFingersLeft ());
			Assert.False (s.right.fingers [lost - 1].gameObject.activeSelf);
			Host.Run (1);
			Assert.Equal (8, s.left.transform.position.x, 3);
			Host.Send (s.leftAnim.gameObject, "SmashPause");
			// SmashPause holds the left hand's animator at speed 0, and 1.6 s later the test
			// expects speed 1 again.
			Assert.Equal (0, AnimOf (s.leftAnim).speed);
			Host.Run (1.6f);
			Assert.Equal (1, AnimOf (s.leftAnim).speed);
			Host.Send (s.leftAnim.gameObject, "SmashDone");
			Host.Run (1);
			// After SmashDone the hand is expected back at x = 0.
			Assert.Equal (0, s.left.transform.position.x, 3);
		}
		Assert.Equal (85, s.right.healthCurrent);
		// With one finger left, the left hand falls.
		Assert.True (Triggered (s.leftAnim, "fall"));
		// The fallen hand carries the knight up to the second floor.
		Host.Send (s.stand.gameObject, "OnTriggerEnter2D", s.playerBody);
		// The knight is parented to the stand while the hand carries it up.
		Assert.Same (s.stand.transform, s.player.transform.parent);
		Assert.True (s.player.GetComponent<Knight> ().isBusy && !s.stairs.activeSelf && Triggered (s.leftAnim, "goingUp"));
		Host.Send (s.leftAnim.gameObject, "GoingUpDone");
		Assert.Null (s.player.transform.parent);
		Assert.True (s.stand.secondFloorCollider.enabled && !s.player.GetComponent<Knight> ().isBusy && !s.stand.gameObject.activeSelf);
		// After the climb the knight's gravityScale is expected to be 5.
		Assert.Equal (5, s.player.GetComponent<Rigidbody2D> ().gravityScale);
		// The foot climbs, takes hits and answers with an action.
		Assert.True (Triggered (s.foot, "climb"));
		s.Hit (s.footCollider);
		// 5 damage is below the foot's default break damage of 100, so a hit is expected.
		Assert.True (Triggered (s.foot, "hit"));
		Host.Send (s.foot.gameObject, "AnimationHitDone");
		Host.Run (1.1f);
		// The foot at 15 of 20 health is expected to shake, not kick.
		Assert.True (Triggered (s.foot, "shake") && s.foot.isKicking == false);
		Host.Send (s.foot.gameObject, "DoCameraShake");
		Host.Send (s.foot.gameObject, "DoRocks");
		Host.Send (s.foot.gameObject, "Idle");
		// After Idle, the climb time of 3 s passes and the foot climbs again.
		Host.Run (3.1f);
		Assert.True (Triggered (s.foot, "climb"));
		// The right hand's own attack starts when something enters while it deals damage.
		var handRight = Add<BossHandRight> ("HandRight", s.root.transform, typeof(Animator), typeof(BoxCollider2D));
		// Set by hand, so the entering player body is what starts the attack.
		handRight.doingDamage = true;
		Host.Send (handRight.gameObject, "OnTriggerEnter2D", s.playerBody);
		Assert.True (Triggered (handRight, "attack"));
		NoErrors ();
	}

	[Fact]
	public void T14_TowerEnding ()
	{
		// Builds the ending scene by hand: knight parts, the activator, sky and boss animators,
		// ending music and the arcade minigame.
		var root = new GameObject ("Tower");
		root.SetActive (false);
		var prefabs = Make ("Prefabs", root.transform);
		prefabs.SetActive (false);
		var cam = Make ("Camera", root.transform, typeof(Camera), typeof(CameraShake));
		cam.tag = "MainCamera";
		var fade = Add<Animator> ("Fade", cam.transform);
		var tower = Make ("TowerParent", root.transform);
		var knight = Make ("Knight", tower.transform, typeof(Animator));
		var parts = Make ("KnightParts", tower.transform, typeof(KnightInput), typeof(KnightAnimation));
		// The knight parts start inactive; the test expects their input and animation disabled
		// after activation.
		parts.SetActive (false);
		var act = Add<TowerBossActivator> ("Activator", tower.transform);
		act.knightInput = parts.GetComponent<KnightInput> ();
		act.knightAnimation = parts.GetComponent<KnightAnimation> ();
		act.animator = knight.GetComponent<Animator> ();
		act.idle = new RuntimeAnimatorController ("idle");
		act.sucked = new RuntimeAnimatorController ("sucked");
		act.skyVag = Make ("Sky", tower.transform);
		var sky = Add<Animator> ("SkyAnim", act.skyVag.transform);
		act.boss = Make ("Boss", tower.transform);
		var bossParts = new[] { Add<Animator> ("Head", act.boss.transform), Add<Animator> ("Arm", Make ("Left", act.boss.transform).transform) };
		act.suckBossBody = Make ("SuckedBody", tower.transform);
		act.suckBossBody.SetActive (false);
		act.bodyBoss = Make ("Body", tower.transform);
		// The activator and the test share this music control.
		var music = act.musicControl = Add<MusicControlEnding> ("Music", root.transform);
		music.towerSource = Add<AudioSource> ("Tower1", music.transform);
		music.towerSource2 = Add<AudioSource> ("Tower2", music.transform);
		music.soundSource = Add<AudioSource> ("Sound", music.transform);
		// A 60 s looping clip on towerSource, expected at volume 1 by 2.1 s.
		music.towerMusic = new AudioClip { name = "tower", length = 60 };
		music.teleportSound = new AudioClip { name = "teleport", length = 3 };
		var arcade = Add<Active_miniGame> ("Minigame", root.transform);
		arcade.GAMEprefab = Make ("Arcade", prefabs.transform);
		arcade.RootGame = Make ("RootGame", root.transform);
		arcade.RootGame.SetActive (false);
		// The camera is the object the minigame hides, and the test expects it inactive once the
		// arcade starts.
		arcade.DisableGO = new[] { cam };
		act.minigame = arcade.gameObject;
		act.towerParent = tower;
		root.SetActive (true);
		Host.Run (2.1f);
		Assert.True (music.towerSource.isPlaying && music.towerSource.loop);
		Assert.Equal (1, music.towerSource.volume, 3);
		// Activation is expected to disable knight control, set "action" on every boss part and
		// put the knight on the idle controller.
		Host.Send (act.gameObject, "TowerBossActivate");
		Assert.False (act.knightInput.enabled || act.knightAnimation.enabled);
		Assert.True (bossParts.All (a => a.GetBool ("action")));
		Assert.Same (act.idle, act.animator.runtimeAnimatorController);
		// The steps run about 1 s apart: the sky opens, then the teleport sound, then the sucked
		// controller, then the fade, and finally the reset and the arcade start.
		Host.Run (1.01f);
		Assert.True (sky.GetBool ("open"));
		Host.Run (1.2f);
		// The teleport sound is looked for among all AudioSources on the sound object, since it
		// may play on a source added for it.
		Assert.Contains (music.soundSource.GetComponents<AudioSource> (), a => a.clip == music.teleportSound && a.isPlaying);
		Host.Run (0.7f);
		Assert.Same (act.sucked, act.animator.runtimeAnimatorController);
		Assert.True (act.suckBossBody.activeSelf && !act.bodyBoss.activeSelf);
		Host.Run (2);
		Assert.True (fade.GetBool ("fade"));
		Host.Run (1);
		Assert.True (fade.GetBool ("reset"));
		Assert.Contains (Host.Log, l => l == "StartGame");
		// The arcade copy is made from the prefab and placed under RootGame.
		Assert.True (arcade.RootGame.activeSelf && arcade.GAME.transform.parent == arcade.RootGame.transform);
		Assert.False (tower.activeSelf || cam.activeSelf);
		NoErrors ();

		// The final tower: the knight comes back, the boss dies with a shake, then the cutscene.
		var final = new GameObject ("FinalTower");
		final.SetActive (false);
		var setup = Add<FinalTowerSetup> ("Setup", final.transform);
		setup.animator = Add<Animator> ("Knight", final.transform);
		setup.unsucked = new RuntimeAnimatorController ("unsucked");
		setup.boss = Make ("Boss", final.transform).transform;
		var head = Add<Animator> ("Head", setup.boss);
		setup.cameraShake = Add<CameraShake> ("Shaker", final.transform);
		setup.cutscene = Make ("Cutscene", final.transform);
		setup.cutscene.SetActive (false);
		var camPos = Add<SetBossCamPos> ("CamPos", final.transform);
		final.SetActive (true);
		// Sent before the run, so the camera position has started to move by the time the later
		// checks are made.
		Host.Send (camPos.gameObject, "SetBossPosition");
		Host.Run (1.05f);
		Assert.Same (setup.unsucked, setup.animator.runtimeAnimatorController);
		Host.Run (1);
		Assert.True (head.GetBool ("Death"));
		// A non-zero local offset shows the camera shake running during the death.
		Assert.NotEqual (Vector3.zero, setup.cameraShake.transform.localPosition);
		Host.Run (3.5f);
		// The camera holder is expected at local y 12.45 about 5.5 s after SetBossPosition.
		Assert.Equal (12.45f, camPos.transform.localPosition.y, 3);
		Assert.False (setup.cutscene.activeSelf);
		Host.Run (1.05f);
		Assert.True (setup.cutscene.activeSelf);
		// By the time the cutscene starts, the shake has ended and its offset is back at zero.
		Assert.Equal (Vector3.zero, setup.cameraShake.transform.localPosition);
		NoErrors ();
	}

	/// <summary>
	/// Clips are plain objects with a name and a length in seconds; length defaults to 1.
	/// </summary>
	static AudioClip Clip (string name, float length = 1) { return new AudioClip { name = name, length = length }; }

	[Fact]
	public void T15_MusicAndSounds ()
	{
		// The apartment and high-school sound objects share one root and one walker collider.
		var root = new GameObject ("Scenes");
		root.SetActive (false);
		var cam = Make ("Camera", root.transform, typeof(Camera));
		cam.tag = "MainCamera";
		var camAnim = Add<Animator> ("Bloom", cam.transform);
		var apartment = Add<MusicControlApartment> ("Apartment", root.transform);
		apartment.ambientSource = Add<AudioSource> ("Ambient", apartment.transform);
		apartment.soundSource = Add<AudioSource> ("Sound", apartment.transform);
		apartment.thunderAmbient = Clip ("thunder", 5);
		apartment.arcadeSound = Clip ("arcade", 3);
		apartment.swordSound = Clip ("sword");
		var ambient = Add<AmbientTrigger> ("AmbientTrigger", root.transform);
		ambient.musicControl = apartment;
		var arcade = Add<ArcadeSound> ("ArcadeSound", root.transform);
		arcade.musicControl = apartment;
		var school = Add<MusicControlHighschool> ("School", root.transform);
		school.musicSource = Add<AudioSource> ("Music", school.transform);
		school.soundSource = Add<AudioSource> ("Sound", school.transform);
		school.cameraGirlMusic = Clip ("girl", 5);
		school.bullyStealBag = Clip ("steal");
		school.bullyKickBag = Clip ("kick");
		school.bullyLaugh = Clip ("laugh");
		school.cameraShoot = Clip ("shoot");
		school.cameraLost = Clip ("lost");
		var bully = Add<BullySound> ("Bully", root.transform);
		bully.musicControl = school;
		var girl = Add<GirlSound> ("Girl", root.transform);
		girl.musicControl = school;
		var trigger = Add<MusicTrigger> ("MusicTrigger", root.transform);
		trigger.musicControl = school;
		var door = Add<DoorApartmentSound> ("Door", root.transform, typeof(AudioSource));
		door.source = door.GetComponent<AudioSource> ();
		door.clips = new[] { Clip ("knock1"), Clip ("knock2") };
		door.breakClip = Clip ("break");
		var bloom = Add<CameraBloomSound> ("BloomSound", root.transform, typeof(AudioSource), typeof(CameraBloomAnimTrigger));
		bloom.source = bloom.GetComponent<AudioSource> ();
		bloom.source.clip = Clip ("bloom");
		var play = Add<PlaySound> ("PlaySound", root.transform);
		play.sound1 = Add<AudioSource> ("S1", play.transform);
		play.sound2 = Add<AudioSource> ("S2", play.transform);
		play.sound1.clip = Clip ("one");
		play.sound2.clip = Clip ("two");
		// The walker's position is changed before each exit message, so the triggers see it on the
		// other side.
		var walker = Add<BoxCollider2D> ("Walker", root.transform);
		root.SetActive (true);
		Host.Frame ();

		// Apartment: thunder fades in looping and out; the arcade then the sword sound.
		Host.Send (ambient.gameObject, "OnTriggerEnter2D", walker);
		// 2.1 s covers the thunder fade-in to volume 1.
		Host.Run (2.1f);
		var thunder = apartment.ambientSource;
		Assert.True (thunder.isPlaying && thunder.loop && thunder.clip == apartment.thunderAmbient);
		Assert.Equal (1, thunder.volume, 3);
		walker.transform.position = new Vector3 (0, -1, 0);
		Host.Send (ambient.gameObject, "OnTriggerExit2D", walker);
		Host.Run (1);
		// 1 s after leaving, the thunder is fading, below 0.6, and it has stopped by 2.1 s.
		Assert.True (thunder.isPlaying && thunder.volume < 0.6f);
		Host.Run (1.1f);
		Assert.False (thunder.isPlaying);
		Host.Send (arcade.gameObject, "StartArcadeSound");
		Assert.True (apartment.soundSource.isPlaying && apartment.soundSource.clip == apartment.arcadeSound);
		// The 3 s arcade clip is followed by the sword sound.
		Host.Run (2.25f);
		Assert.True (apartment.soundSource.isPlaying && apartment.soundSource.clip == apartment.swordSound);
		Host.Send (door.gameObject, "KnockSound");
		// The knock picks one of the two knock clips; the test accepts either.
		Assert.True (door.source.isPlaying && door.clips.Contains (door.source.clip));
		Host.Send (door.gameObject, "BreakDoorSound");
		Assert.Same (door.breakClip, door.source.clip);
		Host.Send (bloom.gameObject, "BloomSound");
		Host.Send (bloom.gameObject, "Bloom");
		Assert.True (bloom.source.isPlaying && camAnim.GetBool ("bloom"));
		Host.Send (play.gameObject, "PlaySound2");
		Assert.True (play.sound2.isPlaying && !play.sound1.isPlaying);

		// High school: bully sounds, the girl's camera sounds on her object, the camera-girl music.
		Host.Send (bully.gameObject, "PlayStealBag");
		Assert.Same (school.bullyStealBag, school.soundSource.clip);
		Host.Send (bully.gameObject, "PlayKickBag");
		Assert.Same (school.bullyKickBag, school.soundSource.clip);
		Host.Send (bully.gameObject, "PlayLaugh");
		Assert.True (school.soundSource.isPlaying && school.soundSource.clip == school.bullyLaugh);
		Host.Send (girl.gameObject, "CameraShootSound");
		Host.Send (girl.gameObject, "LostCameraSound");
		Host.Send (girl.gameObject, "LostCameraSound");
		var sources = girl.GetComponents<AudioSource> ();
		// Two LostCameraSound messages leave one "lost" source, so the girl ends up with one
		// shutter source and one lost source.
		Assert.Equal (new[] { "shoot", "lost" }, sources.Select (a => a.clip.name));
		Assert.True (sources.All (a => a.isPlaying && !a.loop));
		// Entering the music zone while the shutter plays still lets the shot remove its source.
		Host.Send (trigger.gameObject, "OnTriggerEnter2D", walker);
		Host.Run (1.1f);
		// Both one-shot sources are removed once their 1 s clips end, even though the music zone
		// was entered meanwhile.
		Assert.Empty (girl.GetComponents<AudioSource> ());
		Host.Run (1f);
		// The 5 s camera-girl music plays looping and fades in to volume 1.
		Assert.True (school.musicSource.isPlaying && school.musicSource.loop && school.musicSource.clip == school.cameraGirlMusic);
		Assert.Equal (1, school.musicSource.volume, 3);
		walker.transform.position = new Vector3 (1, 0, 0);
		Host.Send (trigger.gameObject, "OnTriggerExit2D", walker);
		Host.Run (2.1f);
		Assert.False (school.musicSource.isPlaying);
		NoErrors ();
	}

	[Fact]
	public void T16_SceneFlow ()
	{
		// Only the listed scenes can be loaded; the logo intro starts with no level name.
		Host.SetScenes ("Logos", "Loading", "Otherworld", "Tutorial", "Chapter2");
		var logos = Add<LogosIntro> ("Logos", null);
		// 10.9 s is still before the logos end; the load comes by 11.1 s.
		Host.Run (10.9f);
		Assert.Equal ("", Application.loadedLevelName);
		Host.Run (0.2f);
		Assert.Equal ("Loading", Application.loadedLevelName);
		// The logo intro stores the level for the loading scene to read.
		Assert.Equal ("Otherworld", PlayerPrefs.GetString ("NextLevelToLoad"));
		// Loading a level removes the logo object.
		Assert.False (logos);
		Add<LoadingManager> ("Loading", null);
		Host.Frame ();
		Assert.Equal ("Otherworld", Application.loadedLevelName);
		var cutscene = Make ("Cutscene", null, typeof(Renderer));
		cutscene.SetActive (false);
		// Added to an inactive object so the movie, scene and delay can be set before the
		// component wakes.
		var play = cutscene.AddComponent<Playcutscene> ();
		play.movTexture = new MovieTexture ();
		play.sceneToLoad = "Chapter2";
		play.secondsToLoad = 2;
		cutscene.SetActive (true);
		Host.Frame ();
		Assert.True (play.movTexture.isPlaying && cutscene.GetComponent<Renderer> ().material.mainTexture == play.movTexture);
		// After secondsToLoad of 2, the cutscene goes to Loading, which then loads Chapter2.
		Host.Run (2);
		Assert.Equal ("Loading", Application.loadedLevelName);
		Add<LoadingManager> ("Loading", null);
		Host.Frame ();
		Assert.Equal ("Chapter2", Application.loadedLevelName);
		Assert.False (Screen.showCursor);
		NoErrors ();
	}

	// ---- the rules the jobs rest on ----

	[Theory]
	[InlineData (0, "crush")]
	[InlineData (4, "hit")]
	[InlineData (5, "portals")]
	[InlineData (10, "next phase")]
	public void BossHand_BreakDamageLeadsToPortalsNextPhaseOrCrush (int damage, string result)
	{
		// The crush case is expected to reload this scene after 2.1 s; the other cases load
		// nothing.
		Host.SetScenes ("Boss Stage 3");
		// Uses the knight rig so that the crush reaches a full player.
		var s = new BossScene (true);
		Host.Run (2.1f);
		Host.Send (s.body.gameObject, "GrabDone");
		Host.Send (s.hand.gameObject, "GrabDone");
		// The hit comes 4 s into the 5 s grab; with no hit the run of 1.1 s passes its end.
		Host.Run (4);
		if (damage > 0) {
			s.sword.GetComponent<TowerSword> ().damage = damage;
			s.Hit (s.handCollider);
		}
		Host.Run (1.1f);
		Assert.Equal (result == "crush", Triggered (s.hand, "crush"));
		Assert.Equal (result == "hit", Triggered (s.hand, "hit"));
		Assert.Equal (result == "portals", Triggered (s.body, "angry"));
		Assert.Equal (result == "next phase", s.boss.currentPhase == Boss.BossPhase.SECOND);
		// Every case leaves the hand at 10 minus the damage dealt, for example 6 after a 4-damage
		// hit.
		Assert.Equal (10 - damage, s.hand.healthCurrent);
		Host.Run (2.1f);
		Assert.Equal (result == "crush" ? "Boss Stage 3" : "", Application.loadedLevelName);
		NoErrors ();
	}

	[Fact]
	public void Portals_OnlyBothDestroyedDuringTheWaitReturnTheBossToIdle ()
	{
		var s = new BossScene ();
		Host.Run (2.1f);
		Host.Send (s.body.gameObject, "GrabDone");
		Host.Send (s.hand.gameObject, "GrabDone");
		s.Hit (s.handCollider);
		Host.Send (s.body.gameObject, "AngryDone");
		Host.Send (s.left.gameObject, "SummonDone");
		Host.Send (s.right.gameObject, "SummonDone");
		// With 1 damage per hit, the third hit is what hides the left portal.
		s.sword.GetComponent<TowerSword> ().damage = 1;
		s.Hit (s.left);
		s.Hit (s.left);
		Assert.False (Triggered (s.left, "hide"));
		s.Hit (s.left);
		Assert.True (Triggered (s.left, "hide"));
		Host.Send (s.left.gameObject, "DisappearDone");
		// A second DisappearDone from the same portal must not count as both portals destroyed.
		Host.Send (s.left.gameObject, "DisappearDone");
		Assert.DoesNotContain (Host.Log, l => l.Contains ("Portals Destroyed"));
		// A summon with one portal left up brings back only the fallen one.
		s.portals.SummonPortals ();
		Assert.True (s.left.gameObject.activeSelf && s.left.healthCurrent == 2);
		Host.Send (s.left.gameObject, "SummonDone");
		Host.Send (s.left.gameObject, "DisappearDone");
		// Now both have disappeared within the wait, so the boss returns to idle.
		Host.Send (s.right.gameObject, "DisappearDone");
		Assert.Contains (Host.Log, l => l.EndsWith ("Portals Destroyed. Back to Idle"));
		// Once the wait is over the boss attacks, and fallen portals no longer send it to idle.
		Host.Run (2.1f);
		Host.Send (s.body.gameObject, "GrabDone");
		Host.Send (s.hand.gameObject, "GrabDone");
		s.sword.GetComponent<TowerSword> ().damage = 5;
		s.Hit (s.handCollider);
		Host.Send (s.body.gameObject, "AngryDone");
		// 5.1 s is past the 5 s portal window, so the later disappearances are expected to log
		// nothing.
		Host.Run (5.1f);
		// Clearing the log makes the check below look only at the new messages.
		Host.Log.Clear ();
		Host.Send (s.left.gameObject, "SummonDone");
		Host.Send (s.right.gameObject, "SummonDone");
		Host.Send (s.left.gameObject, "DisappearDone");
		Host.Send (s.right.gameObject, "DisappearDone");
		Assert.DoesNotContain (Host.Log, l => l.Contains ("Portals Destroyed"));
		NoErrors ();
	}

	[Fact]
	public void RocksSpawner_KeepsRocksApartWithinItsSpan ()
	{
		var s = new BossScene ();
		// Asking for 4 to 7 rocks; the test accepts 4 to 6 placed, each inside -10 to 10 and at
		// least 2 apart.
		s.rocks.rocksMin = 4;
		s.rocks.rocksMax = 7;
		for (int round = 0; round < 5; round++) {
			s.rocks.DoRocks ();
			Host.Run (0.6f);
			var xs = GameObject.FindGameObjectsWithTag ("Rock").Select (r => r.transform.position.x).OrderBy (x => x).ToArray ();
			Assert.InRange (xs.Length, 4, 6);
			Assert.True (xs [0] >= -10 && xs [xs.Length - 1] <= 10);
			for (int i = 1; i < xs.Length; i++)
				Assert.True (xs [i] - xs [i - 1] >= 2 - 1e-4f, string.Join (" ", xs));
			foreach (var r in GameObject.FindGameObjectsWithTag ("Rock"))
				UnityEngine.Object.Destroy (r.transform.parent.gameObject);
			Host.Frame ();
		}
		NoErrors ();
	}

	[Theory]
	[InlineData (0, 100, "hitTower")]
	[InlineData (1, 100, "smash")]
	[InlineData (2, 100, "smash")]
	[InlineData (2, -5, "hitTower")]
	[InlineData (3, 100, "fall")]
	public void LeftHand_ChoosesItsAttackByTheFingersLeft (int fingersLost, float chance, string attack)
	{
		var s = new TowerScene (fingersLost, chance);
		// 3.1 s reaches the 3 s wait of the second attack.
		Host.Run (3.1f);
		foreach (string t in new[] { "hitTower", "smash", "fall" })
			Assert.Equal (t == attack, Triggered (s.leftAnim, t));
		NoErrors ();
	}

	[Fact]
	public void RightHand_LosesAFingerPastTheBreakDamage ()
	{
		var s = new TowerScene (0, 100);
		s.right.loseRandomFinger = true;
		// 4 damage equals the break damage and only hits; the next 1 damage goes past it and
		// starts a finger loss.
		s.Hit (s.rightCollider, 4);
		Assert.False (AnimOf (s.rightAnim).GetBool ("loseFinger"));
		Assert.True (Triggered (s.rightAnim, "hit") && Triggered (s.right.fingers [0].fingerParts [0], "hit"));
		s.Hit (s.rightCollider, 1);
		// Every finger's part is told loseFinger, not only the lost finger.
		Assert.True (AnimOf (s.rightAnim).GetBool ("loseFinger") && s.right.fingers.All (f => f.fingerParts [0].GetBool ("loseFinger")));
		for (int lost = 1; lost <= 3; lost++) {
			if (lost > 1)
				s.Hit (s.rightCollider, 5);
			Host.Send (s.rightAnim.gameObject, "LoseAFingerCallback");
			Assert.Equal (lost, s.right.fingers.Count (f => !f.gameObject.activeSelf));
		}
		s.Hit (s.rightCollider, 5);
		// 20 damage was dealt in all, from 4 + 1 + 5 + 5 + 5, yet the hand is expected at 85.
		Assert.Equal (85, s.right.healthCurrent);
		NoErrors ();
	}

	[Theory]
	[InlineData (5, 100, "shake")]
	[InlineData (12, 100, "kick")]
	[InlineData (5, 4, "stepon")]
	[InlineData (20, 100, "end")]
	public void BossFoot_ActsByItsHealth (int damage, int breakDamage, string action)
	{
		// With break damage 100, 5 damage shakes and 12 damage kicks. With break damage 4, 5
		// damage steps on instead. 20 damage takes the foot's health from 20 to 0 and ends the
		// fight.
		var s = new TowerScene (0, 100, breakDamage);
		s.Hit (s.footCollider, damage);
		Host.Send (s.foot.gameObject, "AnimationHitDone");
		Host.Run (1.1f);
		foreach (string t in new[] { "shake", "kick", "stepon", "end" })
			Assert.Equal (t == action, Triggered (s.foot, t));
		Assert.Equal (action == "kick", s.foot.isKicking);
		// A hit during the attack is ignored.
		s.Hit (s.footCollider, 1);
		// The extra 1-damage hit is expected to count only in the end case, giving health -1 there
		// and 20 - damage in every other case.
		Assert.Equal (20 - damage - (action == "end" ? 1 : 0), s.foot.healthCurrent);
		NoErrors ();
	}

	[Fact]
	public void TowerMusic_CrossfadeEndsWithTheOldSourceStopped ()
	{
		var music = Add<MusicControlEnding> ("Music", null);
		music.towerSource = Add<AudioSource> ("Tower1", music.transform);
		music.towerSource2 = Add<AudioSource> ("Tower2", music.transform);
		var first = music.towerMusic = Clip ("tower", 60);
		var second = Clip ("boss", 60);
		// 2.1 s lets the tower music fade in before the crossfade starts.
		Host.Run (2.1f);
		music.StartCoroutine (music.SetTowerMusic (second));
		Host.Run (1);
		// Halfway through the crossfade both sources play.
		Assert.True (music.towerSource.isPlaying && music.towerSource2.isPlaying);
		Host.Run (1.1f);
		Assert.False (music.towerSource.isPlaying);
		// The old source is stopped and its clip cleared after about 2 s.
		Assert.Null (music.towerSource.clip);
		Assert.True (music.towerSource2.isPlaying && music.towerSource2.clip == second);
		Assert.Equal (1, music.towerSource2.volume, 3);
		music.StartCoroutine (music.SetTowerMusic (second));
		// Asking again for the clip already playing, then at once for the first clip, is expected
		// to end with the first clip on towerSource and towerSource2 stopped.
		music.StartCoroutine (music.SetTowerMusic (first));
		Host.Run (2.1f);
		Assert.True (music.towerSource.isPlaying && !music.towerSource2.isPlaying && music.towerSource.clip == first);
		NoErrors ();
	}

	[Theory]
	[InlineData (null, "Tutorial")]
	[InlineData ("Chapter2", "Chapter2")]
	public void LoadingManager_LoadsTheStoredLevelOrItsDefault (string stored, string loaded)
	{
		Host.SetScenes ("Loading", "Tutorial", "Chapter2");
		// With nothing stored, the loading manager falls back to Tutorial.
		if (stored != null)
			PlayerPrefs.SetString ("NextLevelToLoad", stored);
		Add<LoadingManager> ("Loading", null);
		Host.Frame ();
		Assert.Equal (loaded, Application.loadedLevelName);
		NoErrors ();
	}
}
