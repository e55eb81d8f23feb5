/*
 * Data holders for screen, language, brightness and volume settings, with resolution and language
 * lists; nothing here checks the index fields against those lists.
 */
using System.Collections.Generic;

public class Config
{
	public int indxResolution;
	public int indxLanguage;
	public bool FullScreen;
	public float Brightness;
	public float Volume;

	public List<ResolutionClass> ResolutionsList = new List<ResolutionClass>();
	public List<string> LanguagesList = new List<string>();
}

public class ResolutionClass
{
	public string value;
	public int Width;
	public int Height;
}
