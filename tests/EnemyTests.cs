using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs T9 (swordsman) and T10 (archer) and the rules they rest on.</summary>
public class EnemyTests : SceneTest
{
	/// <summary>Takes the death broadcast.</summary>
	class Receiver : MonoBehaviour
	{
		public string got { get; private set; }
		void EnemyDown () { got = "none"; }
		void EnemyDown (string message) { got = message; }
	}

	GameObject player, sword, cam;
	Knight knight;

	/// <summary>The knight: Knight, KnightAttack and KnightHit (which deals the sword's hits), a
	/// "PlayerCollision" child and a sword tagged Weapon; and the main camera with CameraShake.</summary>
	void MakePlayer (float x, float y = 0)
	{
		cam = Make ("Main Camera", null, typeof(Camera), typeof(CameraShake));
		cam.tag = "MainCamera";
		player = new GameObject ("Player");
		player.SetActive (false);
		player.tag = "Player";
		player.transform.position = new Vector3 (x, y, 0);
		knight = player.AddComponent<Knight> ();
		player.AddComponent<KnightAttack> ().playerAttackDamage = 60;
		player.AddComponent<KnightHit> ();
		Make ("PlayerCollision", player.transform, typeof(BoxCollider2D)).tag = "PlayerCollision";
		sword = Make ("Sword", player.transform, typeof(BoxCollider2D));
		sword.tag = "Weapon";
		player.SetActive (true);
	}

	static GameObject Waypoint (float x) { var w = new GameObject ("Waypoint"); w.transform.position = new Vector3 (x, 0, 0); return w; }

	GameObject arrowPrefab;

	/// <summary>The archer: controller on the root, animation child, body (tagged Enemy) with the
	/// sword's SwordComponent, arrow origin, audio, health bar, and an arrow prefab (a Rigidbody
	/// root held by an inactive holder, its Arrow on a trigger child).</summary>
	EnemyArcher MakeArcher (float x, params float[] waypoints)
	{
		var holder = new GameObject ("Prefabs");
		holder.SetActive (false);
		arrowPrefab = Make ("ArrowShot", holder.transform, typeof(Rigidbody));
		Make ("Tip", arrowPrefab.transform, typeof(BoxCollider2D), typeof(Arrow));
		var root = new GameObject ("Archer");
		root.SetActive (false);
		root.transform.position = new Vector3 (x, 0, 0);
		var e = root.AddComponent<EnemyArcher> ();
		GameObject anim = Make ("Animation", root.transform, typeof(Animator));
		var ea = anim.AddComponent<EnemyArcherAnimation> ();
		ea.enemy = e;
		GameObject body = Make ("Body", root.transform, typeof(BoxCollider2D));
		body.tag = "Enemy";
		var sc = body.AddComponent<SwordComponent> ();
		sc.controller = root;
		Make ("Health", root.transform, typeof(SpriteRenderer), typeof(EnemyHealth));
		e.enemyAnimation = ea;
		e.audioController = Scenes.Sounds (root.transform);
		e.waypoints = waypoints.Select (Waypoint).ToArray ();
		e.arrow = arrowPrefab;
		e.arrowOrigin = Make ("ArrowOrigin", root.transform);
		e.arrowOrigin.transform.localPosition = new Vector3 (0, 1, 0);
		e.bodyCollider = body.GetComponent<BoxCollider2D> ();
		root.SetActive (true);
		return e;
	}

	static Animator Anim (Component enemy) { return enemy.transform.Find ("Animation").GetComponent<Animator> (); }

	void Strike (Component enemy) { Host.Send (enemy.GetComponentInChildren<SwordComponent> ().gameObject, "OnTriggerEnter2D", sword.GetComponent<BoxCollider2D> ()); }

	static float X (Component c) { return c.transform.position.x; }

	/// <summary>What the log holds that should not be there (the bare knight's missing parts aside).</summary>
	static string[] Faults ()
	{
		return Host.Log.Where (l => (l.StartsWith ("Error: ") || l.StartsWith ("Warning: ") || l.Contains ("Exception")) && !l.StartsWith ("Error: Player |")).ToArray ();
	}

	[Fact]
	public void T9_Swordsman ()
	{
		MakePlayer (-20);
		EnemyController e = Scenes.BuildSwordsman (null, 0, -4, 2);
		Animator anim = Anim (e), axe = e.GetComponentInChildren<EnemyAxe> ().GetComponent<Animator> ();
		e.patrolWaitMin = e.patrolWaitMax = e.searchWaitMin = e.searchWaitMax = 0.5f;
		e.chaseWaitChance = 100;
		e.chaseWaitTime = 0.5f;
		e.attackComboChance = -1;
		var receiver = new GameObject ("Door").AddComponent<Receiver> ();
		e.broadcastDestination = receiver.gameObject;
		e.broadcastFunction = "EnemyDown";
		e.broadcastMessage = "open";
		Host.Frame ();
		Assert.Equal (0f, X (e));
		// Patrol: appear, walk to waypoint 1 facing right, wait, turn back toward waypoint 0.
		Host.Send (anim.gameObject, "AppearDone");
		Host.Run (1f);
		Assert.InRange (X (e), 0.9f, 1.1f);
		Assert.Equal (-1f, e.transform.localScale.x);
		// A slow frame carries it past waypoint 1: it still waits there and turns back.
		Host.Run (0.8f);
		Host.Frame (0.33f);
		Host.Run (0.9f);
		Assert.InRange (X (e), 1.5f, 1.95f);
		Assert.Equal (1f, e.transform.localScale.x);
		// Alert on the first sighting: stands still until AlertDone.
		player.transform.position = new Vector3 (X (e) - 2.5f, 0, 0);
		Host.Frame ();
		float x = X (e);
		Host.Run (0.2f);
		Assert.True (anim.GetBool ("alert") && anim.GetBool ("attackmode"));
		Assert.Equal (x, X (e), 3);
		// Chase, first waiting for a player who walks toward it.
		knight.isWalking = true;
		knight.currentDirection = KnightDirection.Right;
		Host.Send (anim.gameObject, "AlertDone");
		Host.Run (0.4f);
		Assert.Equal (x, X (e), 3);
		Host.Run (0.3f);
		Assert.True (X (e) < x - 0.2f);
		// The player jumps out of view: search where it was last seen, wait, then patrol on to waypoint 1.
		knight.isWalking = false;
		x = X (e);
		player.transform.position = new Vector3 (x - 1, 5, 0);
		Host.Run (0.5f);
		Assert.InRange (X (e), x - 1.1f, x - 0.9f);
		Host.Run (0.7f);
		Assert.Equal (-1f, e.transform.localScale.x);
		Assert.True (X (e) > x - 0.9f);
		// Seen and lost again, and a slow frame carries the search past where the player was: it
		// still waits there.
		x = X (e) + 2.5f;
		player.transform.position = new Vector3 (x, 0, 0);
		Host.Frame ();
		player.transform.position = new Vector3 (x, 5, 0);
		Host.Run (0.8f);
		Host.Frame (0.1f);
		float s = X (e);
		Assert.True (s > x + 0.1f);
		Host.Run (0.4f);
		Assert.Equal (s, X (e), 3);
		// Seen again: straight to chase (no second alert), then attack when in reach.
		player.transform.position = new Vector3 (X (e) + 2.5f, 0, 0);
		Host.Run (0.7f);
		Assert.False (anim.GetBool ("alert"));
		Assert.True (anim.GetBool ("attack") && axe.GetBool ("attack"));
		Assert.InRange (player.transform.position.x - X (e), 0, 0.75f);
		Host.Send (anim.gameObject, "AttackDisplace");
		Assert.Equal ("swing", e.audioController.secondaryAudioSource.clip.name);
		Host.Send (anim.gameObject, "AttackDone");
		// The knight's sword: hit, camera shake, then death and the broadcast.
		Strike (e);
		Host.Frame ();
		Assert.Equal (40f, e.health);
		Assert.True (anim.GetBool ("hit"));
		Assert.NotEqual (Vector3.zero, cam.transform.localPosition);
		Host.Send (anim.gameObject, "HitDone");
		Strike (e);
		Assert.True (anim.GetBool ("isdead"));
		Host.Send (anim.gameObject, "HitDone");
		Host.Run (0.9f);
		Assert.True (e.gameObject.activeSelf);
		Assert.Null (receiver.got);
		Host.Run (0.2f);
		Assert.False (e.gameObject.activeSelf);
		Assert.Equal ("open", receiver.got);
		Assert.Equal (Vector3.zero, cam.transform.localPosition);
		Assert.Empty (Faults ());
	}

	[Fact]
	public void T10_Archer ()
	{
		MakePlayer (-20);
		EnemyArcher a = MakeArcher (0);
		Animator anim = Anim (a);
		a.sentinelDirection = EnemyArcher.EnemyDirection.RIGHT;
		a.shootWaitMin = a.shootWaitMax = a.searchWaitMin = a.searchWaitMax = 0.5f;
		// Sentinel: no waypoints, stands at its post facing its direction.
		Host.Run (0.1f);
		Assert.Equal (-1f, a.transform.localScale.x);
		Assert.Equal (0f, anim.GetFloat ("speed"));
		// The player in front and in range: load, then shoot an arrow at the player's body.
		player.transform.position = new Vector3 (4, 0, 0);
		Host.Run (0.1f);
		Assert.True (anim.GetBool ("run") && anim.GetBool ("load"));
		Assert.Empty (Object.FindObjectsOfType (typeof(Arrow)));
		Host.Send (anim.gameObject, "LoadDone");
		Host.Frame ();
		Assert.True (anim.GetBool ("shoot"));
		Arrow arrow = (Arrow)Assert.Single (Object.FindObjectsOfType (typeof(Arrow)));
		Assert.Same (a.gameObject, arrow.controller);
		Assert.Same (a.bodyCollider, arrow.colliderIgnore);
		Vector3 v = arrow.transform.parent.GetComponent<Rigidbody> ().velocity;
		Assert.True (v.x > 0 && v.y < 0);
		// Aim pause between shots, then the next arrow.
		Host.Send (anim.gameObject, "ShootDone");
		Host.Run (0.3f);
		Assert.Equal (0f, anim.speed);
		Assert.Single (Object.FindObjectsOfType (typeof(Arrow)));
		Host.Run (0.3f);
		Assert.Equal (1f, anim.speed);
		Assert.Equal (2, Object.FindObjectsOfType (typeof(Arrow)).Length);
		// Struck during the next aim pause: after the hit it loads and shoots again.
		Host.Send (anim.gameObject, "ShootDone");
		Host.Run (0.1f);
		Strike (a);
		Assert.True (anim.GetBool ("hit"));
		Host.Send (anim.gameObject, "HitDone");
		Host.Frame ();
		Host.Send (anim.gameObject, "LoadDone");
		Host.Frame ();
		Assert.Equal (3, Object.FindObjectsOfType (typeof(Arrow)).Length);
		// The player goes: search its last seen place, wait, walk back to the post.
		Host.Send (anim.gameObject, "ShootDone");
		player.transform.position = new Vector3 (20, 0, 0);
		Host.Run (1.5f);
		Assert.InRange (X (a), 3.9f, 4.1f);
		Host.Run (4.6f);
		Assert.InRange (X (a), -0.1f, 0.1f);
		Assert.Equal (-1f, a.transform.localScale.x);
		// The player above, in the height box: it shoots from its post; out and back in (above it,
		// then in front of it) during the aim pause: it loads and shoots again.
		player.transform.position = new Vector3 (0.5f, 3, 0);
		Host.Run (0.04f);
		foreach (Vector3 back in new[] { player.transform.position, new Vector3 (3, 0, 0) }) {
			Host.Send (anim.gameObject, "LoadDone");
			Host.Frame ();
			Host.Send (anim.gameObject, "ShootDone");
			player.transform.position = new Vector3 (0.5f, 6, 0);
			Host.Frame ();
			player.transform.position = back;
			Host.Run (0.04f);
			Assert.Equal (1f, anim.speed);
		}
		Assert.Equal (5, Object.FindObjectsOfType (typeof(Arrow)).Length);
		// Hit a second time by the knight's sword: dies and goes after 1.5 s.
		player.transform.position = new Vector3 (1, 0, 0);
		Strike (a);
		Assert.Equal (-20f, a.health);
		Assert.True (anim.GetBool ("isDead"));
		Host.Send (anim.gameObject, "HitDone");
		Host.Run (1.4f);
		Assert.True (a.gameObject.activeSelf);
		Host.Run (0.2f);
		Assert.False (a.gameObject.activeSelf);
		Assert.Empty (Faults ());
	}

	[Fact]
	public void ViewAndAttackBoxes_FacingCountsOnlyBeforeThePlayerIsSeen ()
	{
		MakePlayer (-20);
		EnemyController e = Scenes.BuildSwordsman (null, 0, -5, -6);
		EnemyArcher a = MakeArcher (20);
		Host.Frame ();
		Host.Send (Anim (e).gameObject, "AppearDone");
		Host.Frame ();
		Assert.Equal (1f, e.transform.localScale.x);
		System.Func<float, float, Vector2, bool> sees = (dx, dy, box) => {
			player.transform.position = e.transform.position + new Vector3 (dx, dy, 0);
			return e.IsPlayerWithinRange (box);
		};
		// Before: the view box (6 x 2, centred) counts only in front; the attack box both ways.
		Assert.True (sees (-2.9f, 0, e.viewRange));
		Assert.False (sees (-3.1f, 0, e.viewRange));
		Assert.False (sees (-2, 1, e.viewRange));
		Assert.False (sees (2, 0, e.viewRange));
		Assert.True (sees (0.5f, 0, e.attackRange));
		Assert.False (sees (-0.8f, 0, e.attackRange));
		e.transform.localScale = new Vector3 (-1, 1, 1);
		Assert.True (sees (2, 0, e.viewRange));
		Assert.False (sees (-2, 0, e.viewRange));
		e.transform.localScale = Vector3.one;
		// Seen (the alert): facing no longer matters.
		sees (-2, 0, e.viewRange);
		Host.Frame ();
		Assert.True (Anim (e).GetBool ("alert"));
		Assert.True (sees (2, 0, e.viewRange));
		Assert.False (sees (2, 1, e.viewRange));
		// The archer's shoot box is the same before sighting, and a hit counts as a sighting.
		player.transform.position = a.transform.position + new Vector3 (2, 0, 0);
		Assert.Equal (1f, a.transform.localScale.x);
		Assert.False (a.IsPlayerWithinRange (a.shootRange));
		a.WasHit (player, 10, false);
		Assert.True (a.IsPlayerWithinRange (a.shootRange));
		Assert.Empty (Faults ());
	}

	static List<float> Stops (Component e, Animator anim, int count)
	{
		var stops = new List<float> ();
		bool moving = true;
		for (int i = 0; i < 3000 && stops.Count < count; i++) {
			Host.Frame ();
			bool still = anim.GetFloat ("speed") == 0;
			if (still && moving)
				stops.Add (Mathf.Round (X (e)));
			moving = !still;
		}
		return stops;
	}

	[Fact]
	public void Patrol_CyclesThroughTheWaypoints ()
	{
		MakePlayer (-50);
		EnemyController e = Scenes.BuildSwordsman (null, 0, -2, 2, 6);
		EnemyArcher a = MakeArcher (30, 28, 32, 36);
		e.patrolSpeed = a.patrolSpeed = 4;
		e.patrolWaitMin = e.patrolWaitMax = a.patrolWaitMin = a.patrolWaitMax = 0.2f;
		Host.Frame ();
		Host.Send (Anim (e).gameObject, "AppearDone");
		Assert.Equal (new List<float> { 2, 6, -2, 2 }, Stops (e, Anim (e), 4));
		Assert.Equal (new List<float> { 32, 36, 28, 32 }, Stops (a, Anim (a), 4));
		// Slow frames whose steps pass the waypoint both ways: the archer still stops there.
		EnemyArcher b = MakeArcher (60, 58, 62);
		b.patrolSpeed = 4;
		Host.Run (1f, 0.09f);
		Assert.Equal (0f, Anim (b).GetFloat ("speed"));
		Assert.Empty (Faults ());
	}

	[Fact]
	public void Swordsman_AttackComboStepBackAndPause ()
	{
		MakePlayer (-20);
		EnemyController e = Scenes.BuildSwordsman (null, 0, -5, -6);
		Animator anim = Anim (e), axe = e.GetComponentInChildren<EnemyAxe> ().GetComponent<Animator> ();
		e.attackComboChance = e.attackStepBackChance = 100;
		e.attackPauseWaitTime = 0.3f;
		Host.Frame ();
		Host.Send (anim.gameObject, "AppearDone");
		player.transform.position = new Vector3 (-0.6f, 0, 0);
		Host.Frame ();
		Host.Send (anim.gameObject, "AlertDone");
		Host.Frame ();
		Assert.True (anim.GetBool ("combo") && axe.GetBool ("combo"));
		// The pause event freezes body and axe for attackPauseWaitTime.
		Host.Send (anim.gameObject, "AttackPause");
		Host.Run (0.2f);
		Assert.Equal (0f, anim.speed + axe.speed);
		Host.Run (0.2f);
		Assert.Equal (2f, anim.speed + axe.speed);
		// A knight attacking away from the enemy is no threat: the next attack follows.
		knight.isAttacking = true;
		knight.currentDirection = KnightDirection.Left;
		anim.ResetTrigger ("combo");
		Host.Send (anim.gameObject, "AttackDone");
		Assert.True (anim.GetBool ("combo"));
		Assert.False (anim.GetBool ("stepback"));
		// Attacking toward it: step back by stepBackAmount, away from the knight.
		knight.currentDirection = KnightDirection.Right;
		anim.ResetTrigger ("combo");
		Host.Send (anim.gameObject, "AttackDone");
		Assert.True (anim.GetBool ("stepback"));
		Assert.False (anim.GetBool ("combo"));
		float x = X (e);
		Host.Send (anim.gameObject, "StartStepBack");
		Host.Run (0.4f);
		Assert.InRange (X (e) - x, 1f, 1.1f);
		// Done, out of reach: chase back, then attack again.
		knight.isAttacking = false;
		anim.ResetTrigger ("stepback");
		Host.Send (anim.gameObject, "StepBackDone");
		Host.Run (0.5f);
		Assert.True (anim.GetBool ("combo"));
		// A standing knight too close (under a quarter of the attack box): step back.
		player.transform.position = e.transform.position + new Vector3 (-0.3f, 0, 0);
		Host.Send (anim.gameObject, "AttackDone");
		Assert.True (anim.GetBool ("stepback"));
		Assert.Empty (Faults ());
	}

	[Theory]
	[InlineData ("EnemyDown", "open", "open")]
	[InlineData ("EnemyDown", null, "none")]
	[InlineData (null, "open", null)]
	public void Swordsman_HealthAtZero_DisappearsAndBroadcasts (string function, string message, string expected)
	{
		MakePlayer (-20);
		EnemyController e = Scenes.BuildSwordsman (null, 0, -4, 2);
		var receiver = new GameObject ("Door").AddComponent<Receiver> ();
		e.broadcastDestination = receiver.gameObject;
		e.broadcastFunction = function;
		e.broadcastMessage = message;
		Host.Frame ();
		SpriteRenderer bar = e.GetComponentInChildren<EnemyHealth> ().GetComponent<SpriteRenderer> ();
		e.EnemyIsLocked (true);
		Assert.True (bar.enabled);
		e.WasHit (player, 150, true);
		e.WasHit (player, 10, false);
		Assert.Equal (-50f, e.health);
		Assert.Equal ("heavy", e.audioController.GetComponent<AudioSource> ().clip.name);
		Assert.True (Anim (e).GetBool ("isdead"));
		Host.Send (Anim (e).gameObject, "HitDone");
		e.EnemyIsLocked (true);
		Assert.False (bar.enabled);
		Host.Run (1.02f);
		Assert.False (e.gameObject.activeSelf);
		Assert.Equal (expected, receiver.got);
		Assert.Empty (Faults ());
	}

	[Theory]
	[InlineData (1)]
	[InlineData (-1)]
	public void Archer_BacksAwayInsideCloseRange_ShootsTowardThePlayerOtherwise (int side)
	{
		MakePlayer (-50);
		EnemyArcher a = MakeArcher (0);
		Animator anim = Anim (a);
		a.sentinelDirection = side > 0 ? EnemyArcher.EnemyDirection.RIGHT : EnemyArcher.EnemyDirection.LEFT;
		Host.Run (0.1f);
		// Close: runs away, facing away from the player, and does not load.
		float x = X (a);
		player.transform.position = new Vector3 (x + side, 0, 0);
		Host.Run (0.1f);
		Assert.True ((X (a) - x) * side < -0.1f);
		Assert.Equal ((float)side, a.transform.localScale.x);
		Assert.False (anim.GetBool ("load"));
		// Out of closeRange: loads facing the player and shoots toward it.
		Host.Run (0.3f);
		Assert.True (anim.GetBool ("load"));
		Assert.InRange ((player.transform.position.x - X (a)) * side, 1.5f, 1.7f);
		Assert.Equal ((float)-side, a.transform.localScale.x);
		Host.Send (anim.gameObject, "LoadDone");
		Host.Frame ();
		var arrow = (Arrow)Assert.Single (Object.FindObjectsOfType (typeof(Arrow)));
		Assert.True (arrow.transform.parent.GetComponent<Rigidbody> ().velocity.x * side > 0);
		// Close again while aiming: the pause ends and it walks backwards, still facing the player.
		Host.Send (anim.gameObject, "ShootDone");
		Assert.Equal (0f, anim.speed);
		x = X (a);
		player.transform.position = new Vector3 (x + side, 0, 0);
		Host.Run (0.3f);
		Assert.Equal (1f, anim.speed);
		Assert.False (anim.GetBool ("run"));
		Assert.True ((X (a) - x) * side < -0.2f);
		Assert.Equal ((float)-side, a.transform.localScale.x);
		Assert.Single (Object.FindObjectsOfType (typeof(Arrow)));
		Assert.Empty (Faults ());
	}
}
