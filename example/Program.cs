using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the game: builds the main scene of a part (menu, arcade or tower) from the project's
/// classes, then reads one step a line from standard input until it ends:
///   FRAMES [Axis=value] [Button] [Key]   runs FRAMES frames with those held (a KeyCode name is a key)
///   send OBJECT MESSAGE [OTHER [NX,NY]]  delivers an engine message (trigger, collision, animation event)
///   click OBJECT [VALUE]                 clicks a button (runs its onClick) or sets a slider to VALUE
/// and prints the Debug log and, after each step, one line of the scene's state.
/// </summary>
public static class Program
{
	public static int Main (string[] args)
	{
		string scene = args.Length > 0 ? args [0] : "";
		Func<string> state;
		switch (scene) {
		case "menu": state = Scenes.Menu (); break;
		case "arcade": state = Scenes.Arcade (); break;
		case "tower": state = Scenes.Tower (); break;
		default:
			Console.Error.WriteLine ("usage: dotnet run --project example -- menu|arcade|tower < steps");
			return 2;
		}
		Host.Frame ();
		Console.WriteLine (state ());
		string line;
		while ((line = Console.ReadLine ()) != null) {
			string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words [0].StartsWith ("#"))
				continue;
			if (words [0] == "send")
				Send (words);
			else if (words [0] == "click")
				Click (words);
			else
				Hold (words);
			Console.WriteLine (state ());
		}
		return 0;
	}

	static void Hold (string[] words)
	{
		int frames = int.Parse (words [0], CultureInfo.InvariantCulture);
		Host.ReleaseAll ();
		foreach (string w in words.Skip (1)) {
			string[] kv = w.Split ('=');
			if (kv.Length == 2)
				Host.SetAxis (kv [0], float.Parse (kv [1], CultureInfo.InvariantCulture));
			else if (Enum.TryParse (w, false, out KeyCode key))
				Host.SetKey (key, true);
			else
				Host.SetButton (w, true);
		}
		for (int i = 0; i < frames; i++)
			Host.Frame ();
	}

	static GameObject Named (string name)
	{
		return Resources.FindObjectsOfTypeAll (typeof(GameObject)).Cast<GameObject> ().Where (g => g.name == name).OrderBy (g => !g.activeInHierarchy).FirstOrDefault ();
	}

	static void Send (string[] words)
	{
		GameObject target = words.Length > 2 ? Named (words [1]) : null;
		if (target == null) {
			Console.WriteLine ("no object " + (words.Length > 1 ? words [1] : ""));
			return;
		}
		object arg = null;
		GameObject other = words.Length > 3 ? Named (words [3]) : null;
		if (other != null) {
			Collider2D collider = other.GetComponent<Collider2D> ();
			if (words [2].StartsWith ("OnCollision")) {
				string[] n = (words.Length > 4 ? words [4] : "0,1").Split (',');
				arg = new Collision2D (collider, new Vector2 (float.Parse (n [0], CultureInfo.InvariantCulture), float.Parse (n [1], CultureInfo.InvariantCulture)));
			} else if (words [2].StartsWith ("OnTrigger"))
				arg = collider;
			else
				arg = other;
		}
		Host.Send (target, words [2], arg);
	}

	static void Click (string[] words)
	{
		GameObject target = words.Length > 1 ? Named (words [1]) : null;
		if (target == null || !target.activeInHierarchy) {
			Console.WriteLine ("nothing shown to click: " + (words.Length > 1 ? words [1] : ""));
			return;
		}
		Slider slider = target.GetComponent<Slider> ();
		Button button = target.GetComponent<Button> ();
		if (slider != null)
			slider.value = float.Parse (words [2], CultureInfo.InvariantCulture);
		else if (button != null)
			button.onClick.Invoke ();
	}
}
