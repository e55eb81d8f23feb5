using UnityEngine;
using Xunit;

public class SmokeTests : SceneTest
{
	[Fact]
	public void FrameRunsStartThenUpdate ()
	{
		var go = Make ("Cam", null, typeof(Camera));
		Host.Frame ();
		Assert.True (go.activeInHierarchy);
	}
}
