/*
 * Tests the flow of a camp day: advancing time through the night, dialogues, the character sheet,
 * the map, tutorials, the game over endings, the radio win, shortcut keys, the camera and the
 * debug keys. Commands go through Do; results are read back from Screen and the logged Output.
 * DayTest adds PlayUntil, which answers whichever popup is up until a condition holds and collects
 * the popup lines seen on the way, so a test can check the order the night showed them in.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A day in the camp: a new game past its intro dialogue, played with the start's commands.</summary>
public abstract class DayTest : GameTest
{
	/// <summary>
	/// Null while no Logic exists, as between scenes; PlayUntil checks for it.
	/// </summary>
	protected static Logic L { get { return TPSingleton<Logic>.Get(); } }

	/// <summary>
	/// Plays on until done (Enter; the first choice of a dialogue; OK or Continue on the other popups); returns the popups seen.
	/// </summary>
	protected static string PlayUntil(Func<bool> done, int max = 80)
	{
		string seen = "";
		// Each round sends one command, for at most max rounds.
		for (int i = 0; i < max && !done(); i++)
		{
			// Without Logic there is nothing to click, so the round only waits.
			if (L == null)
			{
				Do("wait 0.5");
				continue;
			}
			// Adds each new "[popup]" line once, in the order first seen; a popup that shows again
			// is not added again.
			seen += string.Join("", Screen.Split('\n').Where(l => l.StartsWith("[popup]") && !seen.Contains(l)).Select(l => l + "\n"));
			// A dialogue choice comes first, then food sharing, action results, a discovered trait
			// and the warning; with none of these up, Enter goes on.
			Do(L.DialogPopup.transform.Find("ChoiceBtn0").gameObject.activeInHierarchy ? "click DialogPopup/ChoiceBtn0"
				: L.ShareTheFoodPopup.Visible ? "click ShareTheFoodPopup/OkBtn" : L.ActionResultPopup.Visible ? "click ActionResultPopup/OkBtn"
				: L.TraitDiscoveredPopup.Visible ? "click TraitDiscoveredPopup/OkBtn"
				: L.WarningPopup.Visible ? "click WarningPopup/ContinueBtn" : "key Return");
		}
		// Fails here if the rounds ran out before the condition held.
		Assert.True(done());
		return seen;
	}

	protected static int Day { get { return TPSingleton<DayManager>.Get()._DayNumber; } }
}

public class DayJobsTests : DayTest
{
	[Fact]
	public void AdvancingTimeWarnsThenGoesThroughTheNightToDay2SavedWithItsCheckpoint()
	{
		Play();
		// 9 water minus the five survivors' drinks leaves the 4 checked below.
		TPSingleton<WaterSupplies>.Get().Value = 9;
		Do("click AdvanceTimeBtn");
		Assert.Contains("[popup] UIRoot/WarningPopup", Screen);
		Do("click WarningPopup/ContinueBtn");
		Until(() => Screen.Contains("TimeOfDay: PM"), 30f, "key Return");
		string seen = null;
		string output = Output(() => seen = PlayUntil(() => Day == 2 && !TPSingleton<DayManager>.Get()._AdvancingTime));
		// The night shows dialogue, then food sharing, then the results, one after the other.
		Assert.Contains("DialogPopup\n[popup] UIRoot/ShareTheFoodPopup\n[popup] UIRoot/ActionResultPopup", seen);
		// No fire was lit, so the night without fire achievement is logged.
		Assert.Contains("YOUR_ACHIEVEMENT_ID_NIGHT_WITHOUT_FIRE", output);
		Assert.Contains("Day/DayNumber: DAY 2", Screen);
		Assert.Contains("Day/TimeOfDay: AM", Screen);
		Assert.Contains("Water supplies: 4", Screen);
		// Day 2 adds a checkpoint save named with _002 beside the main one.
		Assert.Equal(new[] { Constants.__SAVE_FILENAME + ".sib", Constants.__SAVE_FILENAME + "_002.sib" }, SaveFiles());
	}

	[Fact]
	public void QuittingToTheMenuSavesTheGame()
	{
		Play();
		Do("click OptionsBtn", "click OptionsPopup/MainMenuBtn", "wait 4");
		Assert.Equal("MainMenu", Engine.CurrentScene);
		Assert.Equal(new[] { Constants.__SAVE_FILENAME + ".sib" }, SaveFiles());
	}

	[Fact]
	public void DialoguesGoOnWithNextAndBranchOnTheChoiceClicked()
	{
		PlayerPrefs.SetInt("SkipTuto", 1);
		NewGame();
		Assert.Contains("DialogPopup/Text: Everyone still alive? Good.", Screen);
		Do("click DialogPopup/NextBtn");
		Assert.Contains("DialogPopup/Text: We set up camp here and wait for help.", Screen);
		Do("click DialogPopup/NextBtn");
		Assert.False(L.DialogPopup.Visible);
		// Each night plays one of the dialogues not played yet: on to the one that asks.
		Until(() => L.TutoPopup.Visible);
		Do("click TutoPopup/OkBtn");
		// The asking dialogue may come only on a later night, hence up to 300 rounds.
		PlayUntil(() => Screen.Contains("DialogPopup/Text: Did you hear that"), 300);
		Do("click DialogPopup/NextBtn");
		Assert.Contains("ChoiceBtn1/Text: Go back to sleep.", Screen);
		// The second choice leads to its own reply before the dialogue ends.
		Do("click DialogPopup/ChoiceBtn1");
		Assert.Contains("DialogPopup/Text: You're right. Rest while you can.", Screen);
		Do("click DialogPopup/NextBtn");
		Assert.False(L.DialogPopup.Visible);
	}

	[Fact]
	public void SkillPointsFromALevelUpAreSpentOnTheSheetTheWarningOpens()
	{
		Play();
		CharacterEntity julia = Char("Julia");
		// XP equal to the current level's threshold gives a level up with skill points.
		julia.AddToXpAndLevelUp(julia.GetXpThresholdForLevel(julia._Level));
		int points = julia._SkillPointsToDistribute;
		float strength = julia.GetSkillOriginalValue("Strength");
		Assert.True(points > 0);
		// Enter with unspent points raises the warning naming Julia.
		Do("key Return");
		Assert.Contains("Skill points are left to spend: [FF0000]Julia[-].", Screen);
		Do("click WarningPopup/CharSheetBtn");
		Assert.Contains("CharacterSheetPopup/Name: Julia", Screen);
		// Each click spends one point on strength, so strength grows by the number of points.
		for (int i = 0; i < points; i++)
			Do("click SkillsPage/Strength/SkillPointBtn");
		Assert.Equal(0, julia._SkillPointsToDistribute);
		Assert.Equal(strength + points, julia.GetSkillOriginalValue("Strength"));
		// With no points left, the point button is hidden.
		Assert.False(Program.Find("CharacterSheetPopup").transform.Find("Pages/SkillsPage/Strength/SkillPointBtn").gameObject.activeSelf);
		int traits = julia._TraitsIds.Count;
		julia.UnlockRandomTrait();
		// Moving to the next page and back refreshes the sheet, so the new trait shows at the next
		// index.
		Do("click CharacterSheetPopup/NextBtn", "click CharacterSheetPopup/PrevBtn");
		Assert.Contains("Traits/Trait" + traits + "/Name: " + DataLookup.GetTraitName(julia._TraitsIds[traits]).ToUpper(), Screen);
		// Hovering the trait shows its description, with a bullet, in the tooltip.
		Do("hover Traits/Trait" + traits);
		Assert.Contains("UIRoot/Tooltip/Text: • " + DataLookup.GetTrait(julia._TraitsIds[traits]).GetDesc(null), Screen);
		Do("click CharacterSheetPopup/CloseBtn");
		Assert.DoesNotContain("Tooltip/Text", Screen);
	}

	[Fact]
	public void TheOverviewListsTheCharactersAndOpensTheirSheet()
	{
		Play();
		// On a 4:3 screen the sheet takes its compact layout, whatever the decimal separator.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		// 1024 × 768 is a 4:3 screen.
		UnityEngine.Screen.SetResolution(1024, 768, false);
		Do("click HudPanel/OverviewBtn");
		Assert.Contains("StatesGrid/Char2/Name: Julia", Screen);
		Assert.Contains("SkillsGrid/Char4/Name: Bob", Screen);
		Do("click StatesGrid/Char2/CharSheetBtn");
		// The culture is put back before the asserts, so a failure cannot leave it set for later
		// tests.
		CultureInfo.CurrentCulture = culture;
		Assert.Contains("CharacterSheetPopup/Name: Julia", Screen);
		// The compact layout scales the portrait to 0.7.
		Assert.Equal(new Vector3(0.7f, 0.7f, 0.7f), L.CharacterSheetPopup.PortraitSprt.transform.localScale);
	}

	[Fact]
	public void AClosedPopupsButtonsTakeNoClick()
	{
		Play();
		// A closed popup's buttons are not found, so the click throws instead of acting.
		Assert.Equal("no object CharacterSheetPopup/NextBtn", Assert.Throws<ArgumentException>(() => Do("click CharacterSheetPopup/NextBtn")).Message);
		Assert.DoesNotContain("CharacterSheetPopup/Name", Screen);
	}

	[Fact]
	public void TheMapChoosesTheAreaToExploreAndTravelsToExploredOnesAndBack()
	{
		Play();
		Do("key J");
		Assert.Contains("Map/Mode: Choose the area to explore", Screen);
		// Picking a tile in explore mode marks that room and closes the map.
		Do("click Tiles/Tile_3_2");
		Assert.Equal(new Vector2(3f, 2f), L.CurrentlyExploredRoom.MapPosition);
		Assert.False(L.Map.Visible);
		Room beach = Room.GetRoomAtPos(new Vector2(2f, 1f));
		beach.ExploredValue = beach._ExplorationNeededValue;
		Do("click MapBtn", "click Tiles/Tile_2_1", "wait 1");
		Assert.Same(beach, L.CurrentRoom);
		Do("click BackToCampBtn", "wait 1");
		Assert.Same(L.CampRoom, L.CurrentRoom);
	}

	[Fact]
	public void TutorialsChainOnOkAndTheQuestTextFollows()
	{
		Play(false);
		CloseDialogue();
		Until(() => L.TutoPopup.Visible);
		Assert.Contains("Quest/Text: Send someone to search the plane wreck.", Screen);
		// The advance time button stays hidden during the tutorial.
		Assert.False(L.AdvanceTimeBtn.gameObject.activeSelf);
		string first = Screen;
		Do("click TutoPopup/OkBtn", "wait 0.5");
		// OK moves on to the next quest, and the tutorial that follows has a new title.
		Assert.Equal(1, TPSingleton<QuestManager>.Get()._CurrentQuestIndex);
		Assert.True(L.TutoPopup.Visible);
		Assert.DoesNotContain(Program.Find("TutoPopup/Title").GetComponent<UILabel>().text, first);
		Assert.DoesNotContain("Quest/Text: Send someone to search the plane wreck.", Screen);
	}

	[Fact]
	public void EveryoneDeadEndsTheGameDeletesTheSaveAndReportsIt()
	{
		Play();
		// Saving first lets the test check that game over deletes the save.
		TPSingleton<SaveManager>.Get().Save();
		foreach (CharacterEntity c in CharacterEntity.__Characters)
			c.SetHungerStateValue(99f);
		string output = Output(() => PlayUntil(() => L.GameOverPopup.Visible));
		Until(() => Screen.Contains("GameOverPopup/FirstPart/Title: EVERYONE IS DEAD"));
		// With everyone dead, no food sharing comes before the game over.
		Assert.False(L.ShareTheFoodPopup.Visible);
		Assert.Empty(SaveFiles());
		Assert.Contains("[Analytics] CharacterDead Character=Bob Day=1 Hunger=100", output);
		Assert.Contains("[Analytics] GameOver Day=1 WaterSupplies=", output);
		Assert.Contains("YOUR_ACHIEVEMENT_ID_DEATH_HUNGER", output);
	}

	[Fact]
	public void FoodDroppedOnACharacterFeedsIt()
	{
		Play();
		TPSingleton<Inventory>.Get().AddItem("Fruit", 1);
		PlayUntil(() => L.ShareTheFoodPopup.Visible);
		float hunger = Char("Alejandro").HungerStateValue;
		Do("drag ShareTheFoodPopup/PerishableFood/Fruit FireCampEntity/Alejandro");
		Assert.True(Char("Alejandro").HungerStateValue < hunger);
		Assert.Equal(0, TPSingleton<Inventory>.Get().GetItemQuantity("Fruit"));
	}

	[Fact]
	public void EnterEndsTheFoodSharingAndNoShortcutOpensOverIt()
	{
		Play();
		PlayUntil(() => L.ShareTheFoodPopup.Visible);
		Do("key I");
		Assert.False(L.InventoryPopup.Visible);
		Do("key Return");
		Assert.False(L.ShareTheFoodPopup.Visible);
		Assert.False(TPSingleton<DayManager>.Get()._SharingTheFood);
		Until(() => L.ActionResultPopup.Visible);
	}

	[Fact]
	public void RunningOutOfWaterEndsTheGameNextMorning()
	{
		Play();
		// 4 water is less than five survivors drink, so the game ends the next morning.
		TPSingleton<WaterSupplies>.Get().Value = 4;
		PlayUntil(() => L.GameOverPopup.Visible);
		Until(() => Screen.Contains("GameOverPopup/FirstPart/Title: NO MORE WATER"));
		Do("click GameOverPopup/SecondPart/MainMenuBtn", "wait 4");
		Assert.Equal("MainMenu", Engine.CurrentScene);
	}

	[Fact]
	public void TheExpoBuildEndsBeforeTheFifthNight()
	{
		PlayerPrefs.SetInt("SkipTuto", 1);
		// The expo build boots with its own game limit.
		Program.Boot(null, expo: true);
		Do("click NewGameBtn", "click Slot1Btn", "wait 10");
		CloseDialogue();
		Until(() => L.TutoPopup.Visible);
		Do("click TutoPopup/OkBtn");
		// Four steps from day 1 reach day 5, whose night ends the demo.
		for (int day = 1; day < 5; day++)
			TPSingleton<DayManager>.Get().DebugIncDay();
		PlayUntil(() => L.GameOverPopup.Visible);
		Until(() => Screen.Contains("GameOverPopup/FirstPart/Title: END OF THE DEMO"));
		Assert.False(L.ShareTheFoodPopup.Visible);
	}

	[Fact]
	public void TheRadiosThirdSignalCompletesTheGameIntoTheOutro()
	{
		Play();
		// The radio flag and two uses leave the third signal to Alejandro's day at the radio.
		TPSingleton<GameFlags>.Get().GetFlag("Radio").value = true;
		TPSingleton<Crafting>.Get().UseRadio();
		TPSingleton<Crafting>.Get().UseRadio();
		Do("drag FireCampEntity/Alejandro RadioEntity/Slot0");
		Assert.Same(Char("Alejandro"), L.CampRoom.GetCampEntity("RadioEntity").Slots[0].AssignedCharacter);
		string seen = null;
		string output = Output(() => seen = PlayUntil(() => Engine.CurrentScene == "Credits"));
		Assert.Contains("ActionResultPopup", seen);
		Assert.Contains("[Movie] Outro.mp4", output);
		// The trailing space makes this match the plain completion id, not only the one ending in
		// _EVERYBODY; both must be logged.
		Assert.Contains("YOUR_ACHIEVEMENT_ID_GAME_COMPLETED ", output);
		Assert.Contains("YOUR_ACHIEVEMENT_ID_GAME_COMPLETED_EVERYBODY", output);
	}

	[Fact]
	public void ShortcutKeysOpenAndCloseTheirPopups()
	{
		Play();
		foreach (string key in new[] { "I", "C", "O", "M", "J", "W", "F" })
		{
			Do("key " + key);
			// Each key opens its popup, and the same key closes it again.
			Assert.True(L.IsAnyPopupVisible, key);
			Do("key " + key);
			Assert.False(L.IsAnyPopupVisible, key);
		}
		// Escape opens the options popup.
		Do("key Escape");
		Assert.True(L.OptionsPopup.Visible);
	}

	[Fact]
	public void SpotButtonsAndArrowsScrollTheCampCamera()
	{
		Play();
		Assert.Contains("[Sound] CamSwipeInSfx", Output(() => Do("click SpotBtn0", "wait 0.5")));
		// Positions are compared to one decimal place.
		Assert.Equal(-31.7f, Camera.main.transform.position.x, 1);
		Do("key RightArrow", "wait 0.5");
		Assert.Equal(-15f, Camera.main.transform.position.x, 1);
		Do("key UpArrow", "wait 0.5");
		Assert.Equal(0f, Camera.main.transform.position.x, 1);
	}

	[Fact]
	public void PauseTogglesTheDebugKeys()
	{
		Play();
		try
		{
			// Pause turns the debug keys on, and F7 then hides the top right HUD panel.
			Do("key Pause", "key F7");
			Assert.False(L.HudPanelTR.gameObject.activeSelf);
			Do("key F7", "key F5");
			Assert.True(L.HudPanelTR.gameObject.activeSelf);
			// F5 explores every room, here seen on the one at (4, 4).
			Assert.True(Room.GetRoomAtPos(new Vector2(4f, 4f))._IsExplored);
			// Pause again turns the debug keys off, so F7 no longer hides the panel.
			Do("key Pause", "key F7");
			Assert.True(L.HudPanelTR.gameObject.activeSelf);
		}
		finally
		{
			// The debug input switch is static, so it is turned off here if it is still on,
			// whatever the test did, and later tests do not start with debug keys on.
			if (TPDebug._InputsEnabled)
				TPDebug.ToggleAllInputs();
		}
	}
}
