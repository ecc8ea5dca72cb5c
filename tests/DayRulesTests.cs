/*
 * Checks the game's day rules in the Game scene: night state offsets and trait scaling, death at a
 * state's maximum, opinion clamping and scaling, skill-checked event choices, save and load, and
 * tutorial quest progress. Each test begins with Play, which boots the program and reaches the
 * Game scene. The test then calls the game's methods directly, or types commands through Do and
 * Until, and reads the results back from the entities and from Screen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DayCharacterRulesTests : DayTest
{
	[Fact]
	public void TheNightAppliesItsOffsetsScaledByTraitsAndAStateAtItsMaxKills()
	{
		Play();
		CharacterEntity alejandro = Char("Alejandro"), winters = Char("Winters"), bob = Char("Bob");
		// Alejandro gets the multiplier-up trait, Bob the multiplier-down trait, and Winters none,
		// so Winters is the unscaled baseline.
		alejandro.UnlockGivenTrait("Hunger_State_Up_Mult_Up");
		bob.UnlockGivenTrait("Hunger_State_Up_Mult_Down");
		foreach (CharacterEntity c in new[] { alejandro, winters, bob })
		{
			c.SetHungerStateValue(20f);
			// The offsets are computed after the hunger value is set, so each one is taken from
			// the same starting value of 20.
			c.ComputeNightStatesOffsets();
		}
		// The offsets are copied here because applying the night clears them, as the check on
		// Winters' offset below shows.
		float[] offsets = { alejandro._HungerPostNightOffset, winters._HungerPostNightOffset, bob._HungerPostNightOffset };
		Assert.All(offsets, o => Assert.True(o > 0f));
		CharacterEntity.ApplyAllNightStatesEffects();
		// Alejandro's offset is scaled by 1.5 and Bob's by 0.6, then rounded. For example, an
		// offset of 3 gives 20 + 4.5 = 24.5, which rounds to 24 for Alejandro, and 20 + 1.8 =
		// 21.8, which rounds to 22 for Bob.
		Assert.Equal(Mathf.Round(20f + offsets[0] * 1.5f), alejandro.HungerStateValue);
		Assert.Equal(20f + offsets[1], winters.HungerStateValue);
		Assert.Equal(Mathf.Round(20f + offsets[2] * 0.6f), bob.HungerStateValue);
		Assert.Equal(0f, winters._HungerPostNightOffset);

		winters.SetFatigueStateValue(99f);
		// 99.4 stays below the maximum, so Winters lives; the next 30 pushes Fatigue past it and
		// he dies.
		winters.AddToStateValueFromId("Fatigue", 0.4f);
		Assert.False(winters._IsDead);
		winters.AddToStateValueFromId("Fatigue", 30f);
		Assert.True(winters._IsDead);
		Assert.Equal("Fatigue", winters._DeathCause);
		Assert.Equal(4, CharacterEntity.__NbCharactersAlive);
	}

	[Fact]
	public void OpinionsStayWithinPlusMinus100_TraitsScaleThem_TalkByTheFireShiftsThem()
	{
		Play();
		CharacterEntity alejandro = Char("Alejandro"), julia = Char("Julia");
		// The clamp works both ways: +500 stops at 100, and -1000 from 100 stops at -100, not at
		// -900.
		julia.AddToOpinionValue("Jacob", 500f);
		Assert.Equal(100f, julia.GetOpinionValue("Jacob"));
		julia.AddToOpinionValue("Jacob", -1000f);
		Assert.Equal(-100f, julia.GetOpinionValue("Jacob"));
		alejandro.UnlockGivenTrait("Opinions_On_Me_Up_Mult_Up");
		// The trait on the target doubles this rise (10 becomes 20). The later -10 lands at 10, so
		// the fall is applied unscaled.
		julia.AddToOpinionValue("Alejandro", 10f);
		Assert.Equal(20f, julia.GetOpinionValue("Alejandro"));
		julia.AddToOpinionValue("Alejandro", -10f);
		Assert.Equal(10f, julia.GetOpinionValue("Alejandro"));

		CharacterEntity[] others = { Char("Winters"), Char("Jacob"), Char("Bob") };
		// Each character starts at 0 toward Bob, and Bob starts at 0 toward Winters.
		Assert.All(others, c => Assert.Equal(0f, c.GetOpinionValue("Bob" == c.Name ? "Winters" : "Bob")));
		// The group's one opinion roll (-3 to 6) can be 0: rolls that are not.
		Random.seed = 1;
		// Return advances time; it is pressed again until the afternoon shows, for at most 30
		// seconds.
		Do("key Return");
		Until(() => Screen.Contains("TimeOfDay: PM"), 30f, "key Return");
		// At least one of these opinions must have moved.
		Assert.Contains(others, c => c.GetOpinionValue("Bob" == c.Name ? "Winters" : "Bob") != 0f);
	}
}

public class DayEventRulesTests : DayTest
{
	[Fact]
	public void ASkillCheckedChoiceGoesToItsSuccessOrItsFailEvent()
	{
		Play();
		CharacterEntity alejandro = Char("Alejandro");
		// At full Discussion skill the first choice shows 100% odds, so choosing it leads to the
		// success event.
		L.EventPopup.Display(alejandro, "CA023_Talk1_OK_3");
		Do("wait 1");
		Assert.Contains("ChoiceBtn0/SuccessBadge/Odds: 100%", Screen);
		Do("click Choices/ChoiceBtn0", "wait 3");
		Assert.Contains("Text/Title: CA023_Talk1_OK_1_NAME", Screen);
		Do("click Choices/OkBtn", "wait 1");
		// Result popups are closed one after another until none is left.
		Until(() => !L.ActionResultPopup.Visible, 30f, "click ActionResultPopup/OkBtn");

		// Lowering Discussion by 100 drops the odds to 0%, so the same kind of choice now leads to
		// the fail event.
		alejandro.AddToSkillValue("Discussion", -100f);
		L.EventPopup.Display(alejandro, "CA008_Talk3_EVENT");
		Do("wait 1");
		Assert.Contains("ChoiceBtn0/SuccessBadge/Odds: 0%", Screen);
		Do("click Choices/ChoiceBtn0", "wait 3");
		Assert.Contains("Text/Title: CA008_Talk3_FAIL_1_NAME", Screen);
	}
}

public class DaySaveRulesTests : DayTest
{
	[Fact]
	public void ALoadedGameRestoresStatesInventoryDayAndExploredRooms()
	{
		Play();
		Char("Jacob").SetInjuryStateValue(42f);
		Char("Jacob").UnlockRandomTrait();
		string[] traits = Char("Jacob")._TraitsIds.ToArray();
		TPSingleton<Inventory>.Get().AddItem("Wood", 3);
		TPSingleton<DayManager>.Get().DebugIncDay();
		Room beach = Room.GetRoomAtPos(new Vector2(2f, 1f));
		// Raising the explored value to the amount needed marks the room as explored, which is
		// checked after loading.
		beach.ExploredValue = beach._ExplorationNeededValue;
		// Leaving to the main menu and then continuing loads the current save, so the checks below
		// pass only if those values were stored.
		Do("click OptionsBtn", "click OptionsPopup/MainMenuBtn", "wait 4");
		Do("click ContinueBtn", "click CurrentSaveBtn", "wait 5");
		Assert.Contains("Day/DayNumber: DAY 2", Screen);
		Assert.Equal(42f, Char("Jacob").InjuryStateValue);
		Assert.Equal(traits, Char("Jacob")._TraitsIds);
		Assert.Equal(3, TPSingleton<Inventory>.Get().GetItemQuantity("Wood"));
		Assert.True(Room.GetRoomAtPos(new Vector2(2f, 1f))._IsExplored);
		// A neighbouring room that was never explored must stay unexplored, so loading does not
		// mark every room.
		Assert.False(Room.GetRoomAtPos(new Vector2(1f, 2f))._IsExplored);
	}
}

public class DayQuestRulesTests : DayTest
{
	[Fact]
	public void AQuestValidatedTwiceWhileItsTutorialShowsAdvancesOnce()
	{
		// The tutorial is kept here, so the quest chain starts at the tutorial quests.
		Play(false);
		CloseDialogue();
		QuestManager quests = TPSingleton<QuestManager>.Get();
		Until(() => quests._CurrentQuestId == "TUTO_CRAFT" && L.TutoPopup.Visible, 5f, "click TutoPopup/OkBtn");
		// The quest is validated twice while its tip is still showing; the next check expects only
		// one step forward.
		quests.ValidateCurrentQuestFlag();
		quests.ValidateCurrentQuestFlag();
		Do("click TutoPopup/OkBtn", "wait 0.5");
		Assert.Equal("TUTO_WORKSHOP", quests._CurrentQuestId);
		// Two more tips bring the chain to TUTO_NEXT, and after that no tip is left on screen.
		Do("click TutoPopup/OkBtn", "wait 0.5", "click TutoPopup/OkBtn", "wait 0.5");
		Assert.Equal("TUTO_NEXT", quests._CurrentQuestId);
		Assert.False(L.TutoPopup.Visible);
	}

	[Fact]
	public void SkippingTheTutorialStartsAtTheFirstMainQuestWithTimeFree()
	{
		Play();
		Assert.Equal("Q001", TPSingleton<QuestManager>.Get()._CurrentQuestId);
		Assert.Contains("Quest/Text: Go to the jungle next to the camp.", Screen);
		// With the tutorial skipped, the time control is already active.
		Assert.True(L.AdvanceTimeBtn.gameObject.activeInHierarchy);
	}
}
