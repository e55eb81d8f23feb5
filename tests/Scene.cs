using System;
using UnityEngine;
using Xunit;

// The scene is one static world, as in Unity: tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>Each test starts from an empty scene.</summary>
public abstract class SceneTest : IDisposable
{
	protected SceneTest ()
	{
		Host.Reset ();
		UnityEngine.Random.InitState (1);
	}

	public void Dispose () { Host.Reset (); }

	/// <summary>A new object with the given components, under an optional parent.</summary>
	protected static GameObject Make (string name, Transform parent = null, params Type[] components)
	{
		return Scenes.Make (name, parent, components);
	}
}
