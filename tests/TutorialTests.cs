using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
	/// <summary>The README's session: a new player's first day, through the tutorial to the morning of day 2.</summary>
	[Fact]
	public void ANewPlayerGoesThroughTheTutorialsFirstDayToTheMorning()
	{
		Program.Boot();
		Do(
			"click NewGameBtn",
			"click Slot1Btn",
			"wait 10",
			"click DialogPopup/NextBtn",
			"click DialogPopup/NextBtn",
			"click TutoPopup/OkBtn",
			"click TutoPopup/OkBtn",
			"click TutoPopup/OkBtn",
			"click TutoPopup/OkBtn",
			"click HudPanel/CraftingBtn",
			"click CraftingRecipe(Clone)#1",
			"click CraftingPopup/OkBtn",
			"click TutoPopup/OkBtn",
			"click TutoPopup/OkBtn",
			"drag Alejandro PlaneEntity/Slot0",
			"drag Winters LibraryEntity/Slot0",
			"drag Julia JungleEntity/Slot0",
			"drag Jacob WorkshopEntity/Slot0");
		Assert.Equal("TUTO_NEXT", TPSingleton<QuestManager>.Get()._CurrentQuestId);
		Assert.True(Logic.Get().AdvanceTimeBtn.gameObject.activeInHierarchy);
		Do(
			"click HudPanel/AdvanceTimeBtn",
			"wait 30",
			"click TutoPopup/OkBtn",
			"click HudPanel/AdvanceTimeBtn",
			"click WarningPopup/ContinueBtn",
			"wait 40",
			// The rolls of seed 0 draw a night dialogue that asks nothing: the README's ChoiceBtn1 line is not needed.
			"click DialogPopup/NextBtn",
			"click DialogPopup/NextBtn",
			"wait 5",
			"click ShareTheFoodPopup/OkBtn",
			"wait 10",
			"click ActionResultPopup/OkBtn",
			"wait 10");
		Assert.Contains("Day/DayNumber: DAY 2", Screen);
	}
}
