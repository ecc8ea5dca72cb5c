/*
 * Checks that booting shows the main menu and that the background camera shifts toward the mouse.
 */
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
	[Fact]
	public void BootOpensTheMainMenu()
	{
		Program.Boot();
		Assert.Equal("MainMenu", Engine.CurrentScene);
		Assert.Contains("MainMenu/MainPanel/NewGameBtn", Screen);
		// The background follows the mouse, up to its limit.
		Engine.MousePosition = new Vector3(UnityEngine.Screen.width, UnityEngine.Screen.height / 2f, 0f);
		Do("wait 0.1");
		// Mouse at the right edge and mid-height: the whole shift lands on x, none on y.
		Assert.Equal(new Vector3(0.5f, 0f, 0f), Program.Find("BgCam").transform.localPosition);
	}
}
