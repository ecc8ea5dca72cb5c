/*
 * Checks the number rules under the camp jobs, mostly by calling the game objects directly and
 * using the UI only to see the effect, each test after Play.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The rules the camp jobs rest on, grouped: skill checks and bonuses, fire and water, inventory and food, crafting, exploration.</summary>
public class CampRulesTests : CampTest
{
	/// <summary>
	/// The monster attack's stealth difficulty bounds, passed to the checks below so their odds are
	/// clamped against them.
	/// </summary>
	static readonly Vector2 __MONSTER_BOUNDS = DataLookup.__MONSTERATTACK_STEALTHCHECK_DIFFICULTY_SUCCESS_ODDS_BOUNDARIES;

	[Fact]
	public void SkillCheckOddsStayWithinTheirBoundsAndActionPowerWithinTheBonusClamp()
	{
		Play();
		CharacterEntity bob = Char("Bob"), winters = Char("Winters");
		// Far under and far over the difficulty bounds: odds end at 100 and 0, never past them.
		Assert.Equal(100f, new DataSkillCheck("Stealth", -50f, __MONSTER_BOUNDS).GetSuccessOdds(winters));
		Assert.Equal(0f, new DataSkillCheck("Stealth", 50f, __MONSTER_BOUNDS).GetSuccessOdds(bob));
		// A skill equal to the difficulty is an even chance; more skill, better odds.
		Assert.Equal(50f, new DataSkillCheck("Discussion", Char("Alejandro").GetSkillModifiedValue("Discussion")).GetSuccessOdds(Char("Alejandro")));
		DataSkillCheck check = new DataSkillCheck("Stealth", 12f, __MONSTER_BOUNDS);
		Assert.True(check.GetSuccessOdds(winters) > check.GetSuccessOdds(bob));
		// Certain odds decide every roll.
		Assert.All(Enumerable.Range(0, 20), i => Assert.True(new DataSkillCheck("Stealth", -50f, __MONSTER_BOUNDS).SkillCheck(winters)));
		Assert.All(Enumerable.Range(0, 20), i => Assert.False(new DataSkillCheck("Stealth", 50f, __MONSTER_BOUNDS).SkillCheck(bob)));

		CampEntityAction workshop = Logic.Get().CampRoom.GetCampEntity("WorkshopEntity")._Action;
		// With no one at work, the workshop runs at its base power of 100.
		Assert.Equal(100f, workshop.GetActionPower(new List<CharacterEntity>()));
		Assert.True(workshop.GetActionPower(new List<CharacterEntity> { bob, winters }) > workshop.GetActionPower(new List<CharacterEntity> { bob }));
		// An empty place in the list makes no opinion pair, and no pair is no opinion bonus.
		Assert.InRange(workshop.GetActionPower(new List<CharacterEntity> { bob, null }), 1f, 100f * DataLookup.__ACTIONBONUS_CLAMP.y);
		// An opinion effect on an empty list does nothing and reports false.
		Assert.False(new DataUIE_AddToOpinionWithPossibleFail(new Vector2(1f, 2f)).Execute(new List<CharacterEntity>()));
		// Raising every character's crafting by 100 pushes the power to the top of the bonus
		// clamp, 100 times the clamp's y.
		foreach (CharacterEntity c in CharacterEntity.__Characters)
		{
			c.AddToSkillValue("Crafting", 100f);
		}
		Assert.Equal(100f * DataLookup.__ACTIONBONUS_CLAMP.y, workshop.GetActionPower(CharacterEntity.__Characters.ToList()));
	}

	[Fact]
	public void FailedStealthCheckStartsAMonsterFightThatInjuresTheActor()
	{
		Play();
		Room beach = Room.GetRoomAtPos(new Vector2(2f, 1f));
		// Going to the beach directly skips the exploration needed to travel there from the map.
		beach.GoToThisRoom();
		Do("wait 0.5");
		// Taking 100 off Bob's stealth makes his check fail.
		Char("Bob").AddToSkillValue("Stealth", -100f);
		Do("click Slot1/FruitTree/Colliders");
		Act(0);
		Do("click ActionActorsChoicePopup/CharBtn4", "click ActionActorsChoicePopup/OkBtn");
		// The injury is applied as soon as the actors are confirmed, before the fight plays out.
		Assert.True(Char("Bob").GetStateValueFromId("Injury") > 0f);
		GameObject sign = Engine.AllObjects().First(go => go.name == "MonsterAttackSign");
		bool attacked = false;
		// The |= keeps the attack sign once seen, since it may be active only for a moment before
		// the results popup appears.
		Until(() => (attacked |= sign.activeInHierarchy) && Shown("SequencedActionResultPopup"), 15f);
		Assert.Contains("Bob's Stealth check: FAIL", Screen);
		Assert.Matches("Bob: Injury 0% -> [1-9]", Screen);
	}

	[Fact]
	public void FireStaysBetween0And100AndGoesOutAt0()
	{
		Play();
		CActionEffect.SetFlag(Constants.__GAMEFLAG__FIRECAMP, true);
		// Lighting the fire starts it at full intensity, and adding more keeps it there.
		Assert.Equal(FireCampEntity.__MAX_INTENSITY, Fire.Intensity);
		Fire.AddIntensity(20f);
		Assert.Equal(FireCampEntity.__MAX_INTENSITY, Fire.Intensity);
		Give("Wood", 1);
		Do("key F");
		// At full intensity, converting wood is disabled even with wood in stock.
		Assert.False(Program.Find("FireCampPopup/FireOn/ConvertBtn").GetComponent<UIButton>().isEnabled);
		Do("click FireCampPopup/CloseBtn");
		// Intensity stops at 0 and the fire flag is cleared, but the fire's object stays active.
		Fire.DecreaseFireIntensity(60);
		Assert.Equal(0f, Fire.Intensity);
		Assert.False(GameFlags.Get().GetFlag(Constants.__GAMEFLAG__FIRECAMP).value);
		Assert.True(Fire.gameObject.activeInHierarchy);
	}

	[Fact]
	public void InventoryNeverGoesNegativeSpoilingMovesTheDailySharesAndOnlyALowFireWarnsTheCook()
	{
		Play();
		Inventory inventory = Inventory.Get();
		Give("Wood", 2);
		Give("Stone", 2);
		// Taking away more than is held stops at zero: Stone goes from 2 to 0, not -3; Rope, never
		// held, stays absent; and a stock that reaches zero leaves the inventory.
		inventory.AddItem("Wood", -2, true);
		inventory.AddItem("Stone", -5, true);
		inventory.AddItem("Rope", -1, true);
		Assert.Equal(0, Qty("Stone"));
		Assert.False(inventory.IsItemInInventory("Wood") || inventory.IsItemInInventory("Stone") || inventory.IsItemInInventory("Rope"));

		// Fruit 20%, fish 50%, meal 25% a night, rounded: small stocks keep.
		Give("Fruit", 10);
		Give("Fish", 4);
		Give("Meal", 1);
		inventory.SpoilFood();
		// Worked through: fruit loses 2 of 10, fish 2 of 4, and the meal's 0.25 rounds to 0; the 2
		// + 2 + 0 lost make 4 rotten food.
		Assert.Equal(new[] { 8, 2, 1, 4 }, new[] { Qty("Fruit"), Qty("Fish"), Qty("Meal"), Qty("Rotten Food") });

		CActionEffect.SetFlag(Constants.__GAMEFLAG__FIRECAMP, true);
		// One point above the threshold, cooking runs at once, with no warning, and uses one of
		// the two fish.
		Fire.Intensity = DataLookup.__FIRE_INTENSITY_CRITICAL_THRESHOLD + 1f;
		Do("click FireCampEntity/Colliders");
		Act(1);
		Assert.False(Logic.Get().CookWarningPopup.Visible);
		Assert.Equal(1, Qty("Fish"));
		Do("click ActionResultPopup/OkBtn");
		// At the threshold itself the cook is warned, so the warning covers values up to and
		// including it.
		Fire.Intensity = DataLookup.__FIRE_INTENSITY_CRITICAL_THRESHOLD;
		Do("click FireCampEntity/Colliders");
		Act(1);
		Assert.True(Shown("CookWarningPopup"));
		Assert.Equal(1, Qty("Fish"));
	}

	[Fact]
	public void ARecipeLackingMaterialsIsWarnedAndDroppedAndTheWorkshopCraftsNothing()
	{
		Play();
		Crafting crafting = Crafting.Get();
		// A copy of the crafting values, to show nothing was crafted.
		float[] before = crafting._CraftingValues.ToArray();
		// The sleeping area needs wood and rope, which a new camp lacks.
		crafting.CurrentlySelectedCraftableElementIndex = DataLookup.GetCraftableElemIndexFromString("SleepingArea");
		Assert.False(crafting._IsCurrentlySelectedRecipeCraftable);
		// Someone at work on it: the warning drops the selection and the day goes on.
		Drag("Jacob", "WorkshopEntity/Slot0");
		Do("click HudPanel/AdvanceTimeBtn");
		Assert.True(Shown("WarningPopup"));
		Assert.Equal(-1, crafting.CurrentlySelectedCraftableElementIndex);
		Do("click WarningPopup/ContinueBtn");
		Until(() => !DayManager.Get()._AdvancingTime, 30f);
		Assert.Contains("TimeOfDay: PM", Screen);
		Assert.Equal(before, crafting._CraftingValues);
	}

	[Fact]
	public void ResearchUnlocksOneTierAtATimeAndTheRadioShortOfItsThresholdGoesOn()
	{
		Play();
		Crafting crafting = Crafting.Get();
		Do("click WorkshopEntity/Colliders");
		Act(0);
		// Counts the recipes whose materials still show as question marks.
		int locked = Regex.Matches(Screen, @"Materials: \[9E393A\]\?\?\?").Count;
		Do("click CraftingPopup/CloseBtn");
		// All recipes but one start locked.
		Assert.Equal(DataLookup._craftableItems.Length - 1, locked);
		Assert.Equal(DataLookup.__CRAFTING_RESEARCH_START_INDEX, crafting._CurrentResearchIndex);
		// 5 points are short of a tier, so Research returns false and keeps them.
		Assert.False(crafting.Research(crafting._CurrentResearchValue + 5f));
		Assert.Equal(5f, crafting._CurrentResearchValue);
		// From tier 2 to the last, each call with 1000 unlocks exactly one tier and resets the
		// value to 0, dropping the rest.
		for (int tier = 2; tier <= DataLookup._craftableItems.Length; tier++)
		{
			// However much is found, one tier a time.
			Assert.True(crafting.Research(1000f));
			Assert.Equal(tier, crafting._CurrentResearchIndex);
			Assert.Equal(0f, crafting._CurrentResearchValue);
			if (tier == 2)
			{
				Do("click WorkshopEntity/Colliders");
				Act(0);
				// After the first unlock, one fewer recipe shows as locked.
				Assert.Equal(locked - 1, Regex.Matches(Screen, @"Materials: \[9E393A\]\?\?\?").Count);
				Do("click CraftingPopup/CloseBtn");
			}
		}
		Assert.True(crafting._IsResearchComplete);
		// Once research is complete, more research returns false and the value stays at 100%.
		Assert.False(crafting.Research(1000f));
		Assert.Equal(100f, crafting._CurrentResearchValuePercentage);

		CActionEffect.SetFlag("Radio", true);
		crafting.UseRadio();
		Drag("Bob", "RadioEntity/Slot0");
		Advance();
		// One UseRadio plus Bob's turn at the radio leave the count one short of the win, so no
		// results show and the game scene stays.
		Assert.Equal(DataLookup.__CRAFTING_RADIO_NB_USES_NEEDED_TO_WIN - 1, crafting._NbRadioUses);
		Assert.False(Logic.Get().ActionResultPopup.Visible);
		Assert.Equal("Game", Engine.CurrentScene);
	}

	[Fact]
	public void ExplorationStopsAtTheRoomsNeedAndAnExploredRoomOpensTravelAndItsNeighbours()
	{
		Play();
		Room beach = Room.GetRoomAtPos(new Vector2(2f, 1f));
		// Half the need shows as 50% and does not yet make the beach explored or its tile usable
		// for travel.
		CActionEffect.AddToRoomExploration(beach, beach._ExplorationNeededValue / 2f);
		Assert.False(beach._IsExplored);
		Do("click HudPanel/MapBtn");
		Assert.Contains("Tile_2_1/Explored: 50%", Screen);
		Assert.False(Program.Find("Map/Tiles/Tile_2_1").GetComponent<UIButton>().isEnabled);
		// A neighbour of an unexplored room does not appear on the map.
		Assert.DoesNotContain("Tile_2_0/Explored", Screen);
		Do("click Map/CloseBtn");
		// Adding the full need on top of half stops at 100%.
		CActionEffect.AddToRoomExploration(beach, beach._ExplorationNeededValue);
		Assert.Equal(100f, beach._ExploredValuePercentage);
		Assert.True(beach._IsExplored);
		Do("click HudPanel/MapBtn");
		// Once the beach is explored, its neighbour shows on the map at 0%.
		Assert.Contains("Tile_2_0/Explored: 0%", Screen);
		Do("click Map/Tiles/Tile_2_1");
		Assert.Same(beach, Logic.Get().CurrentRoom);
	}
}
