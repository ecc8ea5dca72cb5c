/*
 * Checks that the plane's remaining uses survive a save, an engine reset, a fresh boot and
 * Continue on the current save.
 */
using UnityEngine;
using Xunit;

public class CampLoadTests : GameTest
{
	static CampEntity Plane
	{
		get { return Logic.Get().CampRoom.GetCampEntity("PlaneEntity"); }
	}

	[Fact]
	public void ALoadedGameKeepsThePlanesRemainingUses()
	{
		NewGame();
		Plane._Action.NbUses = 2;
		TPSingleton<SaveManager>.Get().Save(true);
		Engine.Reset();
		Program.Boot();
		Do("click ContinueBtn", "click CurrentSaveBtn", "wait 5");
		Assert.Equal(2, Plane._Action.NbUses);
	}
}
