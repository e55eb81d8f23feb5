using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The value list of one row in the config menu. Right and left step to the next or previous
/// value, wrapping, show it in ValueText and put the choice in UIMenus.Instance.ConfigUni (or the
/// language in LanguageController), where ApplyChangesConfig picks it up.
/// </summary>
public class UIScrollListOption : MonoBehaviour {

	public enum Option { Resolution, FullScreen, Volume, Language }

	public Option option;
	public Text ValueText;

	private const int VolumeSteps = 10;

	public void pressRight() {
		Step(1);
	}

	public void pressLeft() {
		Step(-1);
	}

	int Count() {
		Config config = UIMenus.Instance.ConfigUni;
		switch (option) {
			case Option.Resolution: return config.ResolutionsList.Count;
			case Option.FullScreen: return 2;
			case Option.Volume: return VolumeSteps + 1;
			default: return config.LanguagesList.Count;
		}
	}

	int Current() {
		Config config = UIMenus.Instance.ConfigUni;
		switch (option) {
			case Option.Resolution: return config.indxResolution;
			case Option.FullScreen: return config.FullScreen ? 1 : 0;
			case Option.Volume: return Mathf.RoundToInt(config.Volume * VolumeSteps);
			default: return config.indxLanguage;
		}
	}

	void Step(int direction) {
		int count = Count();
		if (count == 0)
			return;
		int index = ((Current() + direction) % count + count) % count;
		Config config = UIMenus.Instance.ConfigUni;
		string shown;
		switch (option) {
			case Option.Resolution:
				config.indxResolution = index;
				shown = config.ResolutionsList[index].value;
				break;
			case Option.FullScreen:
				config.FullScreen = index == 1;
				shown = config.FullScreen ? "ON" : "OFF";
				break;
			case Option.Volume:
				config.Volume = (float)index / VolumeSteps;
				shown = (index * 100 / VolumeSteps) + "%";
				break;
			default:
				config.indxLanguage = index;
				LanguageController.instance.SetLanguage(LanguageController.instance.languagesSupported[index]);
				shown = config.LanguagesList[index];
				break;
		}
		if (ValueText != null)
			ValueText.text = shown;
	}
}
