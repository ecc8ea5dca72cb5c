/*
 * Tests the camp's jobs by typing commands into Do ("click", "drag", "key", "wait") and reading
 * the rendered Screen text, the logged Output and the game objects. CampTest adds the shared
 * steps: Act and Btn address the actions popup's buttons, Drag puts a character on a camp slot,
 * and Advance and Night step time on, answering popups until DayManager stops advancing. Each
 * CampJobsTests test begins with Play, then checks one job through inventory quantities, character
 * state values and popup text.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Camp play driven with the start's typed commands, in free play unless a test wants the tutorial.</summary>
public abstract class CampTest : GameTest
{
	/// <summary>Clicks the n-th button of the actions popup.</summary>
	protected static void Act(int n)
	{
		Do("click " + Btn(n));
	}

	/// <summary>The path of the actions popup's n-th button.</summary>
	protected static string Btn(int n)
	{
		// Completes the path with the name of Slot n's first child as found at call time, so it
		// follows whichever button the popup put in that slot: for n = 1 it gives
		// "UIRoot/CActionsPopup/Slot1/" followed by that child's name.
		return "UIRoot/CActionsPopup/Slot" + n + "/" + Program.Find("UIRoot/CActionsPopup/Slot" + n).transform.GetChild(0).name;
	}

	protected static void Drag(string name, string slot)
	{
		// Grabs the character's standing visual under name/Visual, so name must be a character
		// object in the scene; slot is a path such as "JungleEntity/Slot0".
		Do("drag " + name + "/Visual/" + name + "_Standing(Clone) " + slot);
	}

	/// <summary>The advance time button, then the camp's actions until time stands still again.</summary>
	protected static void Advance()
	{
		Do("click HudPanel/AdvanceTimeBtn");
		// Advancing can first raise the warning popup; Continue lets the advance go on past it.
		if (Logic.Get().WarningPopup.Visible)
		{
			Do("click WarningPopup/ContinueBtn");
		}
		// Polls until DayManager no longer reports time advancing, with 60 as Until's limit.
		Until(() => !DayManager.Get()._AdvancingTime, 60f);
	}

	/// <summary>Afternoon and night: dialogue, food sharing and the night results (returned) up to the next morning.</summary>
	protected static string Night()
	{
		// The starting day number tells the loop below when the next morning has come.
		int day = DayManager.Get()._DayNumber;
		string results = null;
		// The first advance reaches the afternoon; the second click starts the night.
		Advance();
		Do("click HudPanel/AdvanceTimeBtn");
		// Each poll answers one popup, in this order: dialogue, food sharing, trait discovered,
		// then action results. The results' Screen is kept before OK, so the caller can read the
		// night's losses.
		Until(() => {
			Logic l = Logic.Get();
			if (l.DialogPopup.Visible) CloseDialogue();
			else if (l.ShareTheFoodPopup.Visible) Do("click ShareTheFoodPopup/OkBtn");
			else if (l.TraitDiscoveredPopup.Visible) Do("click TraitDiscoveredPopup/OkBtn");
			else if (l.ActionResultPopup.Visible) { results = Screen; Do("click ActionResultPopup/OkBtn"); }
			// The loop ends only when the day number has passed the recorded one and time has
			// stopped, so a popup shown in the middle of the night does not end it early.
			return DayManager.Get()._DayNumber > day && !DayManager.Get()._AdvancingTime;
		}, 60f);
		// Null if no action result popup appeared; if several appeared, the last one's screen is
		// kept.
		return results;
	}

	protected static int Qty(string item) { return Inventory.Get().GetItemQuantity(item); }

	protected static void Give(string item, int n) { Inventory.Get().AddItem(item, n, true); }

	protected static FireCampEntity Fire { get { return (FireCampEntity)Logic.Get().CampRoom.GetCampEntity("FireCampEntity"); } }

	/// <summary>
	/// The full "[popup] UIRoot/" prefix and the trailing newline make the name match whole:
	/// Shown("ActionResultPopup") is not set off by a line "[popup]
	/// UIRoot/SequencedActionResultPopup".
	/// </summary>
	protected static bool Shown(string popup) { return Screen.Contains("[popup] UIRoot/" + popup + "\n"); }
}

/// <summary>Issue 14's camp jobs, one test each.</summary>
public class CampJobsTests : CampTest
{
	[Fact]
	public void NewGameLoadsPartyIslandAndCampThenIntroDialogueThenFirstQuest()
	{
		// false keeps the tutorial, so the intro dialogue and then TutoPopup appear.
		Play(false);
		Assert.Contains("UIRoot/DialogPopup/Text: Everyone still alive? Good.", Screen);
		// All five characters start on the fire camp's slots.
		Assert.Equal(5, CharacterEntity.__Characters.Count(c => c.CurrentSlot.OwnerEntity is FireCampEntity));
		Logic logic = Logic.Get();
		Assert.Same(logic.CampRoom, logic.CurrentRoom);
		// The camp sits at map position (2, 2), with the beach right next to it at (2, 1).
		Assert.Equal(new Vector2(2f, 2f), logic.CampRoom.MapPosition);
		Room beach = Room.GetRoomAtPos(new Vector2(2f, 1f));
		Assert.Equal(E_RoomType.Beach, beach.RoomType);
		Assert.True(beach._HasEntities);
		// The tutorial waits until the intro dialogue is closed.
		Assert.False(Shown("TutoPopup"));
		AudioSource music = SoundManager.Get().MusicAudioSource;
		AudioClip introMusic = music.clip;
		// Output captures the log while the dialogue closes, which is where the next music track's
		// "[Sound]" line shows up.
		string played = Output(() => {
			CloseDialogue();
			Until(() => Shown("TutoPopup"), 3f);
		});
		// The start music's rotation goes on to its next track.
		Assert.NotSame(introMusic, music.clip);
		Assert.Contains("[Sound] " + music.clip.name, played);
		Assert.Contains("UIRoot/HudPanel/Quest/Text: Send someone to search the plane wreck.", Screen);
	}

	[Fact]
	public void ActionsPopupListsEntityActionsDisablesUnmetOnesAndRunsTheChosenOne()
	{
		Play();
		Do("click FireCampEntity/Colliders");
		Assert.Contains("Lbl: Fire intensity", Screen);
		Assert.Contains("Lbl: Cook fish", Screen);
		// No fish and no lit fire: cooking can't be chosen.
		Assert.False(Program.Find(Btn(1)).GetComponent<UIButton>().isEnabled);
		// Clicking the disabled button must leave the popup open and run nothing.
		Do("click " + Btn(1));
		Assert.True(Shown("CActionsPopup"));
		Assert.False(Logic.Get().ActionResultPopup.Visible);
		// The first action, fire intensity, opens the fire camp popup.
		Act(0);
		Assert.True(Shown("FireCampPopup"));
	}

	[Fact]
	public void GatheringInAnExploredRoomGivesItemsAndCountsItsUsesDown()
	{
		Play();
		Room beach = Room.GetRoomAtPos(new Vector2(2f, 1f));
		// Setting the explored value to the room's need makes the beach count as explored, so its
		// map tile can be clicked to travel there.
		beach.ExploredValue = beach._ExplorationNeededValue;
		Do("click HudPanel/MapBtn", "click Map/Tiles/Tile_2_1", "click Slot1/FruitTree/Colliders");
		Assert.Contains("Lbl: Pick fruit", Screen);
		// The fruit tree starts with three uses; one gathering takes it to two.
		Assert.Contains("NbUses: (x3)", Screen);
		// Rolls fixed from here, whatever the scene drew before: Winters's stealth check succeeds.
		UnityEngine.Random.seed = 1;
		Act(0);
		// CharBtn1 picks Winters, whose check the fixed seed decides.
		Do("click ActionActorsChoicePopup/CharBtn1", "click ActionActorsChoicePopup/OkBtn");
		Until(() => Shown("SequencedActionResultPopup"), 15f);
		Assert.Matches("Winters's Stealth check: (SUCCESS|FAIL)", Screen);
		int fruit = Qty("Fruit");
		// Each gathered fruit is reported in the results as "+n Fruit", with n between 1 and 9
		// here.
		Assert.InRange(fruit, 1, 9);
		Assert.Contains("+" + fruit + " Fruit", Screen);
		Do("click SequencedActionResultPopup/OkBtn", "click Slot1/FruitTree/Colliders");
		Assert.Contains("NbUses: (x2)", Screen);
		// The jerrycan lies in one of the shore and beach rooms.
		Room withCan = Engine.AllObjects().Select(go => go.GetComponent<Room>()).First(r => r != null && r._EntitiesOpti.Contains("Jerrycan"));
		withCan.ExploredValue = withCan._ExplorationNeededValue;
		// The tile name is built from the room's float map position, which prints as a whole
		// number: a room at (1, 2) gives "Tile_1_2".
		Do("click CActionsPopup/CloseBtn", "click HudPanel/MapBtn", "click Map/Tiles/Tile_" + withCan.MapPosition.x + "_" + withCan.MapPosition.y, "click Jerrycan/Colliders");
		Act(0);
		Assert.Equal(1, Qty("Fuel"));
		// Picking the jerrycan up also removes its label from the room.
		Assert.DoesNotContain("JerrycanLbl", Screen);
	}

	[Fact]
	public void SearchingOpensAnEventWhoseChoicesLeadToTheirOutcomeThenOkEndsIt()
	{
		Play();
		Room beach = Room.GetRoomAtPos(new Vector2(2f, 1f));
		beach.ExploredValue = beach._ExplorationNeededValue;
		Do("click HudPanel/MapBtn", "click Map/Tiles/Tile_2_1", "click Slot1/FruitTree/Colliders");
		// The fruit tree's second action is the search that opens an event.
		Act(1);
		Do("click ActionActorsChoicePopup/CharBtn1", "click ActionActorsChoicePopup/OkBtn");
		Until(() => Shown("EventPopup"), 15f);
		Assert.Contains("Choices/ChoiceBtn2/Title: Throw a stone into the branches (Hunting)", Screen);
		// The first choice starts a skill check whose outcome decides the text that follows.
		Do("click Choices/ChoiceBtn0");
		Until(() => Screen.Contains("SkillCheck/Success: SUCCESS") || Screen.Contains("SkillCheck/Fail: FAIL"), 10f);
		// The event's first title must go before the outcome can be read.
		Until(() => !Screen.Contains("Title: Something in the branches"), 10f);
		Assert.Matches("Text/Title: (Only birds|Fermented fruit)", Screen);
		Assert.DoesNotContain("ChoiceBtn0", Screen);
		Assert.DoesNotContain("CA024_", Screen);
		// Records which outcome was drawn, to pick the text and drunk state expected below.
		bool calm = Screen.Contains("Title: Only birds");
		Do("click Choices/OkBtn", "wait 0.5");
		Assert.False(Shown("EventPopup"));
		// The outcome's list: depression eased, or fermented fruit that makes the camera drunk once the results close.
		Assert.Contains(calm ? "Winters: Depression" : "Drunk!", Screen);
		Do("click ActionResultPopup/OkBtn");
		// The drunk camera state is set only after the results close, and only for the fermented
		// fruit.
		Assert.Equal(!calm, ParallaxScrollingCam.Get().GetComponent<Animator>().GetBool("IsDrunk"));
	}

	[Fact]
	public void CookingOnALowFireAsksFirstThenCooks()
	{
		Play();
		CActionEffect.SetFlag(Constants.__GAMEFLAG__FIRECAMP, true);
		// 30 is low enough for the cook warning; no fish is used until it is confirmed.
		Fire.Intensity = 30f;
		Give("Fish", 2);
		Do("click FireCampEntity/Colliders");
		Act(1);
		Assert.True(Shown("CookWarningPopup"));
		Assert.Equal(2, Qty("Fish"));
		Do("click CookWarningPopup/OkBtn");
		Assert.Equal(1, Qty("Fish"));
		Assert.Contains("ActionResultPopup/Title: Cook fish", Screen);
		Assert.Contains("-1 Fish", Screen);
	}

	[Fact]
	public void ExploringFromTheJunglePathFillsTheChosenArea()
	{
		Play();
		Do("click JungleEntity/Colliders");
		Act(0);
		Assert.Contains("UIRoot/Map/Mode: Choose the area to explore", Screen);
		// Picking a tile in explore mode marks that room as the one being explored.
		Do("click Map/Tiles/Tile_1_2");
		Room shore = Room.GetRoomAtPos(new Vector2(1f, 2f));
		Assert.Same(shore, Logic.Get().CurrentlyExploredRoom);
		Drag("Bob", "JungleEntity/Slot0");
		Advance();
		// One day of Bob at the jungle takes the shore's exploration above zero but no higher than
		// 100.
		Assert.InRange(shore._ExploredValuePercentage, 1f, 100f);
		Do("click HudPanel/MapBtn");
		// The map shows the percentage rounded down: 37.8 would read "37%".
		Assert.Contains("Tile_1_2/Explored: " + Mathf.FloorToInt(shore._ExploredValuePercentage) + "%", Screen);
	}

	[Fact]
	public void InfirmaryHealsTheInjuredWithABandageAndTalkByTheFireEasesDepression()
	{
		Play();
		// The flag builds the infirmary so its slots exist for the drags below.
		CActionEffect.SetFlag(Constants.__GAMEFLAG_INFIRMARY, true);
		Give("Bandage", 1);
		// Raising injury and depression first makes their drop measurable after the day.
		Char("Jacob").AddToStateValueFromId("Injury", 40f);
		Char("Alejandro").AddToStateValueFromId("Depression", 30f);
		float injury = Char("Jacob").GetStateValueFromId("Injury"), depression = Char("Alejandro").GetStateValueFromId("Depression");
		// Julia takes the first infirmary slot and Jacob, the patient, the second; Alejandro stays
		// by the fire, where talk eases his depression.
		Drag("Julia", "InfirmaryEntity/Slot0");
		Drag("Jacob", "InfirmaryEntity/Slot1");
		Advance();
		Assert.True(Char("Jacob").GetStateValueFromId("Injury") < injury);
		Assert.Equal(0, Qty("Bandage"));
		Assert.True(Char("Alejandro").GetStateValueFromId("Depression") < depression);
	}

	[Fact]
	public void UsingAnItemOnACharacterSpendsItAndAppliesItsEffect()
	{
		Play();
		Give("Coffee Cup", 1);
		Char("Alejandro").AddToStateValueFromId("Fatigue", 50f);
		float fatigue = Char("Alejandro").GetStateValueFromId("Fatigue");
		Do("click Alejandro/Visual/Alejandro_Standing(Clone)");
		// The character's second action opens the use item popup for that character.
		Act(1);
		Assert.Contains("UseItemPopup/Title: Alejandro will use an item", Screen);
		// The coffee cup is the only stock, so the grid holds one item slot.
		Do("click UseItemPopup/ScrollView/Grid/ItemSlot(Clone)", "click UseItemPopup/OkBtn");
		Assert.Equal(0, Qty("Coffee Cup"));
		Assert.True(Char("Alejandro").GetStateValueFromId("Fatigue") < fatigue);
		Assert.Contains("ActionResultPopup/Title: Coffee cup", Screen);
	}

	[Fact]
	public void NextAndPreviousInTheUseItemPopupKeepUsingAnItem()
	{
		Play();
		Give("Coffee Cup", 1);
		Do("click Julia/Visual/Julia_Standing(Clone)");
		Act(1);
		// Next from Julia gives Jacob, and two steps back give Winters, so the popup walks the
		// characters in a fixed order.
		Do("click SwitchChars/NextBtn");
		Assert.Contains("UseItemPopup/Title: Jacob will use an item", Screen);
		Do("click SwitchChars/PrevBtn", "click SwitchChars/PrevBtn");
		Assert.Contains("UseItemPopup/Title: Winters will use an item", Screen);
		Do("click UseItemPopup/ScrollView/Grid/ItemSlot(Clone)", "click UseItemPopup/OkBtn");
		Assert.Equal(0, Qty("Coffee Cup"));
		Assert.Contains("ActionResultPopup/Title: Coffee cup", Screen);
	}

	[Fact]
	public void AKnifeFoundInThePlaneIsEquippedWithItsResult()
	{
		Play();
		// Alejandro searches the wreck for the day; the knife must be in the inventory after the
		// advance.
		Drag("Alejandro", "PlaneEntity/Slot0");
		Advance();
		Assert.Equal(1, Qty("Knife"));
		Do("click Jacob/Visual/Jacob_Standing(Clone)");
		// Jacob's third action is equipping a weapon, with the knife already selected.
		Act(2);
		Assert.Contains("UseItemPopup/Title: Jacob will equip the weapon...", Screen);
		Assert.Contains("UseItemPopup/SelectedItemName: Knife", Screen);
		string output = Output(() => Do("click UseItemPopup/OkBtn"));
		Assert.Contains("Item equipped!", output);
		Assert.Contains("ActionResultPopup/Title: Equip a weapon", Screen);
	}

	[Fact]
	public void InventoryShowsEachStockAndTheSelectedItem()
	{
		Play();
		Give("Wood", 5);
		Give("Fuel", 2);
		Do("click HudPanel/InventoryBtn");
		Assert.Contains("ItemSlot(Clone)/Quantity: x5", Screen);
		Assert.Contains("ItemSlot(Clone)/Quantity: x2", Screen);
		Assert.Contains("InventoryPopup/SelectedItemName: Wood", Screen);
		// "#2" picks the second item slot of that name, which holds Fuel.
		Do("click InventoryPopup/ScrollView/Grid/ItemSlot(Clone)#2");
		Assert.Contains("InventoryPopup/SelectedItemName: Fuel", Screen);
		Assert.Contains("InventoryPopup/SelectedItemEffects: Fire intensity +15 to +25", Screen);
	}

	[Fact]
	public void RepairingACampEntityTurnsOneResourceIntoCondition()
	{
		Play();
		Give("Wood", 2);
		// Taking 50 off full condition shows 50% in the popup.
		Logic.Get().CampRoom.GetCampEntity("WorkshopEntity").AddToCondition(-50f);
		Do("click WorkshopEntity/Colliders");
		Act(1);
		Assert.Contains("CampEntityConditionPopup/Condition: 50%", Screen);
		// One wood is converted into between 5 and 10 condition points.
		Do("click CampEntityConditionPopup/ConvertBtn");
		Assert.Equal(1, Qty("Wood"));
		int condition = Mathf.RoundToInt(Logic.Get().CampRoom.GetCampEntity("WorkshopEntity").Condition);
		Assert.InRange(condition, 55, 60);
		Assert.Contains("CampEntityConditionPopup/Condition: " + condition + "%", Screen);
		Assert.Contains("WorkshopLbl: Workshop (" + condition + "%)", Screen);
	}

	[Fact]
	public void FirePopupBurnsWoodIntoIntensityAndTheNightBurnsItDown()
	{
		Play();
		CActionEffect.SetFlag(Constants.__GAMEFLAG__FIRECAMP, true);
		Fire.Intensity = 50f;
		Give("Wood", 2);
		Do("key F");
		Assert.Contains("FireCampPopup/FireOn/Intensity: 50%", Screen);
		// One wood burned from the popup adds between 1 and 3 intensity.
		Do("click FireCampPopup/FireOn/ConvertBtn");
		Assert.Equal(1, Qty("Wood"));
		float intensity = Fire.Intensity;
		Assert.InRange(intensity, 51f, 53f);
		// The label prints the float as it is: 52 shows as "52%".
		Assert.Contains("FireOn/Intensity: " + intensity + "%", Screen);
		Do("click FireCampPopup/CloseBtn", "click FireCampEntity/Colliders");
		// The fire entity's fourth action puts the last wood on the fire at +35, capped at 100.
		Act(3);
		Assert.Equal(0, Qty("Wood"));
		// The assignment inside the assert keeps intensity as the expected value: 52 becomes 87,
		// while 70 would stop at 100.
		Assert.Equal(intensity = Mathf.Min(100f, intensity + 35f), Fire.Intensity);
		Do("click ActionResultPopup/OkBtn");
		// The night burns between 2 and 12 intensity, and the results text shows that exact loss.
		string results = Night();
		Assert.InRange(intensity - Fire.Intensity, 2f, 12f);
		Assert.Contains("Fire intensity -" + (intensity - Fire.Intensity), results);
	}

	[Fact]
	public void WaterPopupTurnsFruitIntoWaterAndTheNightDrinksOnePerSurvivor()
	{
		Play();
		Give("Fruit", 1);
		Do("key W");
		// Water starts at 50, and one fruit converts into 1 or 2 more.
		Assert.Contains("WaterSuppliesPopup/RemainingSupplies: 50", Screen);
		Do("click WaterSuppliesPopup/ConvertBtn");
		Assert.Equal(0, Qty("Fruit"));
		int water = WaterSupplies.Get().Value;
		Assert.InRange(water, 51, 52);
		Assert.Contains("WaterSuppliesPopup/RemainingSupplies: " + water, Screen);
		// With no fruit left, the convert button is disabled.
		Assert.False(Program.Find("WaterSuppliesPopup/ConvertBtn").GetComponent<UIButton>().isEnabled);
		Do("click WaterSuppliesPopup/CloseBtn");
		Night();
		// Five survivors each drink one, so the night takes 5.
		Assert.Equal(water - 5, WaterSupplies.Get().Value);
		Assert.Contains("WaterSupplies: Water supplies: " + (water - 5), Screen);
	}

	[Fact]
	public void CraftingAndResearchGiveTheirResultsAtTheEndOfTheDay()
	{
		Play();
		Do("click WorkshopEntity/Colliders");
		Act(0);
		// The first recipe, confirmed with OK, is selected as index 0.
		Do("click CraftingPopup/ScrollView/Grid/CraftingRecipe(Clone)#1", "click CraftingPopup/OkBtn");
		Assert.Equal(0, Crafting.Get().CurrentlySelectedCraftableElementIndex);
		Drag("Jacob", "WorkshopEntity/Slot0");
		Drag("Julia", "LibraryEntity/Slot0");
		Advance();
		// The crafted element is the fire camp, so its flag is set after the day; the selection
		// then goes back to -1.
		Assert.True(GameFlags.Get().GetFlag(Constants.__GAMEFLAG__FIRECAMP).value);
		Assert.Equal(-1, Crafting.Get().CurrentlySelectedCraftableElementIndex);
		// Julia at the library adds to research during the same day.
		Assert.True(Crafting.Get()._CurrentResearchValue > 0f);
	}

	[Fact]
	public void CharactersGoToCampSlotsByDragOrMoveAndActThere()
	{
		Play();
		Drag("Alejandro", "PlaneEntity/Slot0");
		Do("click Winters/Visual/Winters_Standing(Clone)");
		Assert.Contains("Lbl: Move [WINTERS]", Screen);
		// Winters's fourth action is Move; the next slot clicked receives him.
		Act(3);
		Do("click LibraryEntity/Slot0");
		Assert.Equal("PlaneEntity", Char("Alejandro").CurrentSlot.OwnerEntity.name);
		Assert.Equal("LibraryEntity", Char("Winters").CurrentSlot.OwnerEntity.name);
		Assert.Contains("PlaneEntity/ActionName: Search the wreck", Screen);
		Advance();
		// The plane search gives a coffee cup or a rope.
		Assert.True(Qty("Coffee Cup") + Qty("Rope") > 0);
		Assert.True(Crafting.Get()._CurrentResearchValue > 0f);
		Assert.Contains("TimeOfDay: PM", Screen);
	}

	[Fact]
	public void ADragOntoASlotOfAnEntityNotYetBuiltIsRefusedAndTheCharacterStays()
	{
		Play();
		CampEntitySlot slot = Char("Julia").CurrentSlot;
		// The radio is not built yet, so its slot object does not exist and the drag fails with
		// "no object", leaving Julia where she was.
		Assert.Equal("no object RadioEntity/Slot0", Assert.Throws<ArgumentException>(() => Drag("Julia", "RadioEntity/Slot0")).Message);
		Assert.Same(slot, Char("Julia").CurrentSlot);
	}
}
