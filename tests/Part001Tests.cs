/*
 * Drives the game's menu, translation, message, lighting, effect and small scene scripts through a
 * simulated host, with one xUnit test per job M1 to M12 followed by tests for the rules those jobs
 * rely on. Each test builds its objects with Make or the Scenes builders and advances time with
 * Host.Frame and Host.Run. It feeds input with Host.SetKey and Host.SetAxis, then asserts on
 * object state, PlayerPrefs, Screen and AudioListener. Receiver turns the messages the scripts
 * send into one string, and NoErrors fails a test when Host.Log holds an exception or an "Error: "
 * line. Host.Reset starts a second scenario inside the same test.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Menu = Scenes.MenuScene;

/// <summary>001_part: menus, text, lights and effects (jobs M1 to M12).</summary>
public class Part001Tests : SceneTest
{
	// Receivers for the messages the 001 files send to objects outside this code.
	public class Receiver : MonoBehaviour
	{
		/// <summary>
		/// Each handled message appends its name and a semicolon, so one string comparison checks
		/// both which messages arrived and in what order. An untouched receiver stays equal to "".
		/// </summary>
		public string got = "";
		/// <summary>
		/// The handlers are private and reached only by message name, so each name must match the
		/// sent message exactly. PausePlayer also records its flag, so M1 can tell PauseTrue from
		/// PauseFalse.
		/// </summary>
		void PausePlayer (bool p) { got += "Pause" + p + ";"; }
		void SuckLight (GameObject room) { got += "SuckLight;"; }
		void BeginEndSuckLight () { got += "End;"; }
		void act_load (Active_miniGame from) { got += "act_load;"; }
		void Ping () { got += "Ping;"; }
	}

	/// <summary>
	/// Short alias for the main menu scene name, used for building and for checking which level is
	/// loaded.
	/// </summary>
	const string Main = Scenes.MainMenu;

	/// <summary>
	/// Each press holds the key down for one frame and up for the next, so menu code sees both
	/// edges. Press(Return, 2) runs four frames and gives two full down/up cycles.
	/// </summary>
	static void Press (KeyCode k, int times = 1)
	{
		for (int i = 0; i < times; i++) {
			Host.SetKey (k, true);
			Host.Frame ();
			Host.SetKey (k, false);
			Host.Frame ();
		}
	}

	/// <summary>The start's menu scene, level <paramref name="scene"/> loaded; with <paramref name="player"/>, a Player that takes the pause messages.</summary>
	static Menu Build (string scene, bool player = false)
	{
		// The setup callback adds a Player-tagged object with a Receiver only when player is true,
		// so the pause messages have somewhere to be recorded.
		Menu m = Scenes.BuildMenu (scene, () => {
			if (player)
				Make ("Player", null, typeof(Receiver)).tag = "Player";
		});
		// One frame lets the built objects start before any key is pressed.
		Host.Frame ();
		return m;
	}

	void NoErrors ()
	{
		// Fails on any log line that mentions an exception or starts with "Error: ". Warnings and
		// other lines pass.
		Assert.DoesNotContain (Host.Log, l => l.Contains ("Exception") || l.StartsWith ("Error: "));
	}

	[Fact]
	public void M1_Menus ()
	{
		Menu m = Build (Main);
		GameObject[] home = m.ui.OrderBtnsMenuHome;
		// The home menu stays hidden until Space is pressed. After that the second button, index
		// 1, is lit, not the first.
		Assert.False (m.ui.MenuHome.activeSelf);
		Press (KeyCode.Space);
		Assert.True (m.ui.MenuHome.activeSelf);
		Assert.True (m.Lit (home [1]));
		Assert.False (m.Lit (home [0]));
		// Right moves the highlight from index 1 to 2, and the lit button's sprite is named "on".
		Press (KeyCode.RightArrow);
		Assert.True (m.Lit (home [2]));
		Assert.False (m.Lit (home [1]));
		Assert.Equal ("on", home [2].GetComponent<Image> ().sprite.name);
		// Index 2 opens the config menu and hides home; Escape from config raises the message box
		// instead of leaving at once.
		Press (KeyCode.Return);
		Assert.True (m.ui.MenuConfig.activeSelf);
		Assert.False (m.ui.MenuHome.activeSelf);
		Press (KeyCode.Escape);
		Assert.True (m.box.panel.activeSelf);
		NoErrors ();

		// A fresh host, so the room scene starts with a Player and no state left from the main
		// menu.
		Host.Reset ();
		m = Build ("Room", player: true);
		Press (KeyCode.Escape);
		Assert.True (m.ui.MenuPause.activeSelf);
		// Opening pause stops time by setting timeScale to 0.
		Assert.Equal (0f, Time.timeScale);
		// Escape answers the apply box from the pause's config on its release, which then leaves pause open.
		Press (KeyCode.Return, 2);
		Assert.True (m.ui.MenuConfig.activeSelf);
		// Two Escapes are needed: the first raises the apply box and the second answers it.
		Press (KeyCode.Escape, 2);
		Assert.False (m.box.isAct);
		Assert.True (m.ui.MenuPause.activeSelf);
		Press (KeyCode.Escape);
		Assert.False (m.ui.MenuPause.activeSelf);
		Assert.Equal (1f, Time.timeScale);
		// EndsWith is used because only the last two messages matter: pause true on opening, then
		// false on closing with time back at 1.
		Assert.EndsWith ("PauseTrue;PauseFalse;", GameObject.FindWithTag ("Player").GetComponent<Receiver> ().got);
		NoErrors ();
	}

	/// <summary>Home, right to Config, Enter: the config menu.</summary>
	static void OpenConfig ()
	{
		// Space shows home with index 1 lit, and Right moves to index 2, the config entry.
		Press (KeyCode.Space);
		Press (KeyCode.RightArrow);
		Press (KeyCode.Return);
	}

	[Fact]
	public void M2_ConfigMenu ()
	{
		Menu m = Build (Main);
		OpenConfig ();
		// Config starts at resolution index 2, and one step right shows 800X600.
		Assert.Equal (2, m.ui.ConfigUni.indxResolution);
		Press (KeyCode.RightArrow);
		Assert.Equal ("800X600", m.Value (0).text);
		// Each Down moves to the next row: 0 resolution, 1 full screen, 2 volume, 3 language, as
		// the Value index checks show.
		Press (KeyCode.DownArrow);
		Press (KeyCode.RightArrow);
		Assert.Equal ("ON", m.Value (1).text);
		Press (KeyCode.DownArrow);
		// One Left on the volume row shows 90%.
		Press (KeyCode.LeftArrow);
		Assert.Equal ("90%", m.Value (2).text);
		Press (KeyCode.DownArrow);
		Press (KeyCode.RightArrow);
		// The language changes at once, before anything is applied, which is why the apply box
		// text below is already Spanish.
		Assert.Equal ("ES", LanguageController.instance.currentLanguage);
		Assert.Equal ("Spanish", m.Value (3).text);
		Press (KeyCode.Escape);
		Assert.Equal ("¿Aplicar los cambios?", m.box.mensaje.text);
		// OK writes the chosen settings to PlayerPrefs, applies them to Screen and AudioListener,
		// closes the box and returns to home.
		m.box.btn_OK.onClick.Invoke ();
		Assert.False (m.box.panel.activeSelf);
		Assert.True (m.ui.MenuHome.activeSelf);
		Assert.Equal (800, PlayerPrefs.GetInt ("ResolutionWidth"));
		Assert.Equal (1, PlayerPrefs.GetInt ("FullScreen"));
		Assert.Equal (0.9f, PlayerPrefs.GetFloat ("Volume"), 3);
		// Brightness was not changed here, so 1 is stored.
		Assert.Equal (1f, PlayerPrefs.GetFloat ("Brightness"));
		Assert.Equal (800, Screen.width);
		Assert.True (Screen.fullScreen);
		Assert.Equal (0.9f, AudioListener.volume, 3);
		NoErrors ();
	}

	[Fact]
	public void M3_BrightnessScreen ()
	{
		Menu m = Build (Main);
		OpenConfig ();
		// Each pass opens the brightness screen, sets the slider to 1.5 and closes it a different
		// way. Only OK keeps 1.5; Cancel and Escape put brightness back to 1.
		foreach (string end in new[] { "cancel", "escape", "ok" }) {
			// Four Downs reach the row below language, the brightness entry.
			Press (KeyCode.DownArrow, 4);
			Press (KeyCode.Return);
			Host.Frame ();
			Assert.True (m.ui.MenuGamma.activeSelf);
			// Moving the slider changes the brightness live, before any button is used, so Cancel
			// and Escape have a value to undo.
			m.gamma.SL.value = 1.5f;
			Assert.Equal (1.5f, m.fx.ChangeBrightness);
			if (end == "cancel")
				m.gamma.btn_Cancel.onClick.Invoke ();
			else if (end == "escape")
				Press (KeyCode.Escape);
			else
				m.gamma.btn_OK.onClick.Invoke ();
			Assert.False (m.ui.MenuGamma.activeSelf);
			Assert.True (m.ui.MenuConfig.activeSelf);
			Assert.Equal (end == "ok" ? 1.5f : 1f, m.fx.ChangeBrightness);
		}
		// Only the last pass, the OK one, stores 1.5 in PlayerPrefs.
		Assert.Equal (1.5f, PlayerPrefs.GetFloat ("Brightness"));
		NoErrors ();
	}

	[Fact]
	public void M4_NewGameContinueChaptersExit ()
	{
		// MaxScene 2 gives a saved game, and ENDGAME 1 makes the chapter entry of the play menu
		// reachable.
		PlayerPrefs.SetInt ("MaxScene", 2);
		PlayerPrefs.SetInt ("ENDGAME", 1);
		Menu m = Build (Main, player: true);
		Press (KeyCode.Space);
		// Two Rights from index 1 reach index 3, the exit entry, and Return quits.
		Press (KeyCode.RightArrow, 2);
		Press (KeyCode.Return);
		Assert.True (Application.isQuitting);
		// The highlight wraps from the last entry, 3, to 0, New Game, whose overwrite warning
		// appears because a save exists.
		Press (KeyCode.RightArrow);
		Press (KeyCode.Return);
		Assert.Equal ("Starting a new game overwrites your saved progress. Continue?", m.box.mensaje.text);
		m.box.btn_Cancel.onClick.Invoke ();
		// Cancel leaves the main scene loaded.
		Assert.Equal (Main, Application.loadedLevelName);
		Press (KeyCode.RightArrow);
		Press (KeyCode.Return);
		// The play menu opens with index 2 lit. Return there continues at the saved scene,
		// MaxScene 2, which is Street, and leaves time running.
		Assert.True (m.ui.MenuPlay.activeSelf);
		Press (KeyCode.Return);
		Assert.Equal ("Street", Application.loadedLevelName);
		Assert.Equal (1f, Time.timeScale);

		// In Street, Escape opens pause, and Right then Return pick the quit entry.
		Press (KeyCode.Escape);
		Press (KeyCode.RightArrow);
		Press (KeyCode.Return);
		Assert.Equal ("Quit to the main menu? Progress since the last scene will be lost.", m.box.mensaje.text);
		// Enter on Cancel leaves no Enter pending for the pause menu's next selection.
		m.ui.msgBtnSelectCancel (true);
		// Return answers the box on Cancel. Left then shows that the pause menu is still open and
		// taking input.
		Press (KeyCode.Return);
		Press (KeyCode.LeftArrow);
		Assert.True (m.ui.MenuPause.activeSelf);
		Press (KeyCode.RightArrow);
		Press (KeyCode.Return);
		// This time OK returns to the main scene. MaxScene stays 2, because loading a lower level
		// does not lower it.
		m.box.btn_OK.onClick.Invoke ();
		Assert.Equal (Main, Application.loadedLevelName);
		Assert.Equal (2, PlayerPrefs.GetInt ("MaxScene"));

		// The main scene's own controller gives way to the kept one.
		Menu copy = Build (Main);
		// Space reaches the kept controller's menus, so copy's home stays hidden.
		Press (KeyCode.Space);
		Assert.False (copy.ui.MenuHome.activeSelf);
		// Return opens play, and Left from index 2 lands on 1, the chapter entry, which is present
		// because ENDGAME is 1.
		Press (KeyCode.Return);
		Press (KeyCode.LeftArrow);
		Press (KeyCode.Return);
		Assert.True (m.ui.MenuChapter.activeSelf);
		// In the chapter menu, Right then Return loads Tower, and reaching it raises MaxScene to
		// 3.
		Press (KeyCode.RightArrow);
		Press (KeyCode.Return);
		Assert.Equal ("Tower", Application.loadedLevelName);
		Assert.Equal (3, PlayerPrefs.GetInt ("MaxScene"));
		NoErrors ();
	}

	[Fact]
	public void M5_MessageBox ()
	{
		Scenes.Language ();
		// The box is wired by hand with a panel, title, message text and two buttons, so only the
		// manager itself is exercised.
		var box = Make ("Box", null, typeof(MSGBoxManager)).GetComponent<MSGBoxManager> ();
		box.panel = Make ("panel", box.transform);
		box.titulo = Make ("t", box.panel.transform, typeof(Text)).GetComponent<Text> ();
		box.mensaje = Make ("m", box.panel.transform, typeof(Text)).GetComponent<Text> ();
		box.btn_OK = Scenes.NewButton ("ok", box.panel.transform);
		box.btn_Cancel = Scenes.NewButton ("cancel", box.panel.transform);
		Host.Frame ();
		// After the first frame the panel is hidden until PutMsgBox shows it.
		Assert.False (box.panel.activeSelf);
		string got = "";
		// The subscribers record which event fired. "ok;cancel;" at the end shows that each click
		// raises only its own event.
		box.PulseOk += () => got += "ok;";
		box.PulseCancel += () => got += "cancel;";
		foreach (Button b in new[] { box.btn_OK, box.btn_Cancel }) {
			// The message argument is a translation tag and is shown translated. The title is
			// shown as given.
			box.PutMsgBox ("Config", "_ApplyChanges");
			Assert.True (box.panel.activeSelf && box.isAct);
			Assert.Equal ("Config", box.titulo.text);
			Assert.Equal ("Apply the changes?", box.mensaje.text);
			b.onClick.Invoke ();
			// Either button hides the panel and clears isAct.
			Assert.False (box.panel.activeSelf || box.isAct);
		}
		Assert.Equal ("ok;cancel;", got);
	}

	[Fact]
	public void M6_Translation ()
	{
		LanguageController lc = Scenes.Language ();
		// Two languages are supported, with English first.
		Assert.Equal (new[] { "UK", "ES" }, lc.languagesSupported);
		string[] tags = { "_ApplyChanges", "_OverwriteNotification", "_PressExitBtnOnGame", "_UK", "_ES" };
		// English strings are kept from before the switch so they can be compared with the Spanish
		// ones below.
		string[] uk = tags.Select (t => lc.Get_Translation (t)).ToArray ();
		Assert.Equal ("English", lc.Get_Translation ("_UK"));
		lc.SetLanguage ("ES");
		Assert.Equal ("ES", PlayerPrefs.GetString ("LANGUAGE"));
		Assert.Equal ("Inglés", lc.Get_Translation ("_UK"));
		// Each tag must translate to something other than itself in English, and to a different
		// text in Spanish.
		for (int i = 0; i < tags.Length; i++) {
			Assert.NotEqual (tags [i], uk [i]);
			Assert.NotEqual (uk [i], lc.Get_Translation (tags [i]));
		}
		NoErrors ();

		// A restart loads the saved choice.
		Host.Reset ();
		// The saved LANGUAGE key is read when the controller is built again, so no SetLanguage
		// call is needed.
		PlayerPrefs.SetString ("LANGUAGE", "ES");
		Assert.Equal ("Inglés", Scenes.Language ().Get_Translation ("_UK"));
	}

	[Fact]
	public void M7_QuickMessages ()
	{
		Scenes.Language ();
		GameObject cam = Make ("Camera", null, typeof(Camera));
		cam.tag = "MainCamera";
		// The object is built inactive and activated only after every field is set. Unity runs
		// Awake on activation, so start-up sees all panels filled in.
		var go = new GameObject ("QM");
		go.SetActive (false);
		var qm = go.AddComponent<QuickMessaging> ();
		Image P (string n) { return Make (n, go.transform, typeof(Image)).GetComponent<Image> (); }
		Text X (string n) { return Make (n, go.transform, typeof(Text)).GetComponent<Text> (); }
		qm.uiPanelError = P ("pe"); qm.uiTextError = X ("te");
		qm.uiPanelObj = P ("po"); qm.uiTextObj = X ("to");
		qm.uiPanelNPC = P ("pn"); qm.uiTextNPC = X ("tn");
		qm.uiPanelAnsMachine = P ("pa"); qm.uiTextAnsMachine = X ("ta");
		qm.tape = P ("tape");
		// A two-second tape clip.
		qm.tapeSound = new AudioClip { name = "tape", length = 2 };
		go.SetActive (true);
		Host.Frame ();
		// One second in, the NPC panel and text are partly shown at the asserted alpha. Three
		// seconds later both are faded to zero.
		qm.QuickMessageNPC ("_UK");
		Host.Run (1);
		Assert.Equal ("English", qm.uiTextNPC.text);
		Assert.Equal (0.88235295f, qm.uiPanelNPC.color.a, 3);
		Assert.Equal (0.88235295f, qm.uiTextNPC.color.a, 3);
		Host.Run (3);
		Assert.Equal (0f, qm.uiPanelNPC.color.a);
		Assert.Equal (0f, qm.uiTextNPC.color.a);

		// The answering-machine message adds an AudioSource to the main camera that plays the tape
		// clip. It fades the tape image in, and once the message is done the AudioSource is
		// removed, not just stopped.
		qm.QuickMessageAnsMachine ("_ES");
		Host.Frame ();
		AudioSource tape = cam.GetComponent<AudioSource> ();
		Assert.True (tape.isPlaying);
		Assert.Equal ("tape", tape.clip.name);
		Host.Run (1);
		Assert.True (qm.tape.color.a > 0.8f);
		Assert.Equal ("Spanish", qm.uiTextAnsMachine.text);
		Host.Run (3);
		Assert.Null (cam.GetComponent<AudioSource> ());
		Assert.True (qm.tape.color.a < 0.01f);

		// A tape message cut short by another message leaves no tape panel shown.
		qm.QuickMessageAnsMachine ("_ES");
		// A tape message 0.3 seconds in is interrupted by an object message. Four seconds later
		// the panel, text and tape are all at zero alpha.
		Host.Run (0.3f);
		qm.QuickMessageOBJ ("_UK");
		Host.Run (4);
		Assert.Equal (0f, qm.uiPanelAnsMachine.color.a);
		Assert.Equal (0f, qm.uiTextAnsMachine.color.a);
		Assert.Equal (0f, qm.tape.color.a);
		NoErrors ();
	}

	static GrayscaleCircleEffect Grayscale ()
	{
		GameObject cam = Make ("Camera", null, typeof(Camera), typeof(GrayscaleCircleEffect));
		return cam.GetComponent<GrayscaleCircleEffect> ();
	}

	[Fact]
	public void M8_GrayscaleCircleEffect ()
	{
		GrayscaleCircleEffect fx = Grayscale ();
		var focus = Make ("focus").transform;
		// A focus at y -2.5 with the centre at zero yields a screen offset of (0, -0.5) in the
		// shader.
		focus.position = new Vector3 (0, -2.5f, 0);
		int done = 0;
		// The blend runs for one second: strength is 0.5 at half a second, and by 1.1 seconds it
		// is 1 and the callback has fired once.
		fx.BlendIn (focus, Vector3.zero, 1f, () => done++);
		Host.Run (0.5f);
		Assert.Equal (0.5f, fx.effectStrength, 2);
		Host.Run (0.6f);
		Assert.Equal (1, done);
		Assert.Equal (1f, fx.effectStrength);
		fx.radius = 0.3f;
		// An innerRadius of -0.5 reaches the shader as 0.5, so the value sent is not the raw
		// field.
		fx.innerRadius = -0.5f;
		// Cleared first, so the material read below can only come from this render call.
		Graphics.lastBlitMaterial = null;
		// OnRenderImage is non-public, so it is called through reflection with two render
		// textures, as the camera would call it.
		MethodInfo render = typeof(GrayscaleCircleEffect).GetMethod ("OnRenderImage", BindingFlags.Instance | BindingFlags.NonPublic);
		render.Invoke (fx, new object[] { new RenderTexture (), new RenderTexture () });
		Material mat = Graphics.lastBlitMaterial;
		Assert.Equal (1f, mat.GetFloat ("_effectStrength"));
		Assert.Equal (0.5f, mat.GetFloat ("_innerRadius"));
		Assert.Equal (0.3f, mat.GetFloat ("_radius"));
		Assert.Equal (0f, mat.GetVector ("_screenOffset").x, 3);
		Assert.Equal (-0.5f, mat.GetVector ("_screenOffset").y, 3);
		NoErrors ();
	}

	static Light NewLight (string name, float intensity, bool active = true, LightType type = LightType.Point)
	{
		// Builds a light with the given intensity and type, optionally deactivated, so tests can
		// check lights that are switched off.
		Light l = Make (name, null, typeof(Light)).GetComponent<Light> ();
		l.intensity = intensity;
		l.type = type;
		l.gameObject.SetActive (active);
		return l;
	}

	static LightControlHighLight Sun ()
	{
		// A Sun-tagged controller with day factor 1, night factor 0.2 and fade speed 1.
		var go = new GameObject ("Sun");
		go.tag = "Sun";
		var c = go.AddComponent<LightControlHighLight> ();
		c.FactorDay = 1;
		c.FactorNight = 0.2f;
		c.FadeVelocity = 1;
		return c;
	}

	[Fact]
	public void M9_DayAndNightLights ()
	{
		// A lamp at 2, an inactive light at 1 and a directional light at 1.
		Light lamp = NewLight ("lamp", 2), off = NewLight ("off", 1, false), dir = NewLight ("dir", 1, true, LightType.Directional);
		LightControlHighLight sun = Sun ();
		Host.Frame ();
		// The inactive light changes at once to 1 × 0.2 = 0.2, while active lights fade.
		sun.ChangeLightsToNight ();
		Assert.Equal (0.2f, off.intensity, 3);
		Host.Run (0.5f);
		// The lamp fades from 2 toward 2 × 0.2 = 0.4 at one unit per second, so it passes 1.5 at
		// half a second and is settled by two seconds.
		Assert.Equal (1.5f, lamp.intensity, 2);
		Host.Run (1.5f);
		Assert.Equal (0.4f, lamp.intensity, 3);
		// Directional lights keep their intensity.
		Assert.Equal (1f, dir.intensity);
		// Day returns each light to its own starting value times FactorDay 1: the lamp to 2 and
		// the inactive light to 1.
		sun.ChangeLightsToDay ();
		Host.Run (2f);
		Assert.Equal (2f, lamp.intensity, 3);
		Assert.Equal (1f, off.intensity, 3);
		NoErrors ();
	}

	/// <summary>
	/// Handles to the pieces BuildRoom wires, so tests can fire the trigger and inspect the lights
	/// and the monster's messages.
	/// </summary>
	class Room { public SuckLight suck; public Light[] lights; public Light red; public Collider2D monster; public Receiver ghost; }

	static Room BuildRoom ()
	{
		// A Sun with day factor 0.5 is present during the room tests.
		Sun ().FactorDay = 0.5f;
		var r = new Room ();
		var go = new GameObject ("Room");
		// The room stays inactive until SuckLight's fields are set.
		go.SetActive (false);
		r.lights = new[] { NewLight ("l1", 2), NewLight ("l2", 1) };
		// The red light starts at intensity 0, as a child of the room, with SuckLightOnOff on it.
		r.red = NewLight ("RED", 0);
		r.red.transform.SetParent (go.transform, false);
		r.red.gameObject.AddComponent<SuckLightOnOff> ();
		r.suck = go.AddComponent<SuckLight> ();
		r.suck.Lights = r.lights;
		r.suck.RedLight = r.red.gameObject;
		r.suck.SuckTime = 1;
		r.suck.RedLightTime = 1.5f;
		r.suck.RedLightIntensity = 3;
		go.SetActive (true);
		// Ghost is tagged Monster and carries a Receiver, so the SuckLight and End messages sent
		// to it are recorded.
		GameObject ghost = Make ("Ghost", null, typeof(BoxCollider2D), typeof(Receiver));
		ghost.tag = "Monster";
		r.monster = ghost.GetComponent<Collider2D> ();
		r.ghost = ghost.GetComponent<Receiver> ();
		Host.Frame ();
		return r;
	}

	[Fact]
	public void M10_LightsDrainedByMonster ()
	{
		Room r = BuildRoom ();
		// The monster entering the trigger starts the drain. After 0.2 seconds, light 0 is below
		// its start of 2 but above 1.
		Host.Send (r.suck.gameObject, "OnTriggerEnter2D", r.monster);
		Host.Run (0.2f, 0.01f);
		Assert.True (r.lights [0].intensity < 2f && r.lights [0].intensity > 1f);
		Host.Run (3f, 0.01f);
		// Three seconds later the lights are disabled, and the monster received SuckLight, then
		// End.
		Assert.False (r.suck.LightsOn);
		Assert.All (r.lights, l => Assert.False (l.enabled));
		Assert.Equal ("SuckLight;End;", r.ghost.got);
		// Reactivating the red light's object turns its Light off, even though enabled was set
		// just before.
		r.red.gameObject.SetActive (false);
		r.red.enabled = true;
		r.red.gameObject.SetActive (true);
		Assert.False (r.red.enabled);
		// Switching on restores each light's original intensity, 2 and 1. In the comparison, -1
		// would mark a disabled light.
		r.suck.ChangeStatusLight (true);
		Assert.True (r.suck.LightsOn);
		Assert.Equal (new[] { 2f, 1f }, r.lights.Select (l => l.enabled ? l.intensity : -1));
		r.suck.ChangeStatusLight (false);
		Assert.All (r.lights, l => Assert.False (l.enabled));
		// RestoreLight enables all lights again after they were switched off.
		r.suck.RestoreLight ();
		Assert.All (r.lights, l => Assert.True (l.enabled));
		NoErrors ();
	}

	[Fact]
	public void M11_ArcadeLauncher ()
	{
		// The prefab sits under an inactive holder, so it never runs itself. Its empty Receiver
		// shows that only the instance got act_load.
		var holder = new GameObject ("Prefabs");
		holder.SetActive (false);
		GameObject prefab = Make ("Arcade", holder.transform, typeof(Receiver));
		GameObject player = Make ("Player");
		GameObject root = Make ("RootGame");
		// The root starts inactive. StartGame turns it on and parents the game instance under it.
		root.SetActive (false);
		var go = new GameObject ("Launcher");
		go.SetActive (false);
		var mg = go.AddComponent<Active_miniGame> ();
		mg.GAMEprefab = prefab;
		mg.RootGame = root;
		mg.DisableGO = new[] { player };
		go.SetActive (true);
		Host.Frame ();
		mg.StartGame ();
		Assert.True (root.activeSelf);
		Assert.Same (root.transform, mg.GAME.transform.parent);
		Assert.True (mg.GAME.activeInHierarchy);
		Assert.Equal ("act_load;", mg.GAME.GetComponent<Receiver> ().got);
		// Objects in DisableGO are switched off while the game runs.
		Assert.False (player.activeSelf);
		// Holding X ends the game after more than one second: at 1 second it still runs, and at
		// 2.1 seconds the root is off, the player is back and the instance is destroyed.
		Host.SetKey (KeyCode.X, true);
		Host.Run (1f);
		Assert.True (root.activeSelf);
		Host.Run (1.1f);
		Assert.False (root.activeSelf);
		Assert.True (player.activeSelf);
		// Unity's overloaded == treats a destroyed object as null, which is why == is used instead
		// of Assert.Null.
		Assert.True (mg.GAME == null);
		Assert.Equal ("", prefab.GetComponent<Receiver> ().got);
		NoErrors ();
	}

	[Fact]
	public void M12_SmallSceneHelpers ()
	{
		// The prompt shows the joystick hint while a joystick axis is used and the key hint after
		// keyboard input.
		var prompt = Make ("Prompt", null, typeof(ChangePressKeyyJoyKey)).GetComponent<ChangePressKeyyJoyKey> ();
		prompt.MsgJoy = Make ("joy");
		prompt.MsgKey = Make ("key");
		var stick = Make ("Stick", null, typeof(Animator), typeof(JoystickMini3)).GetComponent<JoystickMini3> ();
		stick.Anim = stick.GetComponent<Animator> ();
		Host.SetAxis ("JoyH", 1);
		Host.Frame ();
		Assert.True (prompt.MsgJoy.activeSelf && !prompt.MsgKey.activeSelf);
		// ReleaseAll clears the joystick axis before the keyboard axis is set.
		Host.ReleaseAll ();
		Host.SetAxis ("Horizontal", -1);
		Host.Frame ();
		Assert.True (!prompt.MsgJoy.activeSelf && prompt.MsgKey.activeSelf);
		// Horizontal -1 sets only the left flag, +1 switches to right, and releasing clears both.
		Assert.True (stick.Anim.GetBool ("left") && !stick.Anim.GetBool ("right"));
		Host.SetAxis ("Horizontal", 1);
		Host.Frame ();
		Assert.True (!stick.Anim.GetBool ("left") && stick.Anim.GetBool ("right"));
		Host.ReleaseAll ();
		Host.Frame ();
		// With no input the key hint stays, so the prompt changes only on input.
		Assert.True (prompt.MsgKey.activeSelf && !stick.Anim.GetBool ("right"));

		GameObject player = Make ("Player", null, typeof(BoxCollider2D));
		player.tag = "Player";
		var zoom = Make ("Zoom", null, typeof(Zooms)).GetComponent<Zooms> ();
		zoom.cam = Make ("cam", null, typeof(Camera)).GetComponent<Camera> ();
		zoom.zoomFactor = 3;
		zoom.timeZoom = 1;
		var act = Make ("Act", null, typeof(activeArrayObj)).GetComponent<activeArrayObj> ();
		GameObject hidden = Make ("hidden");
		hidden.SetActive (false);
		act.EnableGO = new[] { hidden };
		Host.Frame ();
		// The player enters both triggers: the zoom brings the orthographic size to 3 in about one
		// second, and the activator turns hidden on.
		Host.Send (zoom.gameObject, "OnTriggerEnter2D", player.GetComponent<Collider2D> ());
		Host.Send (act.gameObject, "OnTriggerEnter2D", player.GetComponent<Collider2D> ());
		Host.Run (1.1f);
		Assert.Equal (3f, zoom.cam.orthographicSize, 1);
		Assert.True (hidden.activeSelf);

		var cc = Make ("cc", null, typeof(controlCollider)).GetComponent<controlCollider> ();
		// controlCollider switches its object g off and on.
		cc.g = hidden;
		cc.DesactivaHijo ();
		Assert.False (hidden.activeSelf);
		cc.ActivaHijo ();
		Assert.True (hidden.activeSelf);
		var end = Make ("end", null, typeof(EndAnimSendMsg)).GetComponent<EndAnimSendMsg> ();
		// Sending SendMsg makes the script send Msg2Send to Obj2SendMsg, whose Receiver records
		// Ping.
		end.Obj2SendMsg = Make ("target", null, typeof(Receiver));
		end.Msg2Send = "Ping";
		Host.Send (end.gameObject, "SendMsg");
		Assert.Equal ("Ping;", end.Obj2SendMsg.GetComponent<Receiver> ().got);

		var gf = Make ("Farewell", null, typeof(GirlFarewell)).GetComponent<GirlFarewell> ();
		gf.Player = player.transform;
		gf.Girl = Make ("Girl", null, typeof(Animator)).transform;
		gf.AnimGirl = gf.Girl.GetComponent<Animator> ();
		gf.AnimHeart = Make ("Heart", null, typeof(Animator)).GetComponent<Animator> ();
		gf.HeartUI = Make ("HeartUI");
		gf.GirlUI = Make ("GirlUI");
		gf.HeartUI.SetActive (false);
		gf.GirlUI.SetActive (false);
		// GirlFarewell compares the player's distance with Dist 5.
		gf.Dist = 5;
		var reset = new GameObject ("Reset");
		// The reset object is built inactive, so activating it is what triggers the reset.
		reset.SetActive (false);
		var gfa = reset.AddComponent<GirlFarewellActive> ();
		gfa.GF = gf; gfa.AnimGirl = gf.AnimGirl; gfa.AnimHeart = gf.AnimHeart; gfa.HeartUI = gf.HeartUI; gfa.GirlUI = gf.GirlUI;
		gfa.FatherObj = Make ("Father").transform;
		// At 10 units, beyond Dist, the girl turns sad and the heart falls. Within Dist, the heart
		// and girl UI show and the girl and heart objects are hidden.
		player.transform.position = new Vector3 (10, 0, 0);
		Host.Frame ();
		Assert.True (gf.Sad && gf.AnimGirl.GetBool ("sad") && gf.AnimHeart.GetBool ("fall"));
		player.transform.position = Vector3.zero;
		Host.Frame ();
		Assert.True (gf.HeartUI.activeSelf && gf.GirlUI.activeSelf);
		Assert.False (gf.Girl.gameObject.activeSelf || gf.AnimHeart.gameObject.activeSelf);
		// Activating the reset clears Sad, hides both UIs, clears the sad flag, re-enables the
		// heart and parents HeartUI to FatherObj.
		reset.SetActive (true);
		Assert.False (gf.Sad || gf.HeartUI.activeSelf || gf.GirlUI.activeSelf || gf.AnimGirl.GetBool ("sad"));
		Assert.True (gf.AnimHeart.gameObject.activeSelf);
		Assert.Same (gfa.FatherObj, gf.HeartUI.transform.parent);
		NoErrors ();
	}

	// ---- the rules the jobs rest on ----

	[Fact]
	public void Config_ApplyVsCancelRoundTripThroughPrefs ()
	{
		// A saved 1280×720 maps to resolution index 1, and every saved value is applied at
		// start-up.
		PlayerPrefs.SetInt ("ResolutionWidth", 1280);
		PlayerPrefs.SetInt ("ResolutionHeight", 720);
		PlayerPrefs.SetInt ("FullScreen", 1);
		PlayerPrefs.SetFloat ("Volume", 0.5f);
		PlayerPrefs.SetFloat ("Brightness", 1.3f);
		Menu m = Build (Main);
		Assert.Equal (1, m.ui.ConfigUni.indxResolution);
		Assert.Equal (1.3f, m.fx.ChangeBrightness);
		Assert.Equal (1280, Screen.width);
		Assert.True (Screen.fullScreen);
		Assert.Equal (0.5f, AudioListener.volume);
		OpenConfig ();
		// Changes the resolution, full screen and volume rows, then leaves with Escape and Cancel.
		Press (KeyCode.RightArrow);
		Press (KeyCode.DownArrow);
		Press (KeyCode.RightArrow);
		Press (KeyCode.DownArrow);
		Press (KeyCode.RightArrow);
		Assert.Equal (2, m.ui.ConfigUni.indxResolution);
		Press (KeyCode.Escape);
		// Cancel restores every changed value from the saved prefs. PlayerPrefs, Screen and the
		// menu's own fields are left as before.
		m.box.btn_Cancel.onClick.Invoke ();
		Assert.True (m.ui.MenuHome.activeSelf);
		Assert.Equal (1, m.ui.ConfigUni.indxResolution);
		Assert.True (m.ui.ConfigUni.FullScreen);
		Assert.Equal (0.5f, m.ui.ConfigUni.Volume);
		Assert.Equal (1280, PlayerPrefs.GetInt ("ResolutionWidth"));
		Assert.Equal (0.5f, PlayerPrefs.GetFloat ("Volume"));
		Assert.Equal (1280, Screen.width);
		NoErrors ();
	}

	/// <summary>
	/// With ENDGAME 0, the chapter entry at index 1 is hidden and skipped: Left from 2 goes to 0,
	/// and Right from 0 goes to 2. With ENDGAME 1 it is reachable both ways.
	/// </summary>
	[Theory]
	[InlineData (0, 0, 2)]
	[InlineData (1, 1, 1)]
	public void PlayMenu_ChapterSkippedWhileEndgameIsZero (int endgame, int afterLeft, int afterRightFromZero)
	{
		PlayerPrefs.SetInt ("MaxScene", 1);
		PlayerPrefs.SetInt ("ENDGAME", endgame);
		Menu m = Build (Main);
		GameObject[] play = m.ui.OrderBtnsMenuPlay;
		Press (KeyCode.Space);
		Press (KeyCode.Return);
		Assert.Equal (endgame == 1, play [1].activeSelf);
		Assert.True (m.Lit (play [2]));
		Press (KeyCode.LeftArrow);
		Assert.True (m.Lit (play [afterLeft]));
		// afterLeft more Lefts reach index 0 in both cases: none when already there, one from
		// index 1.
		Press (KeyCode.LeftArrow, afterLeft);
		Press (KeyCode.RightArrow);
		Assert.True (m.Lit (play [afterRightFromZero]));
	}

	[Theory]
	[InlineData (-1, 2, 2)]
	[InlineData (2, 1, 2)]
	[InlineData (2, 3, 3)]
	public void MaxScene_OnlyGrows (int saved, int load, int expected)
	{
		// A saved value of -1 means no key is saved, and loading level 2 stores 2. A saved 2 stays
		// after loading 1 and becomes 3 after loading 3.
		if (saved >= 0)
			PlayerPrefs.SetInt ("MaxScene", saved);
		Build (Main);
		Application.LoadLevel (load);
		Assert.Equal (expected, PlayerPrefs.GetInt ("MaxScene"));
	}

	[Fact]
	public void NewGame_OverwritesProgressWithFirstScene ()
	{
		PlayerPrefs.SetInt ("MaxScene", 3);
		Menu m = Build (Main);
		Press (KeyCode.Space);
		Press (KeyCode.LeftArrow);
		Press (KeyCode.Return);
		// OK on the warning loads Room and resets MaxScene to 1 although 3 was saved. It also
		// hides home and keeps time running.
		m.box.btn_OK.onClick.Invoke ();
		Assert.Equal ("Room", Application.loadedLevelName);
		Assert.Equal (1, PlayerPrefs.GetInt ("MaxScene"));
		Assert.False (m.ui.MenuHome.activeSelf);
		Assert.Equal (1f, Time.timeScale);
	}

	[Fact]
	public void Translation_ArgumentsUnknownTagsAndBadRows ()
	{
		// The table mixes CRLF and LF line ends and has an empty line, a text with braces, a short
		// row, rows of only separators and a final row.
		LanguageController lc = Scenes.Language ("KEY;UK;ES\r\n_Hi;Hello {0} and {1};Hola {0} y {1}\r\n\r\n_Br;{x};{x}\n_Short;only\n;;\n;;\n_End;end;fin\n");
		// Tags are trimmed before lookup, and the arguments fill {0} and {1}.
		Assert.Equal ("Hello Ana and Bo", lc.Get_Translation (" _Hi ", "Ana", "Bo"));
		// A text with braces but no numbered slot comes back unchanged and logs no error.
		Assert.Equal ("{x}", lc.Get_Translation ("_Br"));
		// An unknown tag returns the trimmed tag itself.
		Assert.Equal ("_Nope", lc.Get_Translation ("  _Nope "));
		Assert.Equal ("only", lc.Get_Translation ("_Short"));
		Assert.DoesNotContain (Host.Log, l => l.StartsWith ("Error: "));
		lc.SetLanguage ("ES");
		Assert.Equal ("Hola Ana y Bo", lc.Get_Translation ("_Hi", "Ana", "Bo"));
		// _Short has no Spanish column, so Spanish gives a single space while English gave "only".
		Assert.Equal (" ", lc.Get_Translation ("_Short"));
		Assert.Equal ("fin", lc.Get_Translation ("_End"));
		// After SetLanguage("FR"), lookups give the English column.
		lc.SetLanguage ("FR");
		Assert.Equal ("end", lc.Get_Translation ("_End"));
		Assert.DoesNotContain (Host.Log, l => l.StartsWith ("Error: "));
	}

	[Fact]
	public void SuckLight_DrainReachesZeroWithRedFlash ()
	{
		Room r = BuildRoom ();
		Host.Send (r.suck.gameObject, "OnTriggerEnter2D", r.monster);
		// last holds the previous intensity, so each frame checks that the drain never rises and
		// never drops below zero beyond rounding.
		float last = 2f, redPeak = 0f;
		int firstRed = -1, drained = -1;
		// 300 frames of 0.01 seconds cover three seconds.
		for (int i = 0; i < 300; i++) {
			Host.Frame (0.01f);
			Assert.InRange (r.lights [0].intensity, -1e-4f, last);
			last = r.lights [0].intensity;
			if (firstRed < 0 && r.red.enabled)
				firstRed = i;
			redPeak = Mathf.Max (redPeak, r.red.enabled ? r.red.intensity : 0);
			// On the first frame with End, both lights are exactly 0, and the lock and red light
			// are still on.
			if (drained < 0 && r.ghost.got.Contains ("End")) {
				drained = i;
				Assert.Equal (new[] { 0f, 0f }, r.lights.Select (l => l.intensity));
				Assert.True (r.suck.LightLock && r.red.enabled);
			}
		}
		// The red light first shows around half a second in and the drain ends around one second
		// in, with the red light peaking near intensity 3.
		Assert.InRange (firstRed, 48, 53);
		Assert.InRange (drained, 98, 110);
		Assert.Equal (3f, redPeak, 1);
		// By three seconds, the red light, the lock and the lights-on flag are all off.
		Assert.False (r.red.enabled || r.suck.LightLock || r.suck.LightsOn);
		// A second entry after the drain sends no further messages.
		Host.Send (r.suck.gameObject, "OnTriggerEnter2D", r.monster);
		Assert.Equal ("SuckLight;End;", r.ghost.got);
		NoErrors ();
	}

	/// <summary>
	/// Each case ends at its target strength and calls back exactly once. A zero duration finishes
	/// and calls back inside the BlendIn call.
	/// </summary>
	[Theory]
	[InlineData (true, 1f, 1f)]
	[InlineData (false, 1f, 0f)]
	[InlineData (true, 0f, 1f)]
	public void Grayscale_BlendEndsClampedAndCallsBackOnce (bool blendIn, float seconds, float end)
	{
		GrayscaleCircleEffect fx = Grayscale ();
		fx.effectStrength = blendIn ? 0 : 1;
		int done = 0;
		if (blendIn)
			fx.BlendIn (seconds, () => done++);
		else
			fx.BlendOut (seconds, () => done++);
		Assert.Equal (seconds == 0 ? 1 : 0, done);
		// In 0.3-second steps, a one-second blend is unfinished after 0.9 seconds and done after
		// 1.5 seconds.
		Host.Run (0.9f, 0.3f);
		Assert.Equal (seconds == 0 ? 1 : 0, done);
		Host.Run (0.6f, 0.3f);
		Assert.Equal (end, fx.effectStrength);
		Assert.Equal (1, done);
	}
}
