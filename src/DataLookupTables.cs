/*
 * Fills DataLookup's static tables once, the first time the class is used. These tables are items,
 * effects lists keyed by id, craftables in research order, nightly spoiling, room severities,
 * entity placement, monsters and dialogues. Effects lists for items, camp actions, gathering
 * focuses and event endings are each wrapped as a DataUIEList_And. The accessors read these
 * tables: empty or unknown ids give null, severities are clamped, and dialogue play state goes to
 * and from save dictionaries keyed by the dialogue id as an int.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// DataLookup's tables (items, effects lists, craftables, spoiling, severities, entities,
/// monsters, dialogues) and their accessors.
/// </summary>
public static partial class DataLookup
{
	#region Tables
	/// <summary>
	/// Runs once, before first use. AddItem and AddList use Dictionary.Add, so a repeated id throws
	/// here. An exception thrown in a static constructor leaves DataLookup unusable for the rest of
	/// the run.
	/// </summary>
	static DataLookup()
	{
		#region Items
		// Resources: gathered, crafted with, and used to repair camp entities
		AddItem("Wood");
		AddItem("Stone");
		AddItem("Rope");
		AddItem("MedicinalPlants");		// the infirmary's sickness medicine
		// Food: shared at night (raw food spoils, the cooking pot and meat dryer make the rest)
		AddItem("Fruit");
		AddItem("Fish");
		AddItem("Meat");
		AddItem("Meal");
		AddItem("Dried Meat");
		AddItem("Rotten Food");
		// Usable and equipable
		AddItem("Coffee Cup", E_ItemType.Usable);
		AddItem("Bandage", E_ItemType.Usable);	// also the infirmary's injury medicine
		AddItem("Fuel", E_ItemType.Usable);		// found in a jerrycan lying on the shore, feeds a lit fire
		AddItem("Knife", E_ItemType.Weapon);
		#endregion

		#region Effects lists
		// Items (looked up by item id when used or eaten)
		AddList("Fruit", new DataUIE_AddToState("Hunger", new Vector2(-15f, -10f)));
		// Fish and Meat share the same two effects: Hunger between -20 and -15, and Sickness
		// between 3 and 8.
		AddList("Fish", new DataUIE_AddToState("Hunger", new Vector2(-20f, -15f)), new DataUIE_AddToState("Sickness", new Vector2(3f, 8f)));
		AddList("Meat", new DataUIE_AddToState("Hunger", new Vector2(-20f, -15f)), new DataUIE_AddToState("Sickness", new Vector2(3f, 8f)));
		AddList("Meal", new DataUIE_AddToState("Hunger", new Vector2(-35f, -25f)));
		AddList("Dried Meat", new DataUIE_AddToState("Hunger", new Vector2(-25f, -20f)));
		// Rotten Food feeds the least of all foods and carries the highest Sickness range, 10 to
		// 20.
		AddList("Rotten Food", new DataUIE_AddToState("Hunger", new Vector2(-10f, -5f)), new DataUIE_AddToState("Sickness", new Vector2(10f, 20f)));
		AddList("Coffee Cup", new DataUIE_AddToState("Fatigue", new Vector2(-20f, -10f)));
		AddList("Bandage", new DataUIE_AddToState("Injury", new Vector2(-20f, -10f)));
		// Fuel's list targets the fire's intensity rather than a character state.
		AddList("Fuel", new DataUIE_AddToFireIntensity(new Vector2(15f, 25f)));

		// Water supplies popup: one fruit into water
		AddList("CAMP_Fruit", new DataUIE_GiveItem("Fruit", new Vector2(-1f, -1f)), new DataUIE_GiveWater(__CONVERT_FRUITS_INTO_WATER_RANGE));

		// Camp entities' actions
		AddList("CAMP_Plane", new DataUIE_GiveItem("Coffee Cup", new Vector2(1f, 2f), "Scavenging", null), new DataUIE_GiveItem("Rope", new Vector2(1f, 2f), "Scavenging", null), new DataUIE_GiveItem("Wood", new Vector2(2f, 4f), "Scavenging", null), new DataUIE_GiveItem("Knife", new Vector2(1f, 1f)));
		// Research and crafting progress use a 10 to 20 range and exploration uses 20 to 40. For
		// comparison, the first research tier below has difficulty 20.
		AddList("CAMP_Library", new DataUIE_AddToResearch(new Vector2(10f, 20f), "Intelligence", null));
		AddList("CAMP_Workshop", new DataUIE_AddToCrafting(new Vector2(10f, 20f), "Crafting", null));
		AddList("CAMP_Jungle", new DataUIE_AddToExploration(new Vector2(20f, 40f), "Exploration", null));
		// Talking by the fire, the survivors also learn about one of them (trait XP)
		AddList("CAMP_FireCamp", new DataUIE_AddToState("Depression", new Vector2(-10f, -5f), "Discussion", null), new DataUIE_AddToTraitXp(new Vector2(10f, 20f)));
		// Rest lowers Fatigue and names Constitution as its skill, unlike the Coffee Cup item
		// list, which names none.
		AddList("CAMP_SleepingArea", new DataUIE_AddToState("Fatigue", new Vector2(-20f, -10f), "Constitution", null));
		AddList("CAMP_FishingRod", new DataUIE_GiveItem("Fish", new Vector2(1f, 2f), "Fishing", null));
		AddList("CAMP_HuntingBow", new DataUIE_GiveItem("Meat", new Vector2(1f, 2f), "Hunting", null));
		AddList("CAMP_FruitBasket", new DataUIE_GiveItem("Fruit", new Vector2(1f, 3f), "Harvesting", null));
		// The cooking pot takes fish or meat as input, while the meat dryer takes only meat; both
		// use a 1 to 2 range.
		AddList("CAMP_CookingPot", new DataUIE_TransformItems(new List<string>() { "Fish", "Meat" }, "Meal", new Vector2(1f, 2f), "Cooking", null));
		AddList("CAMP_MeatDryer", new DataUIE_TransformItems(new List<string>() { "Meat" }, "Dried Meat", new Vector2(1f, 2f), "Cooking", null));
		// The infirmary has one list per ailment, each naming its own medicine item: Bandage for
		// Injury, MedicinalPlants for Sickness.
		AddList("CAMP_Infirmary_Injury", new DataUIE_Heal("Injury", "Bandage", new Vector2(-25f, -10f), "Medecine", null));
		AddList("CAMP_Infirmary_Sickness", new DataUIE_Heal("Sickness", "MedicinalPlants", new Vector2(-25f, -10f), "Medecine", null));
		AddList("CAMP_Radio", new DataUIE_AddToRadio());
		// Gathering tools: the list of the focus flag that is set
		AddList("CAMP_GatheringTools", new DataUIE_ExecuteListsOnFlagsValues(new DataUIE_ExecuteListsOnFlagsValues.FlaggedDataUIEList[] {
			new DataUIE_ExecuteListsOnFlagsValues.FlaggedDataUIEList(Constants.__GAMEFLAG__GATHER_WOOD, true, "CAMP_Gather_Wood"),
			new DataUIE_ExecuteListsOnFlagsValues.FlaggedDataUIEList(Constants.__GAMEFLAG__GATHER_STONE, true, "CAMP_Gather_Stone"),
			new DataUIE_ExecuteListsOnFlagsValues.FlaggedDataUIEList(Constants.__GAMEFLAG__GATHER_ROPE, true, "CAMP_Gather_Rope"),
			new DataUIE_ExecuteListsOnFlagsValues.FlaggedDataUIEList(Constants.__GAMEFLAG__GATHER_MEDICINALPLANTS, true, "CAMP_Gather_MedicinalPlants"),
			new DataUIE_ExecuteListsOnFlagsValues.FlaggedDataUIEList(Constants.__GAMEFLAG__GATHER_ALL, true, "CAMP_Gather_All") }));
		// A search whose event (CA024_Search_EVENT) tells what is found
		AddList("CA024_Search");
		// Choosing the gathering focus: its flag on, every other one off (GatheringToolsCampEntity.ClearFocus's flags)
		foreach (string focus in __GATHER_FOCUSES)
		{
			// Each focus list first sets CAMP_Gather_Nothing to false, then sets every focus flag
			// to whether it is this focus. For Stone, that gives Wood false, Stone true, Rope
			// false, MedicinalPlants false and All false.
			List<DataUsableItemEffect> flags = new List<DataUsableItemEffect>() { new DataUIE_SetFlag("CAMP_Gather_Nothing", false) };
			foreach (string other in __GATHER_FOCUSES) flags.Add(new DataUIE_SetFlag("CAMP_Gather_" + other, other == focus));
			// This builds five lists, CAMP_GatherFocus_Wood through CAMP_GatherFocus_All, one per
			// entry of __GATHER_FOCUSES.
			AddList("CAMP_GatherFocus_" + focus, flags.ToArray());
		}
		// Each single-resource gathering list uses a 2 to 4 range. The All list below spreads over
		// four resources at 0 to 2 each.
		AddList("CAMP_Gather_Wood", new DataUIE_GiveItem("Wood", new Vector2(2f, 4f), "Scavenging", null));
		AddList("CAMP_Gather_Stone", new DataUIE_GiveItem("Stone", new Vector2(2f, 4f), "Scavenging", null));
		AddList("CAMP_Gather_Rope", new DataUIE_GiveItem("Rope", new Vector2(2f, 4f), "Scavenging", null));
		AddList("CAMP_Gather_MedicinalPlants", new DataUIE_GiveItem("MedicinalPlants", new Vector2(2f, 4f), "Scavenging", null));
		AddList("CAMP_Gather_All", new DataUIE_GiveItem("Wood", new Vector2(0f, 2f), "Scavenging", null), new DataUIE_GiveItem("Stone", new Vector2(0f, 2f), "Scavenging", null),
		        new DataUIE_GiveItem("Rope", new Vector2(0f, 2f), "Scavenging", null), new DataUIE_GiveItem("MedicinalPlants", new Vector2(0f, 2f), "Scavenging", null));

		// Events: each outcome that ends an event chain eases (or, on a fail, worsens) the actor's depression;
		// the fruit tree's search also gets fermented fruit, ripe fruit eaten, a fall unless agile, or the tree down
		Dictionary<string, DataUsableItemEffect> outcomes = new Dictionary<string, DataUsableItemEffect>() {
			{ "CA024_Search_OK_2", new DataUIE_BeDrunk(new Vector2(10f, 20f)) },
			{ "CA024_Search_OK_4", new DataUIE_ExecuteList("Fruit") },
			{ "CA024_Search_FAIL_1", new DataUIE_SkillCheck("Agility", null, "CA024_Search_Fall") },
			{ "CA024_Search_FAIL_3", new DataUIE_KillEntityInCurrentRoom("FruitTree") } };
		// This is the list the fruit tree's failed-search skill check names as its third argument.
		AddList("CA024_Search_Fall", new DataUIE_AddToState("Injury", new Vector2(5f, 15f)));
		// _events must already hold its entries when this runs. Each event with no choices gets a
		// list under its associated effects id. Depression changes by 2 to 6 when the id contains
		// _FAIL_, otherwise by -6 to -2. The outcome keyed by the same id follows, or null when
		// there is none.
		foreach (KeyValuePair<string, DataEvent> entry in _events)
		{
			// A null choices list and an empty one both count as the end of a chain.
			if (entry.Value._Choices == null || entry.Value._Choices.Count == 0)
				AddList(DataEvent.GetAssociatedEffectsListId(entry.Key), new DataUIE_AddToState("Depression", entry.Key.Contains("_FAIL_") ? new Vector2(2f, 6f) : new Vector2(-6f, -2f)),
				        outcomes.ContainsKey(entry.Key) ? outcomes[entry.Key] : null);
		}
		#endregion

		#region Craftables (research tiers in this order; index 0 is known from the start and needs no materials, as the tutorial has it chosen before any gathering)
		// Entry i is research tier i, and DLE_Research reads names by Crafting's current index, so
		// reordering changes the research order. Research difficulty rises by 10 per tier, from 20
		// up to 120.
		_craftableItems = new DataCraftableElem[] {
			new DataCraftableElem("CampFire", E_CraftTargetType.Flag, Constants.__GAMEFLAG__FIRECAMP, 20f, 10f),
			new DataCraftableElem("SleepingArea", E_CraftTargetType.Flag, Constants.__GAMEFLAG_SLEEPINGAREA, 30f, 25f, new DataInventoryEntry("Wood", 3), new DataInventoryEntry("Rope", 1)),
			new DataCraftableElem("GatheringTools", E_CraftTargetType.Flag, Constants.__GAMEFLAG_GATHERINGTOOLS, 40f, 25f, new DataInventoryEntry("Wood", 2), new DataInventoryEntry("Stone", 2)),
			new DataCraftableElem("FruitBasket", E_CraftTargetType.Flag, Constants.__GAMEFLAG_HARVESTINGTOOLS, 50f, 30f, new DataInventoryEntry("Rope", 2)),
			new DataCraftableElem("FishingRod", E_CraftTargetType.Flag, Constants.__GAMEFLAG_FISHINGROD, 60f, 30f, new DataInventoryEntry("Wood", 1), new DataInventoryEntry("Rope", 2)),
			new DataCraftableElem("Bandage", E_CraftTargetType.Item, "Bandage", 70f, 20f, new DataInventoryEntry("Rope", 1)),
			new DataCraftableElem("CookingPot", E_CraftTargetType.Flag, Constants.__GAMEFLAG_COOKINGPOT, 80f, 40f, new DataInventoryEntry("Stone", 3)),
			new DataCraftableElem("HuntingBow", E_CraftTargetType.Flag, Constants.__GAMEFLAG_HUNTINGBOW, 90f, 40f, new DataInventoryEntry("Wood", 2), new DataInventoryEntry("Rope", 2)),
			new DataCraftableElem("MeatDryer", E_CraftTargetType.Flag, Constants.__GAMEFLAG_MEATDRYER, 100f, 50f, new DataInventoryEntry("Wood", 3), new DataInventoryEntry("Rope", 1)),
			new DataCraftableElem("Infirmary", E_CraftTargetType.Flag, Constants.__GAMEFLAG_INFIRMARY, 110f, 50f, new DataInventoryEntry("Wood", 3), new DataInventoryEntry("MedicinalPlants", 2)),
			new DataCraftableElem("Radio", E_CraftTargetType.Flag, "Radio", 120f, 60f, new DataInventoryEntry("Wood", 2), new DataInventoryEntry("Rope", 2), new DataInventoryEntry("Stone", 2))
		};
		#endregion

		#region Daily item transformations (raw food spoils overnight)
		// Percentages are fractions of 1: 0.2 turns a fifth of the fruit stock into Rotten Food
		// each night. Dried Meat is not listed.
		_DailyTransformedItems = new DataDailyItemTransformation[] {
			new DataDailyItemTransformation("Fruit", "Rotten Food", 0.2f),
			new DataDailyItemTransformation("Fish", "Rotten Food", 0.5f),
			new DataDailyItemTransformation("Meat", "Rotten Food", 0.5f),
			new DataDailyItemTransformation("Meal", "Rotten Food", 0.25f)
		};
		#endregion

		#region Room severities 1 to 9 (a camp explorer adds about one skill value, 0 to 100)
		// Entry i holds severity i+1 with the values 40+20i and 60+20i. For example, severity 1
		// gives 40 and 60, and severity 3 (i = 2) gives 80 and 100.
		for (int i = 0; i < __MAX_SEVERITY; i++)
			_roomSeverityInfluence[i] = new DataRoomSeverityEffect(40f + 20f * i, 60f + 20f * i);
		#endregion

		#region Entities distribution (key = prefab in Prefabs/RoomEntities/)
		// Each array has one count per severity, with index 0 for severity 1. Jerrycan has counts
		// only at the first three severities.
		_entitiesDistribution = new Dictionary<string, DataEntityDistribution>() {
			{ "FruitTree", new DataEntityDistribution(new List<E_RoomType>() { E_RoomType.Jungle, E_RoomType.Beach }, new int[] { 2, 2, 2, 2, 1, 1, 1, 1, 1 }) },
			{ "DeadWood", new DataEntityDistribution(new List<E_RoomType>() { E_RoomType.Beach, E_RoomType.Shore, E_RoomType.Jungle }, new int[] { 2, 2, 2, 2, 1, 1, 1, 1, 1 }) },
			{ "Rocks", new DataEntityDistribution(new List<E_RoomType>() { E_RoomType.Rocky, E_RoomType.Shore, E_RoomType.Lake }, new int[] { 1, 1, 1, 1, 1, 1, 1, 1, 1 }) },
			{ "Jerrycan", new DataEntityDistribution(new List<E_RoomType>() { E_RoomType.Shore, E_RoomType.Beach }, new int[] { 1, 1, 1, 0, 0, 0, 0, 0, 0 }) }
		};
		#endregion

		#region Monsters
		// Each monster is given a single range, 5 to 15 for the snake and 10 to 25 for the
		// panther.
		_monstersData.Add("Snake", new DataMonster(new Vector2(5f, 15f)));
		_monstersData.Add("Panther", new DataMonster(new Vector2(10f, 25f)));
		#endregion

		#region Dialogues (Intro has no conditions: it only plays as the start dialogue)
		_dialogues.Add(new DataDialogue(DialoguerDialogues.Intro));
		// Night_Fire's condition list holds the camp fire flag being true. Night_Sounds and
		// Night_Stars are given a null condition list.
		_dialogues.Add(new DataDialogue(DialoguerDialogues.Night_Fire, new DataConditionList(new List<DataCondition>() { new DataCond_FlagIsTrue(Constants.__GAMEFLAG__FIRECAMP) }), false));
		_dialogues.Add(new DataDialogue(DialoguerDialogues.Night_Sounds, new DataConditionList(null), false));
		_dialogues.Add(new DataDialogue(DialoguerDialogues.Night_Stars, new DataConditionList(null), false));
		#endregion
	}

	/// <summary>
	/// The type defaults to Resource, and the sprite name defaults to the id inside DataItem.
	/// </summary>
	private static void AddItem(string id, E_ItemType type = E_ItemType.Resource)
	{
		_items.Add(id, new DataItem(id, type));
	}

	/// <summary>
	/// These suffixes build both the CAMP_GatherFocus_ and the CAMP_Gather_ ids. As a static field
	/// initializer, this array is already set when the static constructor body reads it.
	/// </summary>
	public static readonly string[] __GATHER_FOCUSES = { "Wood", "Stone", "Rope", "MedicinalPlants", "All" };

	/// <summary>
	/// Copies the params array into a new list inside a DataUIEList_And. A call with no effects, as
	/// for CA024_Search, gives an empty list.
	/// </summary>
	private static void AddList(string id, params DataUsableItemEffect[] effects)
	{
		_effectsLists.Add(id, new DataUIEList_And(new List<DataUsableItemEffect>(effects)));
	}
	#endregion

	#region Accessors
	public static DataItem GetItem(string itemId)
	{
		// A null or empty id returns null before the dictionary is read, since Dictionary throws
		// on a null key; an unknown id also returns null.
		DataItem item;
		return !string.IsNullOrEmpty(itemId) && _items.TryGetValue(itemId, out item) ? item : null;
	}

	public static DataUsableItemEffectList GetEffectsList(string effectsListId)
	{
		DataUsableItemEffectList list;
		return !string.IsNullOrEmpty(effectsListId) && _effectsLists.TryGetValue(effectsListId, out list) ? list : null;
	}

	public static DataMonster GetDataMonster(string monsterId)
	{
		DataMonster monster;
		return !string.IsNullOrEmpty(monsterId) && _monstersData.TryGetValue(monsterId, out monster) ? monster : null;
	}

	public static DataRoomSeverityEffect GetRoomSeverityEffect(int severity)
	{
		// The severity is clamped to 1..__MAX_SEVERITY, then shifted to a 0-based index. Zero or
		// below reads severity 1, and anything above the maximum reads the last entry.
		return _roomSeverityInfluence[Mathf.Clamp(severity, 1, __MAX_SEVERITY) - 1];
	}

	public static int GetCraftableElemIndexFromString(string id)
	{
		// Linear search by id that returns the first match. The index it returns is also the
		// research tier.
		for (int i = 0; i < _craftableItems.Length; i++)
		{
			if (_craftableItems[i]._Id == id)
				return i;
		}
		// A result of -1 means no craftable has that id.
		return -1;
	}

	public static string GetQuestDescId(string questId)
	{
		// Only builds the localization key; nothing is looked up.
		return Constants.__QUEST_DESC_PREFIX + questId;
	}

	public static string GetStateName(string stateId)
	{
		return Localization.Get(Constants.__CHARACTER_STATE_NAME_PREFIX + stateId);
	}

	public static DataDialogue GetDialogue(DialoguerDialogues id)
	{
		// Returns the first dialogue with that id, or null when none has it.
		return _dialogues.Find((DataDialogue d) => d._Id == id);
	}

	/// <summary>
	/// A random playable dialogue, important ones first; null when none can be played.
	/// </summary>
	public static DataDialogue GetRandomAvailableDialogue()
	{
		// Only dialogues that can currently be played are candidates. If any of them is important,
		// the pick is limited to those, so with three available and one important, that one is
		// always returned.
		List<DataDialogue> available = _dialogues.FindAll((DataDialogue d) => d.CanBePlayed());
		List<DataDialogue> important = available.FindAll((DataDialogue d) => d._IsImportant);
		if (important.Count > 0)
			available = important;
		// Random.Range with int arguments excludes the upper bound, so the index stays within
		// 0..Count-1.
		return available.Count == 0 ? null : available[Random.Range(0, available.Count)];
	}

	/// <summary>
	/// Every dialogue id with whether it has been played (can't be triggered anymore).
	/// </summary>
	public static Dictionary<int, bool> GetAlreadyPlayedDialoguesIds()
	{
		Dictionary<int, bool> result = new Dictionary<int, bool>();
		for (int i = 0; i < _dialogues.Count; i++)
			result[(int)_dialogues[i]._Id] = !_dialogues[i].CanBeTriggered;
		return result;
	}

	/// <summary>
	/// Makes every dialogue playable again, except those the saved states mark as played (null: none).
	/// </summary>
	public static void ResetDialogues(Dictionary<int, bool> alreadyPlayedDialogues)
	{
		bool played;
		for (int i = 0; i < _dialogues.Count; i++)
			_dialogues[i].CanBeTriggered = !(alreadyPlayedDialogues != null && alreadyPlayedDialogues.TryGetValue((int)_dialogues[i]._Id, out played) && played);
	}
	#endregion
}
