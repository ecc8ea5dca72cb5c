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
	}
}
