using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main scene of each part, built from the project's classes with the inspector values a Unity
/// scene would hold and blank placeholder art. Each builder returns the state line's writer.
/// </summary>
public static partial class Scenes
{
	public static GameObject Make (string name, Transform parent, params Type[] components)
	{
		var go = new GameObject (name);
		if (parent != null)
			go.transform.SetParent (parent, false);
		foreach (Type t in components)
			go.AddComponent (t);
		return go;
	}

	public static GameObject Trigger (string name, Transform parent, params Type[] components)
	{
		GameObject go = Make (name, parent, components);
		(go.GetComponent<Collider2D> () ?? go.AddComponent<BoxCollider2D> ()).isTrigger = true;
		return go;
	}

	static Image[] Images (Transform parent, string name, int count)
	{
		return Enumerable.Range (0, count).Select (i => Make (name + i, parent, typeof(Image)).GetComponent<Image> ()).ToArray ();
	}

	public static string Digits (Image[] images) { return string.Concat (images.Select (i => i.sprite == null ? "_" : i.sprite.name)); }

	static string F (float v) { return v.ToString ("0.00", CultureInfo.InvariantCulture); }
}
