using UnityEngine;
using Xunit;

/// <summary>Issue 17: texts shown instead of their keys.</summary>
public class TextsTests : CampTest
{
	[Fact]
	public void TheFruitTreesSearchEventShowsItsTextsAndTheSkillChecksResult()
	{
		Play();
		Room beach = Room.GetRoomAtPos(new Vector2(2f, 1f));
		beach.ExploredValue = beach._ExplorationNeededValue;
		Do("click HudPanel/MapBtn", "click Map/Tiles/Tile_2_1", "click Slot1/FruitTree/Colliders");
		Assert.Contains("Lbl: Search", Screen);
		Act(1);
		Do("click ActionActorsChoicePopup/CharBtn1", "click ActionActorsChoicePopup/OkBtn");
		Until(() => Shown("EventPopup"), 15f);
		Assert.Contains("Text/Title: Something in the branches", Screen);
		Assert.Contains("Choices/ChoiceBtn1/Title: Climb up quietly to see (Stealth)", Screen);
		Do("click Choices/ChoiceBtn1");
		Until(() => Screen.Contains("SkillCheck/Success: SUCCESS") || Screen.Contains("SkillCheck/Fail: FAIL"), 10f);
		Until(() => !Screen.Contains("Title: Something in the branches"), 10f);
		Assert.Matches("Text/Title: (A parrot's nest|A snapped branch)", Screen);
		Assert.DoesNotContain("CA024_", Screen);
	}
}

public class LanguageTests : MenuTest
{
	[Fact]
	public void ChoosingDeutschInTheOptionsPutsTheMenuInGerman()
	{
		Program.Boot();
		Do("click OptionsBtn", "click Language/RightBtn", "click Language/RightBtn", "click OptionsPanel/BackBtn");
		Assert.Contains("NewGameBtn/Lbl: NEUES SPIEL", Screen);
	}
}
