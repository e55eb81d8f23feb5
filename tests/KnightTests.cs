/*
 * Drives a knight built by Scenes.BuildKnight through the Host simulation: tests set buttons and
 * axes, advance frames, and read back animator controller names, Knight flags, energy and health.
 * BuildKnight fills the shared fields, and each test calls it, with the controller set-up only in
 * T8. Until polls frames up to a time limit and then asserts, and Tap presses and releases a
 * button over two frames. Opponent gives the knight's sword something to strike: a Foe whose blade
 * receives the sword's trigger and keeps the damage it was dealt. Hazard and StairsTrigger build
 * the objects whose trigger messages are sent straight to the knight's colliders.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Jobs T1-T8: the tower knight, both set-ups, on one knight object as a scene joins them.</summary>
public class KnightTests : SceneTest
{
	/// <summary>
	/// Filled by BuildKnight for each test and then read by the helpers and the assertions.
	/// </summary>
	GameObject kgo, bodyGo, hitBox, camTarget;
	Collider2D swordCol, hitCol;
	Knight knight;
	KnightEnergy energy;
	KnightHit hit;
	KnightFocus focus;
	KnightController ctl;
	/// <summary>
	/// cBody is the controller set-up's body animator; it stays null in the plain set-up.
	/// </summary>
	Animator bodyAnim, swordAnim, cBody;
	/// <summary>
	/// The footstep source; tests check which clip it holds ("step" when walking, "up" on stairs).
	/// </summary>
	AudioSource steps;

	/// <summary>
	/// Returns the new component so a property can be set in the same expression, as in
	/// Add&lt;BoxCollider2D&gt;(go).isTrigger = true.
	/// </summary>
	static T Add<T> (GameObject go) where T : Component { return go.AddComponent<T> (); }

	/// <summary>
	/// Gives "" when no controller is set. The tests identify states by controller name (for
	/// example "walkL"), and the empty name shows the sword's controller was cleared after a combo.
	/// </summary>
	static string Ctl (Animator a) { return a.runtimeAnimatorController == null ? "" : a.runtimeAnimatorController.name; }

	/// <summary>
	/// Normalized time of layer 0's current state. The tests wait for a value past 0.4 before
	/// pressing again, so the press lands in the combo window.
	/// </summary>
	static float Frame (Animator a) { return a.GetCurrentAnimatorStateInfo (0).normalizedTime; }

	/// <summary>
	/// t grows by 0.02 per frame whatever the frame's real length, so the default 5 s limit is
	/// about 250 frames. The final Assert makes a timeout fail the test instead of looping on.
	/// </summary>
	static void Until (Func<bool> done, float seconds = 5)
	{
		for (float t = 0; t < seconds && !done (); t += 0.02f)
			Host.Frame ();
		Assert.True (done ());
	}

	/// <summary>
	/// Holds the button for one frame and releases it on the next, so the code sees both the press
	/// and the release; each tap costs two frames.
	/// </summary>
	static void Tap (string button)
	{
		Host.SetButton (button, true);
		Host.Frame ();
		Host.SetButton (button, false);
		Host.Frame ();
	}

	/// <summary>
	/// Only error lines and exceptions fail the test; warnings are not checked here.
	/// </summary>
	static void NoErrors () { Assert.DoesNotContain (Host.Log, l => l.StartsWith ("Error: ") || l.Contains ("Exception")); }

	/// <summary>The example's knight (Scenes.BuildKnight), turning in 0.2 s and with walk given only its
	/// left controller so the body is mirrored for it; with controller set, the KnightController set-up.</summary>
	void BuildKnight (bool controller = false)
	{
		Scenes.TowerKnight t = Scenes.BuildKnight (null, controller);
		kgo = t.gameObject;
		bodyGo = t.body;
		hitBox = t.hitBox;
		camTarget = t.cameraTarget;
		swordCol = t.sword.GetComponent<BoxCollider2D> ();
		hitCol = hitBox.GetComponent<BoxCollider2D> ();
		knight = t.knight;
		energy = t.energy;
		hit = t.hit;
		focus = t.focus;
		ctl = t.controller;
		bodyAnim = bodyGo.GetComponent<Animator> ();
		swordAnim = t.sword.GetComponent<Animator> ();
		// Only the controller set-up has ctl, so cBody is looked up there alone.
		cBody = controller ? ctl.knight.GetComponent<Animator> () : null;
		steps = t.steps;
		// Shortened turn clips keep the waits after a turn short.
		t.animation.turnAround.animationLeft.length = t.animation.turnAround.animationRight.length = 0.2f;
		// With no right walk controller, walking right uses walkL on a mirrored body: T1 sees
		// walkL with body scale -1 while moving right.
		t.animation.walk.animationRight = null;
		// One frame passes before any test sets input.
		Host.Frame ();
	}

	/// <summary>
	/// A bare tagged object with no components; it counts only as a focus target or as the source
	/// passed to WasHit.
	/// </summary>
	static GameObject Enemy (float x, float y = 0)
	{
		var e = new GameObject ("Enemy" + x);
		e.tag = "Enemy";
		e.transform.position = new Vector3 (x, y, 0);
		return e;
	}

	/// <summary>An enemy whose blade meets the knight's sword: the knight's ICombatable strikes it.</summary>
	Foe Opponent ()
	{
		// Placed at x = -1, on the side the idle knight faces (idleL). The blade's SwordComponent
		// reports to the foe, so the recorded damage is what the knight's hit dealt.
		var foe = Enemy (-1).AddComponent<Foe> ();
		var blade = Make ("FoeBlade", foe.transform);
		var sc = Add<SwordComponent> (blade);
		sc.controller = foe.gameObject;
		sc.myWeapon = blade;
		foe.blade = blade;
		return foe;
	}

	/// <summary>
	/// Sends the knight's sword collider to the foe's blade, as if the sword had entered it.
	/// </summary>
	void Strike (Foe foe) { Host.Send (foe.blade, "OnTriggerEnter2D", swordCol); }

	/// <summary>
	/// T must have a public field named "damage" that takes a float; otherwise GetField gives null
	/// or SetValue throws. The trigger collider lets the test send OnTriggerEnter2D to the knight's
	/// hit box.
	/// </summary>
	GameObject Hazard<T> (float damage) where T : Component
	{
		var go = new GameObject (typeof(T).Name);
		Add<BoxCollider2D> (go).isTrigger = true;
		typeof(T).GetField ("damage").SetValue (Add<T> (go), damage);
		return go;
	}

	/// <summary>
	/// The waypoint is a separate object, so its position stays fixed. Tests send OnTriggerStay2D
	/// and OnTriggerExit2D to the knight by hand.
	/// </summary>
	Collider2D StairsTrigger (Vector3 waypoint)
	{
		var st = new GameObject ("stairs A");
		var col = Add<BoxCollider2D> (st);
		col.isTrigger = true;
		var way = new GameObject ("waypoint");
		way.transform.position = waypoint;
		Add<Stairs> (st).nextWaypoint = way.transform;
		return col;
	}

	/// <summary>
	/// Walking right first plays a turn and leaves the knight busy. After that, 0.5 s of walking
	/// covers 0.9-1.1 units (about 2 per second), and 0.2 s of running covers the same (about 5 per
	/// second).
	/// </summary>
	[Fact]
	public void T1_KnightMoves ()
	{
		BuildKnight ();
		Host.SetAxis ("Horizontal", 1);
		Host.Frame ();
		Assert.True (knight.isTurning && knight.isBusy);
		Assert.Equal ("turnAroundL", Ctl (bodyAnim));
		Until (() => Ctl (bodyAnim) == "walkL");
		float x = kgo.transform.position.x;
		Host.Run (0.5f);
		Assert.InRange (kgo.transform.position.x - x, 0.9f, 1.1f);
		Assert.Equal (-1, bodyGo.transform.localScale.x);
		Assert.True (steps.isPlaying);
		Assert.Equal ("step", steps.clip.name);
		Host.SetButton ("Run", true);
		Host.Run (0.2f);
		Assert.Equal ("runR", Ctl (bodyAnim));
		Assert.Equal (1, bodyGo.transform.localScale.x);
		x = kgo.transform.position.x;
		Host.Run (0.2f);
		Assert.InRange (kgo.transform.position.x - x, 0.9f, 1.1f);
		Host.SetAxis ("Horizontal", -1);
		Host.Frame ();
		// Reversing while running plays a sliding turn that carries the knight on to the right by
		// more than 1.2 units before it runs left.
		Assert.Equal ("turnAroundSlideR", Ctl (bodyAnim));
		Host.Run (0.2f);
		Assert.True (kgo.transform.position.x > x + 1.2f);
		Until (() => Ctl (bodyAnim) == "runL");
		Host.SetButton ("Run", false);
		Host.Run (0.1f);
		// Releasing Run while still holding left drops to walkL, and the body scale goes back to
		// 1.
		Assert.Equal ("walkL", Ctl (bodyAnim));
		Assert.Equal (1, bodyGo.transform.localScale.x);
		Host.ReleaseAll ();
		Host.Frame ();
		Assert.Equal ("idleL", Ctl (bodyAnim));
		Assert.False (knight.isWalking);
		// Rolling: focused, the run button crouches and a push rolls.
		Enemy (kgo.transform.position.x - 1);
		// Focus needs an enemy in reach, hence the one placed a unit to the left.
		Tap ("Focus");
		Until (() => knight.isFocused && !knight.isBusy);
		Host.SetButton ("Run", true);
		Host.Frame ();
		Host.SetAxis ("Horizontal", 1);
		Host.Frame ();
		Assert.Equal ("rollR", Ctl (bodyAnim));
		Assert.True (knight.isRolling);
		x = kgo.transform.position.x;
		Until (() => !knight.isRolling);
		Assert.InRange (kgo.transform.position.x - x, 1.6f, 2.1f);
		// The roll moves 1.6-2.1 units and leaves energy at 80-85 out of 100.
		Assert.InRange (energy.GetEnergyLevel (), 80, 85);
		NoErrors ();
	}

	/// <summary>
	/// A joystick axis sets the flag, and releasing everything keeps it; only keyboard input (here
	/// Vertical) clears it.
	/// </summary>
	[Fact]
	public void Controls_JoystickOrKeyboard ()
	{
		BuildKnight ();
		var controls = kgo.GetComponent<KnightControls> ();
		Host.SetAxis ("JoyH", 0.5f);
		Host.Frame ();
		Assert.True (controls.fromJoystick);
		Host.ReleaseAll ();
		Host.Frame ();
		Assert.True (controls.fromJoystick);
		Host.SetAxis ("Vertical", -1);
		Host.Frame ();
		Assert.False (controls.fromJoystick);
	}

	/// <summary>
	/// The first attack costs 10 energy (100 to 90), and the three-step chain deals 10, 15 and then
	/// 25 heavy, leaving 40. One second of rest brings it back to about 50.
	/// </summary>
	[Fact]
	public void T2_KnightAttacks ()
	{
		BuildKnight ();
		var foe = Opponent ();
		Tap ("Fire1");
		Assert.Equal ("attackL", Ctl (bodyAnim));
		Assert.Equal ("swordAL", Ctl (swordAnim));
		Assert.True (knight.isAttacking);
		Assert.Equal (90, energy.GetEnergyLevel ());
		Strike (foe);
		Assert.Equal ((10, false), (foe.damage, foe.heavy));
		// The first chain already combos in the window.
		Until (() => Frame (bodyAnim) > 0.4f);
		Tap ("Fire1");
		Until (() => Ctl (bodyAnim) == "attackComboMidL");
		Assert.Equal ("swordBL", Ctl (swordAnim));
		Strike (foe);
		Assert.Equal ((15, false), (foe.damage, foe.heavy));
		Until (() => Frame (bodyAnim) > 0.4f);
		Tap ("Fire1");
		Until (() => Ctl (bodyAnim) == "attackComboLastL");
		Strike (foe);
		Assert.Equal ((25, true), (foe.damage, foe.heavy));
		Assert.Equal (40, energy.GetEnergyLevel ());
		Until (() => !knight.isAttacking && !knight.isBusy);
		Assert.Equal ("", Ctl (swordAnim));
		Host.Run (1);
		Assert.InRange (energy.GetEnergyLevel (), 49, 51);
		// Charged attack: hold, release, heavy damage that grew while held.
		Host.SetButton ("Fire1", true);
		Until (() => knight.isCharging);
		Host.Run (1);
		Host.SetButton ("Fire1", false);
		Host.Frame ();
		Strike (foe);
		Assert.True (foe.heavy);
		Assert.InRange (foe.damage, 12, 16);
		// Once the charge ends, a plain strike deals 10 light again, so the charged damage is not
		// kept.
		Until (() => !knight.isCharging && !knight.isBusy);
		Strike (foe);
		Assert.Equal ((10, false), (foe.damage, foe.heavy));
		NoErrors ();
	}

	/// <summary>
	/// At full energy (100), argument 8 passes and 9 fails. After AttackDone(4) leaves 50, roll and
	/// attack(4) are not both allowed.
	/// </summary>
	[Fact]
	public void Energy_StrictlyMoreThanCost_AndRecovers ()
	{
		BuildKnight ();
		Assert.False (energy.EnoughEnergyToAttack (9));
		Assert.True (energy.EnoughEnergyToAttack (8));
		energy.AttackDone (4);
		Assert.Equal (50, energy.GetEnergyLevel ());
		Assert.False (energy.EnoughEnergyToRoll () && energy.EnoughEnergyToAttack (4));
		// Holding Run stops recovery: 50 stays 50 for a second.
		Host.SetButton ("Run", true);
		Host.Run (1);
		Assert.Equal (50, energy.GetEnergyLevel ());
		Host.SetButton ("Run", false);
		// Released, a second adds about 10. Six more seconds would reach 120, but the level stops
		// at 100.
		Host.Run (1);
		Assert.InRange (energy.GetEnergyLevel (), 59.5f, 60.5f);
		Host.Run (6);
		Assert.Equal (100, energy.GetEnergyLevel ());
	}

	/// <summary>
	/// A press early in the attack (normalized time under 0.3) is a miss. Even a later press inside
	/// the window then fails to combo, until the chain ends and a new attack starts.
	/// </summary>
	[Fact]
	public void ComboWindow_MissStopsCombosUntilReset ()
	{
		BuildKnight ();
		Tap ("Fire1");
		Assert.True (Frame (bodyAnim) < 0.3f);
		Tap ("Fire1");
		Until (() => Frame (bodyAnim) > 0.4f);
		Tap ("Fire1");
		bool mid = false;
		// The |= keeps a note of whether the combo state showed up at any point before the knight
		// stopped being busy.
		Until (() => (mid |= Ctl (bodyAnim) == "attackComboMidL") || !knight.isBusy);
		Assert.False (mid);
		Host.Frame ();
		Tap ("Fire1");
		Until (() => Frame (bodyAnim) > 0.4f);
		Tap ("Fire1");
		Until (() => Ctl (bodyAnim) == "attackComboMidL");
	}

	/// <summary>
	/// Each Charge call waits 5 s after the blow so energy refills before the next charge. Half a
	/// second of hold gives about 10, and four seconds give 50.
	/// </summary>
	[Fact]
	public void ChargeDamage_GrowsToMax ()
	{
		BuildKnight ();
		var foe = Opponent ();
		int Charge (float hold)
		{
			Host.SetButton ("Fire1", true);
			Until (() => knight.isCharging && bodyAnim.speed == 0);
			Host.Run (hold);
			Host.SetButton ("Fire1", false);
			Host.Frame ();
			Strike (foe);
			Until (() => !knight.isBusy);
			Host.Run (5);
			return foe.damage;
		}
		Assert.InRange (Charge (0.5f), 9, 11);
		Assert.Equal (50, Charge (4));
	}

	/// <summary>
	/// The knight is busy until the guard is up (isBlockingDamage), then free to act. A blocked
	/// 5-damage light blow leaves health at 30, takes energy from 100 to 80, and pushes the knight
	/// right, away from the foe at -1.
	/// </summary>
	[Fact]
	public void T3_KnightBlocks ()
	{
		BuildKnight ();
		var foe = Enemy (-1);
		Host.SetButton ("Fire2", true);
		Host.Frame ();
		Assert.Equal ("blockL", Ctl (bodyAnim));
		Assert.True (knight.isBlocking && knight.isBusy);
		Until (() => knight.isBlockingDamage);
		Assert.False (knight.isBusy);
		float x = kgo.transform.position.x;
		hit.WasHit (foe, 5, false);
		Assert.Equal (30, hit.currentHealth);
		Assert.Equal (80, energy.GetEnergyLevel ());
		Host.Run (0.5f);
		Assert.True (kgo.transform.position.x > x + 0.3f);
		Host.SetButton ("Fire2", false);
		Host.Frame ();
		Assert.Equal ("blockReverseL", Ctl (bodyAnim));
		Assert.False (knight.isBlockingDamage);
		Until (() => !knight.isBlocking && !knight.isBusy);
		Assert.Equal ("idleL", Ctl (bodyAnim));
		// Focused block.
		Tap ("Focus");
		Until (() => knight.isFocused && !knight.isBusy);
		Host.SetButton ("Fire2", true);
		Host.Frame ();
		Assert.Equal ("blockFocusEnterL", Ctl (bodyAnim));
		Until (() => knight.isBlockingDamage);
		Assert.Equal ("blockFocusIdleL", Ctl (bodyAnim));
		Host.SetAxis ("Horizontal", 1);
		Host.Frame ();
		Assert.Equal ("blockFocusWalkL", Ctl (bodyAnim));
		Host.SetAxis ("Horizontal", 0);
		Host.SetButton ("Fire2", false);
		Host.Frame ();
		Assert.Equal ("blockFocusExitL", Ctl (bodyAnim));
		Until (() => !knight.isBlocking && !knight.isBusy);
		Assert.Equal ("idleFocusL", Ctl (bodyAnim));
		NoErrors ();
	}

	/// <summary>
	/// At 0.1 s the guard is not ready (normalized time under 0.5), so the blow lands: 30 to 25
	/// with hitL. Once the guard is ready, a light blow does nothing, and a heavy one still takes 5
	/// (25 to 20).
	/// </summary>
	[Fact]
	public void Block_OnlyOnceGuardIsReady ()
	{
		BuildKnight ();
		var foe = Enemy (-1);
		Host.SetButton ("Fire2", true);
		Host.Run (0.1f);
		Assert.True (knight.isBlocking && Frame (bodyAnim) < 0.5f);
		hit.WasHit (foe, 5, false);
		Assert.Equal (25, hit.currentHealth);
		Assert.Equal ("hitL", Ctl (bodyAnim));
		Until (() => !knight.isBusy);
		Host.SetButton ("Fire2", false);
		Host.Frame ();
		Host.SetButton ("Fire2", true);
		Until (() => knight.isBlockingDamage);
		hit.WasHit (foe, 5, false);
		Assert.Equal (25, hit.currentHealth);
		hit.WasHit (foe, 5, true);
		Assert.Equal (20, hit.currentHealth);
	}

	/// <summary>
	/// The enemy at -2 is nearer than the one at 3, so it is locked first. The camera zooms to
	/// about 3, and its target leaves the knight for (-1, 1, 0), halfway in x between the knight at
	/// 0 and the enemy.
	/// </summary>
	[Fact]
	public void T4_KnightFocus ()
	{
		BuildKnight ();
		var near = Enemy (-2);
		var far = Enemy (3);
		Enemy (20);
		Tap ("Focus");
		Assert.True (knight.isFocused && knight.isBusy);
		Assert.Equal ("idleFocusEnterL", Ctl (bodyAnim));
		Until (() => !knight.isBusy);
		Assert.Equal ("idleFocusL", Ctl (bodyAnim));
		Assert.Same (near, focus.GetCurrentEnemy ());
		Assert.InRange (Camera.main.orthographicSize, 2.8f, 3);
		Assert.Null (camTarget.transform.parent);
		Assert.Equal (new Vector3 (-1, 1, 0), camTarget.transform.position);
		Host.SetAxis ("FocusChange", 1);
		Host.Run (0.1f);
		Assert.Same (far, focus.GetCurrentEnemy ());
		Assert.Equal (KnightDirection.Right, focus.GetFocusDirection ());
		Host.SetAxis ("FocusChange", 0);
		Host.Frame ();
		// Walking left while locked on the right-hand enemy plays walkFocusR: the knight keeps
		// facing the target.
		Host.SetAxis ("Horizontal", -1);
		Host.Frame ();
		Assert.Equal ("walkFocusR", Ctl (bodyAnim));
		Host.ReleaseAll ();
		// With no enemy left active, focus ends; the camera goes back to about 5 and the target
		// rejoins the knight at (0, 1, 0).
		near.SetActive (false);
		far.SetActive (false);
		Host.Frame ();
		Assert.False (knight.isFocused);
		Until (() => !knight.isBusy);
		Host.Run (1);
		Assert.InRange (Camera.main.orthographicSize, 5, 5.2f);
		Assert.Same (kgo.transform, camTarget.transform.parent);
		Assert.Equal (new Vector3 (0, 1, 0), camTarget.transform.localPosition);
		// Unfocused, the change stick does nothing.
		Host.SetAxis ("FocusChange", 1);
		Host.Frame ();
		NoErrors ();
	}

	/// <summary>
	/// Enemies at 3, -1.5 and 1, plus one at (-4, 3) that is never chosen. The nearest, at 1, is
	/// locked first. Each change steps one enemy to the given side and stays put at the end: +1
	/// gives 3, +1 stays at 3, then -1 gives 1, -1 gives -1.5, and -1 stays there.
	/// </summary>
	[Fact]
	public void Focus_NearestFirst_ThenSideways ()
	{
		BuildKnight ();
		var a = Enemy (3);
		var b = Enemy (-1.5f);
		var c = Enemy (1);
		Enemy (-4, 3);
		Host.SetButton ("Focus", true);
		Host.Frame ();
		Host.Frame ();
		Host.SetButton ("Focus", false);
		Assert.Same (c, focus.GetCurrentEnemy ());
		Until (() => !knight.isBusy);
		foreach (var (sign, expected) in new[] { (1f, a), (1f, a), (-1f, c), (-1f, b), (-1f, b), (1f, c), (1f, a) }) {
			Host.SetAxis ("FocusChange", sign);
			Host.Frame ();
			Host.SetAxis ("FocusChange", 0);
			Host.Frame ();
			Assert.Same (expected, focus.GetCurrentEnemy ());
		}
		// The locked enemy gone, a change made before the knight's own check starts from the nearest.
		a.SetActive (false);
		// With 3 disabled, the step starts from the nearest (1), so -1 lands on -1.5.
		focus.MoveToNextEnemy (-1);
		Assert.Same (b, focus.GetCurrentEnemy ());
		// Held for two frames, the focus button toggled once: a tap leaves.
		Tap ("Focus");
		Assert.False (knight.isFocused);
	}

	/// <summary>
	/// Tower is loaded first, so the reload after death makes two "Loaded level Tower" lines. The
	/// rock's 6 takes health from 30 to 24, and the bar colour is Lerp(red, green, 24/30 = 0.8).
	/// </summary>
	[Fact]
	public void T5_KnightIsHit ()
	{
		Host.SetScenes ("Tower");
		Application.LoadLevel ("Tower");
		BuildKnight ();
		var bar = hit.healthSprite.GetComponent<SpriteRenderer> ();
		Assert.False (bar.enabled);
		float x = kgo.transform.position.x;
		Host.Send (Hazard<Rock> (6), "OnTriggerEnter2D", hitCol);
		Assert.Equal (24, hit.currentHealth);
		Assert.True (knight.isBeingHit && knight.isBusy);
		Assert.Equal ("hitL", Ctl (bodyAnim));
		Assert.Equal (Color.Lerp (Color.red, Color.green, 0.8f), bar.color);
		Until (() => !knight.isBeingHit);
		Assert.InRange (kgo.transform.position.x - x, 0.4f, 0.6f);
		// An arrow deals 1 and goes; a heavy hand gets through a raised guard.
		var quiver = new GameObject ("Quiver");
		var arrow = Make ("Arrow", quiver.transform, typeof(BoxCollider2D), typeof(Arrow));
		// The arrow takes 1 (24 to 23), and its parent, the quiver, is destroyed.
		Host.Send (arrow, "OnTriggerEnter2D", hitCol);
		Host.Frame ();
		Assert.Equal (23, hit.currentHealth);
		Assert.True (quiver == null);
		Until (() => !knight.isBusy);
		Host.SetButton ("Fire2", true);
		Until (() => knight.isBlockingDamage);
		// The boss hand's 3 gets through the raised guard: 23 to 20.
		Host.Send (Hazard<BossLeftHandDamage> (3), "OnTriggerEnter2D", hitCol);
		Assert.Equal (20, hit.currentHealth);
		Host.ReleaseAll ();
		Until (() => !knight.isBusy);
		// Area damage pushes the given distance to the given side.
		x = kgo.transform.position.x;
		// Area damage of 2 with a push of 1.5 moves the knight left by 1.5-1.7 and leaves 18.
		hit.InsideAreaDamage (quiver, 2, 1.5f, true);
		Until (() => !knight.isBusy);
		Assert.InRange (x - kgo.transform.position.x, 1.5f, 1.7f);
		Assert.Equal (18, hit.currentHealth);
		// Spikes finish the knight: the death clip plays, then the scene reloads.
		Host.Send (Hazard<SpikesComponent> (20), "OnTriggerEnter2D", hitCol);
		Assert.True (knight.isDying);
		Assert.Equal ("deathL", Ctl (bodyAnim));
		Host.Run (0.4f);
		Assert.False (kgo == null);
		Host.Run (0.2f);
		Assert.True (kgo == null);
		Assert.Equal (2, Host.Log.Count (l => l == "Loaded level Tower"));
		NoErrors ();
	}

	/// <summary>
	/// The named scene is loaded within 0.6 s of the call.
	/// </summary>
	[Fact]
	public void Respawn_LoadsNamedScene ()
	{
		Host.SetScenes ("Tower", "Boss Stage 3");
		BuildKnight ();
		hit.RespawnAndLoadScene ("Boss Stage 3");
		Host.Run (0.6f);
		Assert.Equal ("Boss Stage 3", Application.loadedLevelName);
	}

	/// <summary>
	/// Standing in the trigger and pushing up starts a climb toward the waypoint at (2, 2), facing
	/// right. Horizontal input is ignored during the climb, x and y stay equal along the diagonal,
	/// and the climb ends exactly on the waypoint.
	/// </summary>
	[Fact]
	public void T6_Stairs ()
	{
		BuildKnight ();
		var col = StairsTrigger (new Vector3 (2, 2, 0));
		Host.Send (kgo, "OnTriggerStay2D", col);
		Assert.True (knight.isWithinStairs);
		Host.SetAxis ("Vertical", 1);
		Host.Frame ();
		Assert.True (knight.isWalkingStairs);
		Assert.Equal ("stairsUpR", Ctl (bodyAnim));
		Assert.Equal (KnightDirection.Right, knight.currentDirection);
		Assert.Equal ("up", steps.clip.name);
		Host.SetAxis ("Horizontal", -1);
		Host.Run (0.5f);
		Assert.Equal (kgo.transform.position.x, kgo.transform.position.y, 3);
		Host.SetAxis ("Horizontal", 0);
		Until (() => !knight.isWalkingStairs);
		Assert.Equal (new Vector3 (2, 2, 0), kgo.transform.position);
		Host.ReleaseAll ();
		Host.Send (kgo, "OnTriggerExit2D", col);
		Assert.False (knight.isWithinStairs);
		// After leaving the trigger, walking keeps y at 2 and plays the mirrored walkL.
		Host.SetAxis ("Horizontal", 1);
		Host.Run (0.5f);
		Assert.Equal ("walkL", Ctl (bodyAnim));
		Assert.Equal (2, kgo.transform.position.y);
		NoErrors ();
	}

	/// <summary>
	/// A climb starts only when the vertical axis points toward the waypoint's height: up to a
	/// higher one, down to a lower one.
	/// </summary>
	[Theory]
	[InlineData (2, 1, true)]
	[InlineData (2, -1, false)]
	[InlineData (-2, -1, true)]
	[InlineData (-2, 1, false)]
	public void Stairs_EnterFromBottomUpOrTopDown (float waypointY, float axis, bool climbs)
	{
		BuildKnight ();
		Host.Send (kgo, "OnTriggerStay2D", StairsTrigger (new Vector3 (1, waypointY, 0)));
		Host.SetAxis ("Vertical", axis);
		Host.Frame ();
		Assert.Equal (climbs, knight.isWalkingStairs);
		Assert.Equal (climbs, kgo.transform.position.y != 0);
	}

	/// <summary>
	/// Only the knight's hit box starts an interaction; the sword does not. While interacting,
	/// Fire1 does not attack. Leaving the trigger, or the lever being disabled, ends the
	/// interaction.
	/// </summary>
	[Fact]
	public void T7_Interactions ()
	{
		BuildKnight ();
		var lever = new GameObject ("Lever");
		Add<BoxCollider2D> (lever).isTrigger = true;
		Add<ElementActionComponent> (lever);
		Host.Send (lever, "OnTriggerEnter2D", swordCol);
		Assert.False (knight.isInteracting);
		Host.Send (lever, "OnTriggerEnter2D", hitCol);
		Assert.True (knight.isInteracting);
		Tap ("Fire1");
		Assert.False (knight.isAttacking);
		Host.Send (lever, "OnTriggerExit2D", hitCol);
		Assert.False (knight.isInteracting);
		Tap ("Fire1");
		Assert.True (knight.isAttacking);
		Host.Send (lever, "OnTriggerEnter2D", hitCol);
		lever.SetActive (false);
		Assert.False (knight.isInteracting);
		NoErrors ();
	}

	/// <summary>
	/// The controller set-up uses "CBody." names and starts facing right. Its combo deals the same
	/// 10, 15 and 25 heavy as the plain set-up.
	/// </summary>
	[Fact]
	public void T8_KnightController ()
	{
		BuildKnight (true);
		var foe = Opponent ();
		Host.SetAxis ("Horizontal", 1);
		Host.Run (0.1f);
		Assert.Equal ("CBody.WalkR", Ctl (cBody));
		Assert.Equal ("step", steps.clip.name);
		Host.SetButton ("Run", true);
		Host.Run (0.1f);
		Assert.Equal ("CBody.RunningR", Ctl (cBody));
		Host.ReleaseAll ();
		Host.Frame ();
		// Attack, combos in the window, damage by step.
		Tap ("Fire1");
		Assert.Equal (KnightController.KnightState.ATTACKING, ctl.currentState);
		Assert.Equal ("CBody.AttackR", Ctl (cBody));
		Assert.Equal ("swordAR", Ctl (swordAnim));
		Strike (foe);
		Assert.Equal ((10, false), (foe.damage, foe.heavy));
		Until (() => Frame (cBody) > 0.4f);
		Tap ("Fire1");
		Until (() => Ctl (cBody) == "CBody.ComboMidR");
		Strike (foe);
		Assert.Equal ((15, false), (foe.damage, foe.heavy));
		Until (() => Frame (cBody) > 0.4f);
		Tap ("Fire1");
		Until (() => Ctl (cBody) == "CBody.ComboLastR");
		Strike (foe);
		Assert.Equal ((25, true), (foe.damage, foe.heavy));
		Until (() => ctl.currentState == KnightController.KnightState.NOTBUSY);
		// Charge: damage grows while held, and resets with the combat state.
		Host.SetButton ("Fire1", true);
		Until (() => ctl.currentState == KnightController.KnightState.CHARGING);
		Host.Run (1);
		Host.SetButton ("Fire1", false);
		Host.Frame ();
		Strike (foe);
		Assert.True (foe.heavy);
		Assert.InRange (foe.damage, 12, 16);
		Until (() => ctl.currentState == KnightController.KnightState.NOTBUSY);
		Strike (foe);
		Assert.Equal ((10, false), (foe.damage, foe.heavy));
		// The trigger axis attacks as the button does.
		Host.SetAxis ("Fire1", -1);
		Host.Frame ();
		Host.SetAxis ("Fire1", 0);
		Host.Frame ();
		Assert.Equal ("CBody.AttackR", Ctl (cBody));
		Until (() => ctl.currentState == KnightController.KnightState.NOTBUSY);
		// Block: the guard takes the blow on energy.
		Host.SetButton ("Fire2", true);
		// With the guard up (past 0.55 of the block clip), a blocked 5-damage rock costs 20
		// energy.
		Until (() => Ctl (cBody) == "CBody.BlockR" && Frame (cBody) > 0.55f);
		float e = energy.GetEnergyLevel ();
		Host.Send (Hazard<Rock> (5), "OnTriggerEnter2D", hitCol);
		Assert.Equal (e - 20, energy.GetEnergyLevel ());
		Assert.Equal ("CBody.BlockR", Ctl (cBody));
		// The blow that drains the energy breaks the guard, which is down once the knight recovers.
		while (energy.GetEnergyLevel () > 0)
			Host.Send (Hazard<Rock> (1), "OnTriggerEnter2D", hitCol);
		Assert.Equal ("CBody.DamageR", Ctl (cBody));
		Host.SetButton ("Fire2", false);
		Host.Frame ();
		Until (() => ctl.currentState == KnightController.KnightState.NOTBUSY);
		// Fire2 is released, so after three seconds' rest the guard is not raised and a light rock
		// still lands.
		Host.Run (3);
		Host.Send (Hazard<Rock> (1), "OnTriggerEnter2D", hitCol);
		Assert.Equal ("CBody.DamageR", Ctl (cBody));
		Until (() => ctl.currentState == KnightController.KnightState.NOTBUSY);
		float x = kgo.transform.position.x;
		// Jump steps the knight back by about one unit.
		Tap ("Jump");
		Assert.Equal ("CBody.StepBackR", Ctl (cBody));
		Until (() => ctl.currentState == KnightController.KnightState.NOTBUSY);
		Assert.InRange (x - kgo.transform.position.x, 0.9f, 1.2f);
		// Focus held, the knight out of the enemies' range: focus ends and the next attack runs.
		Host.SetButton ("Focus", true);
		Host.Frame ();
		Assert.True (ctl.isFocused);
		// Moving 100 units away leaves no enemy in reach, so focus ends even though the button is
		// held.
		kgo.transform.position += new Vector3 (100, 0, 0);
		Host.Run (0.1f);
		Assert.False (ctl.isFocused);
		Tap ("Fire1");
		Assert.Equal (KnightController.KnightState.ATTACKING, ctl.currentState);
		Until (() => ctl.currentState == KnightController.KnightState.NOTBUSY);
		Host.ReleaseAll ();
		Host.Frame ();
		kgo.transform.position -= new Vector3 (100, 0, 0);
		// Focus and roll.
		Host.Run (6);
		Enemy (kgo.transform.position.x + 2);
		Host.SetButton ("Focus", true);
		Host.Frame ();
		Assert.True (ctl.isFocused);
		Host.SetButton ("Run", true);
		Host.Frame ();
		Host.SetAxis ("Horizontal", -1);
		x = kgo.transform.position.x;
		Host.Frame ();
		Assert.Equal ("CBody.RollFocusL", Ctl (cBody));
		Until (() => ctl.currentState == KnightController.KnightState.NOTBUSY);
		Assert.InRange (x - kgo.transform.position.x, 1.8f, 2.2f);
		Host.ReleaseAll ();
		Host.Frame ();
		Assert.False (ctl.isFocused);
		// Hit, then a killing blow: death, then back at the start.
		Host.Send (Hazard<Rock> (5), "OnTriggerEnter2D", hitCol);
		Assert.Equal ("CBody.DamageL", Ctl (cBody));
		Until (() => ctl.currentState == KnightController.KnightState.NOTBUSY);
		// Health is already down from the 5-damage hit, so 25 more is a killing blow. After death
		// the knight is back at the origin, and a 29-damage rock then leaves it BUSY instead of
		// DYING, since health has been refilled.
		Host.Send (Hazard<Rock> (25), "OnTriggerEnter2D", hitCol);
		Assert.Equal (KnightController.KnightState.DYING, ctl.currentState);
		Assert.Equal ("CBody.DeathL", Ctl (cBody));
		Until (() => ctl.currentState == KnightController.KnightState.NOTBUSY);
		Assert.Equal (Vector3.zero, kgo.transform.position);
		Host.Send (Hazard<Rock> (29), "OnTriggerEnter2D", hitCol);
		Assert.Equal (KnightController.KnightState.BUSY, ctl.currentState);
		// An enemy's part keeps its state's controllers when it turns.
		var part = Make ("EnemyPart", null, typeof(Animator), typeof(CombatComponentEnemy)).GetComponent<CombatComponentEnemy> ();
		part.controllerIdle = new[] { new RuntimeAnimatorController ("idleL"), new RuntimeAnimatorController ("idleR") };
		part.controllerAlert = new[] { new RuntimeAnimatorController ("alertL"), new RuntimeAnimatorController ("alertR") };
		part.UpdateState (KnightDirection.Left, KnightBehaviour.Idle);
		part.Alert (KnightDirection.Left);
		part.UpdateDirection (KnightDirection.Right);
		Assert.Equal ("alertR", Ctl (part.animator));
		NoErrors ();
	}
}

/// <summary>An opponent that records the blows it takes.</summary>
public class Foe : MonoBehaviour, ICombatable
{
	/// <summary>
	/// The child that receives the knight's sword trigger in Strike.
	/// </summary>
	public GameObject blade;
	/// <summary>
	/// Overwritten by each WasHit, so it holds only the latest blow.
	/// </summary>
	public int damage;
	public bool heavy;

	/// <summary>
	/// The foe never strikes back; only the blows it takes are recorded.
	/// </summary>
	public void HitOpponent (GameObject opponent) { }

	public void WasHit (GameObject opponent, int damage, bool isHeavy)
	{
		this.damage = damage;
		heavy = isHeavy;
	}
}
