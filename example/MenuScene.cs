/*
 * Builds the main menu scene in code and reads its state back. NewButton and MenuButton make
 * Image-and-Button objects; their onClick is wired as a persistent listener by method name, and
 * menu buttons get a UIBtActions with a Highlight image. BuildMenu loads the level, creates the
 * language controller and the filtered camera, and wires UIMenus, its panels, the ordered button
 * arrays, the config rows, the message box and the brightness screen. All of this happens under a
 * UI root kept inactive until the end. Menu wraps BuildMenu and returns a closure that describes
 * the open menu, the lit button and the current values.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>001: the main menu scene.</summary>
public static partial class Scenes
{
	/// <summary>
	/// With no method the button gets no listener, as the message box and gamma buttons do.
	/// </summary>
	public static Button NewButton (string name, Transform parent, string method = null)
	{
		var b = Make (name, parent, typeof(Image), typeof(Button)).GetComponent<Button> ();
		if (method != null)
			b.onClick.AddPersistentListener (method);
		return b;
	}

	/// <summary>
	/// The scene number defaults to 0; only the chapter buttons pass one (1 and 3).
	/// </summary>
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

	/// <summary>The language controller with the translation table (translation.csv, or the given table).</summary>
	public static LanguageController Language (string table = null)
	{
		// Kept inactive until translationFile is set, so the controller has its table when it
		// wakes. With no table given, translation.csv is read from the application's base
		// directory, and ReadAllText throws if it isn't there.
		GameObject lang = Make ("Language", null);
		lang.SetActive (false);
		var lc = lang.AddComponent<LanguageController> ();
		lc.translationFile = new TextAsset (table ?? System.IO.File.ReadAllText (System.IO.Path.Combine (AppContext.BaseDirectory, "translation.csv")));
		lang.SetActive (true);
		return lc;
	}

	/// <summary>The menu scene's handles: the menus, the message box, the brightness screen and the camera's filter.</summary>
	public class MenuScene
	{
		public UIMenus ui;
		public MSGBoxManager box;
		public UIGammaController gamma;
		public CameraFilterPack_Color_BrightContrastSaturation fx;
		/// <summary>
		/// A button counts as lit when its UIBtActions Highlight image is enabled.
		/// </summary>
		public bool Lit (GameObject b) { return b.GetComponent<UIBtActions> ().Highlight.enabled; }
		/// <summary>
		/// Goes from config row to the row's SecondaryMenu, then to its UIScrollListOption's
		/// ValueText. Rows follow the Option enum: 0 Resolution, 1 FullScreen, 2 Volume, 3
		/// Language.
		/// </summary>
		public Text Value (int row) { return ui.OrderBtnsMenuConfig [row].GetComponent<UIBtActions> ().SecondaryMenu.GetComponent<UIScrollListOption> ().ValueText; }
	}

	public const string MainMenu = "MainMenuEarlyAccess";

	/// <summary>
	/// 001: the main menu scene, level <paramref name="scene"/> loaded: camera with the brightness filter,
	/// the language controller with the translation table, the menus and their buttons (persistent
	/// listeners by name), the message box and the brightness screen. <paramref name="beforeActive"/>
	/// runs before the menus wake.
	/// </summary>
	public static MenuScene BuildMenu (string scene = MainMenu, Action beforeActive = null)
	{
		// The resolutions registered here are what a Resolution row can step through.
		Host.SetScenes (MainMenu, "Room", "Street", "Tower");
		Host.SetResolutions (new Resolution (800, 600), new Resolution (1280, 720), new Resolution (1920, 1080));
		Application.LoadLevel (scene);
		Language ();
		var m = new MenuScene ();
		GameObject cam = Make ("Camera", null, typeof(Camera), typeof(CameraFilterPack_Color_BrightContrastSaturation));
		cam.tag = "MainCamera";
		m.fx = cam.GetComponent<CameraFilterPack_Color_BrightContrastSaturation> ();
		var root = Make ("UI", null);
		// Everything below is built while the root is off; it is turned on only at the end, after
		// beforeActive.
		root.SetActive (false);
		UIMenus ui = m.ui = Make ("Menus", root.transform, typeof(UIMenus)).GetComponent<UIMenus> ();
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
		// Each array lists its buttons in order; the state line searches them in this order for
		// the first lit one.
		ui.OrderBtnsMenuHome = new[] { MenuButton ("NewGame", home, "PressNewGame"), MenuButton ("PlayGame", home, "PressPlayBtnMainScene"),
			MenuButton ("Options", home, "PressConfigBtn"), MenuButton ("Exit", home, "PressExitBtn") };
		ui.OrderBtnsMenuPlay = new[] { MenuButton ("PlayNew", play, "PressNewGame"), MenuButton ("Chapters", play, "PressChapterBtn"),
			MenuButton ("Continue", play, "PressContinueGame") };
		ui.OrderBtnsMenuPause = new[] { MenuButton ("Resume", pause, "PressPlayBtn"), MenuButton ("PauseOptions", pause, "PressConfigBtn"),
			MenuButton ("Quit", pause, "PressCancelBtn") };
		ui.OrderBtnsMenuChapter = new[] { MenuButton ("Chapter1", chapter, "OnLoadScene", 1), MenuButton ("Chapter2", chapter, "OnLoadScene", 3) };
		// One row per Option value in declaration order. Each row has no click listener; its child
		// UIScrollListOption is set as the row's SecondaryMenu.
		ui.OrderBtnsMenuConfig = Enum.GetValues (typeof(UIScrollListOption.Option)).Cast<UIScrollListOption.Option> ().Select (o => {
			GameObject row = MenuButton (o.ToString (), config, null);
			var list = Make (o + "List", row.transform, typeof(UIScrollListOption)).GetComponent<UIScrollListOption> ();
			list.option = o;
			list.ValueText = Make (o + "Value", list.transform, typeof(Text)).GetComponent<Text> ();
			row.GetComponent<UIBtActions> ().SecondaryMenu = list.gameObject;
			return row;
		}).ToArray ();
		// The brightness row is added last, at index 4, so Value's rows 0 to 3 stay the scroll
		// lists. Its SecondaryBtn opens the gamma screen through showMenuGamma.
		GameObject bright = MenuButton ("Brightness", config, null);
		bright.GetComponent<UIBtActions> ().SecondaryBtn = NewButton ("BrightnessGo", bright.transform, "showMenuGamma");
		ui.OrderBtnsMenuConfig = ui.OrderBtnsMenuConfig.Append (bright).ToArray ();
		MSGBoxManager box = m.box = ui.MSGbox = Make ("MsgBox", root.transform, typeof(MSGBoxManager)).GetComponent<MSGBoxManager> ();
		box.panel = Make ("Panel", box.transform);
		box.titulo = Make ("Title", box.panel.transform, typeof(Text)).GetComponent<Text> ();
		box.mensaje = Make ("Message", box.panel.transform, typeof(Text)).GetComponent<Text> ();
		box.btn_OK = NewButton ("OK", box.panel.transform);
		box.btn_Cancel = NewButton ("Cancel", box.panel.transform);
		GameObject gamma = Make ("Gamma", root.transform);
		// The brightness screen starts hidden.
		gamma.SetActive (false);
		ui.MenuGamma = gamma;
		UIGammaController g = m.gamma = ui.UIGammaCtrl = gamma.AddComponent<UIGammaController> ();
		g.SL = Make ("Slider", gamma.transform, typeof(Slider)).GetComponent<Slider> ();
		// Brightness goes from 0 to 2, and every slider change calls UpdateBrightgness.
		g.SL.maxValue = 2;
		g.SL.onValueChanged.AddListener (v => g.UpdateBrightgness ());
		g.btn_OK = NewButton ("GammaOK", gamma.transform);
		g.btn_Cancel = NewButton ("GammaCancel", gamma.transform);
		// Runs while the root is still off, so a caller can change any field before the menus
		// wake.
		beforeActive?.Invoke ();
		root.SetActive (true);
		return m;
	}

	/// <summary>001: the main menu scene (see <see cref="BuildMenu"/>). Keys: any key, arrows, Return, Escape.</summary>
	public static Func<string> Menu ()
	{
		MenuScene scene = BuildMenu ();
		UIMenus ui = scene.ui;
		MSGBoxManager box = scene.box;
		return () => {
			GameObject[] menus = { ui.MenuHome, ui.MenuPlay, ui.MenuPause, ui.MenuConfig, ui.MenuGamma, ui.MenuChapter };
			// If more than one menu is active, the earlier one in this list is reported.
			GameObject open = menus.FirstOrDefault (m => m.activeSelf);
			GameObject[] buttons = ui.OrderBtnsMenuHome.Concat (ui.OrderBtnsMenuPlay).Concat (ui.OrderBtnsMenuPause).Concat (ui.OrderBtnsMenuConfig).Concat (ui.OrderBtnsMenuChapter).ToArray ();
			// Only buttons shown in the hierarchy count, so a lit button on a hidden menu is
			// ignored.
			GameObject selected = buttons.FirstOrDefault (b => b.activeInHierarchy && scene.Lit (b));
			// Values joins the four scroll rows' texts with "|".
			return "menu=" + (open == null ? "none" : open.name) + " selected=" + (selected == null ? "-" : selected.name)
				+ (box.isAct ? " msgbox=\"" + box.mensaje.text + "\"" : "")
				+ " values=" + string.Join ("|", Enumerable.Range (0, 4).Select (r => scene.Value (r).text))
				+ " brightness=" + F (scene.fx.ChangeBrightness) + " timeScale=" + F (Time.timeScale)
				+ " level=" + Application.loadedLevelName + (Application.isQuitting ? " quit" : "");
		};
	}
}
