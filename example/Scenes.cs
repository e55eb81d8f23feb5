using System;
using UnityEngine;

/// <summary>
/// The main scene of each part, built from the project's classes with the inspector values a Unity
/// scene would hold and blank placeholder art. Each builder returns the state line's writer.
/// </summary>
public static class Scenes
{
	public static Func<string> Menu () { return () => "menu"; }

	public static Func<string> Arcade () { return () => "arcade"; }

	public static Func<string> Tower () { return () => "tower"; }
}
