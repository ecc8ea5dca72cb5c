/*
 * Registers with Engine, under Resources paths, builder functions that make the game's prefabs:
 * rooms by type and severity, room contents, room entities, dynamic log widgets, dialog faces and
 * characters. Each builder makes its GameObject tree from the string tables at the top and sets
 * its components. Skills are assets built once and cached, so every character and action shares
 * the same DataSkill for an id. The placeholder sprite and the monster table are also made once
 * and shared. Register must run before any of these paths is loaded.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// The prefabs the game loads through Resources (rooms, room contents, room entities, dynamic log
/// widgets, dialog faces, characters) and the data assets they hold (skills, tables, traits).
/// </summary>
public static class GamePrefabs
{
	#region Data
	/// <summary>
	/// Row i of __CHARACTERS belongs to name i, and each name also gives a character prefab path
	/// and a "&lt;name&gt;_Neutral" face.
	/// </summary>
	public static readonly string[] CharacterNames = { "Alejandro", "Winters", "Julia", "Jacob", "Bob" };

	// Skill ids by category (E_SkillCategory order: 4 Physical, 4 Mental, 4 Utility, 4 Food); the first 8 are innate.
	static readonly string[] __SKILLS = { "Agility", "Constitution", "Stealth", "Strength", "Discussion", "Intelligence", "Knowledge", "Medecine",
		"Crafting", "Exploration", "Fighting", "Scavenging", "Cooking", "Fishing", "Harvesting", "Hunting" };

	// Per character: starting skill values (in __SKILLS order), then the traits they may discover.
	static readonly string[,] __CHARACTERS = {
		{ "45 50 35 55 60 50 45 30 35 50 45 40 30 35 35 40", "Discussion_Xp_Up Depression_State_Down_Overnight Opinions_On_Me_Up_Mult_Up Character_Xp_Up Hunger_State_Up_Mult_Up Fatigue_State_Up_Overnight" },
		{ "55 40 60 35 40 55 60 35 40 55 35 50 35 30 45 40", "Stealth_Xp_Up Exploration_Xp_Up Fatigue_State_Down_Overnight Traits_Xp_Up Depression_State_Up_Overnight Opinions_On_Me_Down_Mult_Down" },
		{ "40 45 45 40 50 60 50 60 45 40 35 45 50 35 40 30", "Medecine_Xp_Up Intelligence_Xp_Up Sickness_State_Down_Overnight Mental_Xp_Up Injury_State_Up_Mult_Up Physical_Xp_Down" },
		{ "50 55 40 60 35 40 35 30 55 45 55 50 35 50 35 55", "Strength_Xp_Up Crafting_Xp_Up Injury_State_Down_Overnight Physical_Xp_Up Discussion_Xp_Down Hunger_State_Up_Mult_Up" },
		{ "35 60 30 50 45 35 40 40 50 35 40 55 60 55 50 45", "Cooking_Xp_Up Fishing_Xp_Up Hunger_State_Up_Mult_Down Food_Xp_Up Character_Xp_Down Sickness_State_Up_Overnight" }
	};

	// Camp entities: name, effects list, skill, slots, flag, uses condition (in execution order; the fire's slots are the default ones).
	static readonly string[,] __CAMP = {
		{ "FireCampEntity", "CAMP_FireCamp", "Discussion", "5", "FireCamp", "" },
		{ "PlaneEntity", "CAMP_Plane", "Scavenging", "1", "", "" },
		{ "LibraryEntity", "CAMP_Library", "Intelligence", "2", "", "" },
		{ "WorkshopEntity", "CAMP_Workshop", "Crafting", "2", "", "y" },
		{ "JungleEntity", "CAMP_Jungle", "Exploration", "3", "", "" },
		{ "GatheringToolsEntity", "CAMP_GatheringTools", "Scavenging", "2", "GatheringTools", "y" },
		{ "FruitBasketEntity", "CAMP_FruitBasket", "Harvesting", "1", "FruitBasket", "y" },
		{ "FishingRodEntity", "CAMP_FishingRod", "Fishing", "1", "FishingRod", "y" },
		{ "HuntingBowEntity", "CAMP_HuntingBow", "Hunting", "1", "HuntingBow", "y" },
		{ "CookingPotEntity", "CAMP_CookingPot", "Cooking", "1", "CookingPot", "y" },
		{ "MeatDryerEntity", "CAMP_MeatDryer", "Cooking", "1", "MeatDryer", "y" },
		{ "InfirmaryEntity", "CAMP_Infirmary_Injury", "Medecine", "3", "Infirmary", "y" },
		{ "SleepingAreaEntity", "CAMP_SleepingArea", "Constitution", "2", "SleepingArea", "y" },
		{ "RadioEntity", "CAMP_Radio", null, "1", "Radio", "" }
	};

	// Room entities (DataLookup's distribution): name, item given, skill (none: an item lying there, picked up once).
	static readonly string[,] __ROOM_ENTITIES = { { "FruitTree", "Fruit", "Harvesting" }, { "DeadWood", "Wood", "Scavenging" }, { "Rocks", "Stone", "Strength" }, { "Jerrycan", "Fuel", null } };

	// The face ids the dialogues name.
	public static readonly List<string> FaceIds = new List<string>();

	/// <summary>
	/// Made on first use by Placeholder, then reused by every sprite.
	/// </summary>
	static Sprite __sprite;
	/// <summary>
	/// Null until the first Skill call, which fills it with all 16 skills.
	/// </summary>
	static Dictionary<string, DataSkill> __skills;
	/// <summary>
	/// Made by the first BuildRoom and shared by every room.
	/// </summary>
	static DataValueToStringTable __monsters;
	#endregion

	/// <summary>
	/// Registers one room path per type and severity, a content path per non-camp type, and the
	/// entity, widget, face and character paths.
	/// </summary>
	public static void Register()
	{
		// Relies on the enum order: Camp to Unreachable are the contiguous values 1 to 7, so None,
		// Unknown and Error get no rooms.
		for (E_RoomType type = E_RoomType.Camp; type <= E_RoomType.Unreachable; type++)
		{
			// The lambda captures this per-iteration copy; capturing the for variable would give
			// every builder its final value.
			E_RoomType t = type;
			for (int sev = 1; sev <= DataLookup.__MAX_SEVERITY; sev++)
			{
				// For example, Beach with s = 2 gives the path ending in "Room_Beach_2".
				int s = sev;
				Engine.RegisterPrefab(Constants.__PREFABPATH_ROOMS_TEMPLATES + "Room_" + t + "_" + s, () => BuildRoom(t, s));
			}
			// The camp builds its own content inside BuildCamp; other rooms look up the content
			// named after their type (see BuildRoom).
			if (t != E_RoomType.Camp)
				Engine.RegisterPrefab("Prefabs/Rooms/RoomsContentTemplates/" + t, () => BuildRoomContent(t));
		}
		// One prefab per row, with its path ending in the row's name, such as "FruitTree".
		for (int i = 0; i < __ROOM_ENTITIES.GetLength(0); i++)
		{
			int e = i;
			Engine.RegisterPrefab(Constants.__PREFABPATH_ROOM_ENTITIES + __ROOM_ENTITIES[e, 0], () => BuildRoomEntity(e));
		}
		// The gauge carries a CharacterStateGauge, the info a GenericTweeningInfo (see BuildGauge
		// and BuildInfo).
		Engine.RegisterPrefab(Constants.__PREFABPATH_DYNAMIC_LOGS + "CharStateTweeningGauge", BuildGauge);
		Engine.RegisterPrefab(Constants.__PREFABPATH_DYNAMIC_LOGS + "GenericTweeningInfo", BuildInfo);

		// Emptied first, so a second Register does not add the same ids twice.
		FaceIds.Clear();
		// Without the Dialogues asset, only the characters' neutral faces are registered.
		TextAsset dialogues = Resources.Load<TextAsset>("Dialogues");
		// Captures the value of each "portrait" key; for example, "portrait" : "X" yields X, and
		// an id already listed is skipped.
		if (dialogues != null)
			foreach (Match m in Regex.Matches(dialogues.text, "\"portrait\"\\s*:\\s*\"([^\"]+)\""))
				if (!FaceIds.Contains(m.Groups[1].Value)) FaceIds.Add(m.Groups[1].Value);
		// EventPopup shows the actor's "<name>_Neutral" face.
		foreach (string name in CharacterNames)
			if (!FaceIds.Contains(name + "_Neutral")) FaceIds.Add(name + "_Neutral");
		// One face prefab per collected id, built by BuildFace.
		foreach (string id in FaceIds)
		{
			Engine.RegisterPrefab(Constants.__PREFABPATH_DIALOGS_FACES + id, () => BuildFace(id));
		}

		// The index c picks both the name and the __CHARACTERS row in BuildCharacter.
		for (int i = 0; i < CharacterNames.Length; i++)
		{
			int c = i;
			Engine.RegisterPrefab("Prefabs/Characters/" + CharacterNames[c], () => BuildCharacter(c));
		}
	}

	#region Helpers
	/// <summary>
	/// A null parent makes a root object; the result sits at x on the local x axis, with y and z at
	/// zero.
	/// </summary>
	static GameObject Child(GameObject parent, string name, float x = 0f)
	{
		GameObject go = GameScenes.Child(parent, name);
		go.transform.localPosition = new Vector3(x, 0f, 0f);
		return go;
	}

	/// <summary>
	/// A 100 by 100 texture with its pivot at the bottom centre (0.5, 0).
	/// </summary>
	static Sprite Placeholder
	{
		get { return __sprite ?? (__sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0f))); }
	}

	/// <summary>
	/// A null name puts the renderer on the parent itself, as Slot does for its own sprite.
	/// </summary>
	static SpriteRenderer SpriteChild(GameObject parent, string name)
	{
		SpriteRenderer r = (name == null ? parent : Child(parent, name)).AddComponent<SpriteRenderer>();
		r.sprite = Placeholder;
		return r;
	}

	/// <summary>An entity root with the children Entity looks up: Visual (sprite), CActions, Colliders (click trigger).</summary>
	static T EntityRoot<T>(GameObject parent, string name, float x, bool trigger = true) where T : Entity
	{
		GameObject go = Child(parent, name, x);
		SpriteChild(go, "Visual");
		Child(go, "CActions");
		GameObject colliders = Child(go, "Colliders");
		colliders.AddComponent<Collider2D>();
		// Characters pass false, and their standing pose carries the trigger instead.
		if (trigger) colliders.AddComponent<UIEventTrigger>();
		return go.AddComponent<T>();
	}

	static T AddAction<T>(Entity owner, string name, string skill, E_CActionIntermediaryPopup popup, bool showResult, string icon = null) where T : CAction
	{
		// Needs the CActions child that EntityRoot creates; the actions of an entity follow the
		// order of these calls.
		T a = owner.transform.FindChild("CActions").gameObject.AddComponent<T>();
		a.Name = name;
		a.Description = string.Empty;
		// A null skill means no skill check; an unknown id throws from the dictionary lookup in
		// Skill.
		a.SkillToCheck = skill == null ? null : Skill(skill);
		a.IntermediaryPopup = popup;
		a.DoDisplayActionResult = showResult;
		a.IconSpriteName = icon;
		a.Conditions = new List<CAction.CActionsCondition>();
		return a;
	}

	static CAction.CActionsCondition Condition(E_CActionConditionType type, string id)
	{
		return new CAction.CActionsCondition { ConditionType = type, idToCheck = id };
	}

	/// <summary>
	/// The arguments are threshold, value pairs: ValueTable(20, 5, 50, 8) gives threshold 20 with
	/// value 5 and threshold 50 with value 8. An odd count reads past the end.
	/// </summary>
	static DataSkillValueToValueTable ValueTable(params float[] pairs)
	{
		List<DataSkillValueToValue> list = new List<DataSkillValueToValue>();
		for (int i = 0; i < pairs.Length; i += 2) list.Add(new DataSkillValueToValue { SkillValueThreshold = pairs[i], Value = pairs[i + 1] });
		return ScriptableObject.CreateInstance<DataSkillValueToValueTable>().Set("Table", list);
	}

	static DataValueToColorTable ColorTable(params Color[] colors)
	{
		List<DataValueToColor> list = new List<DataValueToColor>();
		// Thresholds are spread evenly up to 100: four colors get 25, 50, 75 and 100.
		for (int i = 0; i < colors.Length; i++) list.Add(new DataValueToColor { ValueThreshold = 100f * (i + 1) / colors.Length, ColorValue = colors[i] });
		return ScriptableObject.CreateInstance<DataValueToColorTable>().Set("Table", list);
	}

	static DataValueToStringTable StringTable(params string[] values)
	{
		List<DataValueToString> list = new List<DataValueToString>();
		// Two values get thresholds 50 and 100, as in the monster table Snake, Panther.
		for (int i = 0; i < values.Length; i++) list.Add(new DataValueToString { ValueThreshold = 100f * (i + 1) / values.Length, StringValue = values[i] });
		return ScriptableObject.CreateInstance<DataValueToStringTable>().Set("Table", list);
	}

	/// <summary>The skill assets, shared by every character and action; the asset name is the skill id.</summary>
	static DataSkill Skill(string id)
	{
		if (__skills == null)
		{
			__skills = new Dictionary<string, DataSkill>();
			// Every skill shares this table: thresholds 20, 50 and 100 give 5, 8 and 12.
			DataSkillValueToValueTable xpTable = ValueTable(20f, 5f, 50f, 8f, 100f, 12f);
			for (int i = 0; i < __SKILLS.Length; i++)
			{
				// The category is i / 4, so "Crafting" at index 8 is 8 / 4 = 2, Utility. Indexes 0
				// to 7 are Innate, and Combat is never given.
				DataSkill skill = ScriptableObject.CreateInstance<DataSkill>()
					.Set("_category", (E_SkillCategory)(i / 4))
					.Set("_type", i < 8 ? E_SkillType.Innate : E_SkillType.Learnable)
					.Set("_xpThresholdPerLevelTable", xpTable);
				// The asset name is the id, which the skill lookups match on.
				skill.name = __SKILLS[i];
				__skills.Add(__SKILLS[i], skill);
			}
		}
		return __skills[id];
	}
	#endregion

	#region Rooms
	static GameObject BuildRoom(E_RoomType type, int severity)
	{
		GameObject go = Child(null, "Room_" + type + "_" + severity);
		Room room = type == E_RoomType.Camp ? go.AddComponent<CampRoom>() : go.AddComponent<Room>();
		room.RoomType = type;
		room.Severity = severity;
		// Three slots, matching the Slot1 to Slot3 children that BuildRoomContent makes.
		room.NbEntitySlots = 3;
		// Set fills fields named by strings, so these names must stay in step with the component's
		// fields.
		room.Set("_monstersDistributionTable", __monsters ?? (__monsters = StringTable("Snake", "Panther")));
		if (type == E_RoomType.Camp)
			BuildCamp((CampRoom)room);
		else
			room.PossibleRoomContentOpti.Add(type.ToString());
		return go;
	}

	static GameObject BuildRoomContent(E_RoomType type)
	{
		GameObject go = Child(null, type.ToString());
		// The camera may scroll from -20 to 20 in these rooms.
		go.AddComponent<RoomContent>().CamScrollRange = new Vector2(-20f, 20f);
		GameObject slots = Child(go, "RoomEntities");
		// The slots sit at x = -8, 0 and 8 (for i = 1: -16 + 8 = -8).
		for (int i = 1; i <= 3; i++) Child(slots, "Slot" + i, -16f + 8f * i);
		return go;
	}

	static GameObject BuildRoomEntity(int index)
	{
		Entity entity = EntityRoot<Entity>(null, __ROOM_ENTITIES[index, 0], 0f);
		entity.Name = __ROOM_ENTITIES[index, 0];
		entity.AlwaysDisplayLbl = true;
		// Only Jerrycan has no skill: one Fuel, one use.
		if (__ROOM_ENTITIES[index, 2] == null)
		{
			CA_PickupItem pickup = AddAction<CA_PickupItem>(entity, "Pick up", null, E_CActionIntermediaryPopup.None, true);
			pickup.ItemId = __ROOM_ENTITIES[index, 1];
			pickup.Quantity = 1;
			pickup.NbUses = 1;
			return entity.gameObject;
		}
		// Gives 1 to 3 units, three times, with the actors chosen in a popup; the action's name
		// is, for example, "Gather Fruit".
		CA_GiveItemRange give = AddAction<CA_GiveItemRange>(entity, "Gather " + __ROOM_ENTITIES[index, 1], __ROOM_ENTITIES[index, 2], E_CActionIntermediaryPopup.ActorsChoice, true);
		give.ItemId = __ROOM_ENTITIES[index, 1];
		give.QuantityRange = new Vector2(1f, 3f);
		give.NbUses = 3;
		// The fruit tree also hides something to search: the search's event (DataEvents) opens, each time, as an event uses up no search.
		if (__ROOM_ENTITIES[index, 0] == "FruitTree")
		{
			// Takes a Knowledge check and does not show the action result.
			CA_ApplyEffectsList search = AddAction<CA_ApplyEffectsList>(entity, "Search", "Knowledge", E_CActionIntermediaryPopup.ActorsChoice, false);
			search.EffectsListId = "CA024_Search";
		}
		return entity.gameObject;
	}
	#endregion

	#region Camp
	static void BuildCamp(CampRoom room)
	{
		room.StartExplored = true;
		// The outer spots match the camp's scroll range of ±31.7.
		room.Set("_AutoScrollSpots", new float[] { -31.7f, -15f, 0f, 15f, 31.7f });

		GameObject content = Child(room.gameObject, "Content");
		content.AddComponent<RoomContent>().CamScrollRange = new Vector2(-31.7f, 31.7f);
		GameObject bg = Child(content, "Background");
		bg.layer = Constants.__LAYER_CAMP_BG;
		bg.AddComponent<Collider2D>();
		UIEventTrigger bgTrigger = bg.AddComponent<UIEventTrigger>();
		// The EventDelegates name CampRoom methods by string, so renaming OnBgClicked or
		// OnBgDragged breaks the background's click and drag.
		bgTrigger.onClick.Add(new EventDelegate(room, "OnBgClicked"));
		bgTrigger.onDrag.Add(new EventDelegate(room, "OnBgDragged"));

		GameObject container = Child(room.gameObject, "CampEntities");
		int count = __CAMP.GetLength(0);
		// The execution order is the row order of __CAMP.
		room.CampEntitiesExecutionOrder = new CampEntity[count];
		for (int i = 0; i < count; i++)
			room.CampEntitiesExecutionOrder[i] = BuildCampEntity(container, i, -28f + 56f * i / (count - 1));
		// The default slots are copied from row 0, which is the fire camp.
		room.DefaultSlots = room.CampEntitiesExecutionOrder[0].Slots.ToArray();
	}

	static CampEntity BuildCampEntity(GameObject parent, int index, float x)
	{
		string name = __CAMP[index, 0];
		// Picks the component by name; the cooking pot and the meat dryer are WorkCampEntity with
		// the items they need.
		CampEntity entity = name == "FireCampEntity" ? EntityRoot<FireCampEntity>(parent, name, x)
			: name == "InfirmaryEntity" ? EntityRoot<InfirmaryCampEntity>(parent, name, x)
			: name == "GatheringToolsEntity" ? EntityRoot<GatheringToolsCampEntity>(parent, name, x)
			: name == "WorkshopEntity" ? EntityRoot<WorkCampEntity>(parent, name, x)
			: name == "CookingPotEntity" ? EntityRoot<WorkCampEntity>(parent, name, x).Set("_neededItemIds", new List<string> { "Fish", "Meat" })
			: name == "MeatDryerEntity" ? EntityRoot<WorkCampEntity>(parent, name, x).Set("_neededItemIds", new List<string> { "Meat" })
			: EntityRoot<CampEntity>(parent, name, x);
		entity.Name = name;
		// "y" turns on the condition system, which also adds the Repair action at the end.
		entity.UsesConditionSystem = __CAMP[index, 5] == "y";
		// The Radio row has no skill.
		entity.DataSkill = __CAMP[index, 2] == null ? null : Skill(__CAMP[index, 2]);
		entity.Slots = new List<CampEntitySlot>();

		// Every camp entity gets a CampEntityAction that runs the effects list in column 1.
		CampEntityAction action = CampAction(entity, __CAMP[index, 1]);
		// Quest ids from QuestManager's chain, for which the entity's slots show their arrow.
		string[] arrowQuests = name == "FireCampEntity" ? new[] { "TUTO_FIRECAMP", "TUTO_NIGHT" }
			: name == "PlaneEntity" ? new[] { "TUTO_PLANE", "TUTO_NEXT" }
			: name == "LibraryEntity" ? new[] { "TUTO_LIBRARY", "TUTO_NEXT" }
			: name == "JungleEntity" ? new[] { "TUTO_EXPLORATION", "TUTO_NEXT" }
			: name == "WorkshopEntity" ? new[] { "TUTO_WORKSHOP", "TUTO_NEXT" } : new string[0];
		// The slots are centred on the entity at 2.5 units apart: 3 slots give -2.5, 0 and 2.5,
		// and 2 slots give -1.25 and 1.25.
		int nbSlots = int.Parse(__CAMP[index, 3]);
		for (int i = 0; i < nbSlots; i++)
			entity.Slots.Add(Slot(entity.gameObject, i, 2.5f * (i - (nbSlots - 1) * 0.5f), arrowQuests, name == "FireCampEntity"));

		if (!string.IsNullOrEmpty(__CAMP[index, 4]))
		{
			// The entity is bound to the flag in column 4; only the fire camp keeps its entity
			// when flagged out.
			FlaggedEntity flagged = entity.gameObject.AddComponent<FlaggedEntity>();
			flagged.FlagName = __CAMP[index, 4];
			flagged.KeepEntityWhenFlaggedOut = name == "FireCampEntity";
		}

		if (entity is FireCampEntity)
		{
			GameObject visual = entity.transform.FindChild("Visual").gameObject;
			// The flame lives under FireOn, beside a separate FireOff object.
			GameObject on = Child(visual, "FireOn");
			((FireCampEntity)entity).FlameSprite = SpriteChild(on, "Flame");
			entity.Set("FireVisualsGO", on).Set("FireOffVisualsGO", Child(visual, "FireOff"));
			AddAction<CA_OpenFireIntensityPopup>(entity, "Fire intensity", null, E_CActionIntermediaryPopup.None, false);
			// Two actions that turn Fish or Meat into Meal; each needs the FireCamp flag and that
			// food in the inventory.
			foreach (string food in new[] { "Fish", "Meat" })
			{
				CA_Cook cook = AddAction<CA_Cook>(entity, "Cook " + food, "Cooking", E_CActionIntermediaryPopup.CookWarning, true);
				cook.UsedItemId = food;
				cook.CreatedItemId = "Meal";
				cook.Conditions.Add(Condition(E_CActionConditionType.Flag, Constants.__GAMEFLAG__FIRECAMP));
				cook.Conditions.Add(Condition(E_CActionConditionType.ItemInInventory, food));
			}
			// Targets its own fire; its item condition reads UsedItemId as the component holds it
			// right after AddAction.
			CA_AddToEntityIntensity feed = AddAction<CA_AddToEntityIntensity>(entity, "Add wood", null, E_CActionIntermediaryPopup.None, true);
			feed.Target = entity;
			feed.Conditions.Add(Condition(E_CActionConditionType.Flag, Constants.__GAMEFLAG__FIRECAMP));
			feed.Conditions.Add(Condition(E_CActionConditionType.ItemInInventory, feed.UsedItemId));
		}
		else if (entity is InfirmaryCampEntity)
		{
			// Reads Slots[0] to Slots[2], so this row needs at least the three slots __CAMP gives.
			// Injury uses the main action, and sickness gets a second one.
			entity.Set("_medicSlot", entity.Slots[0]).Set("_injurySlot", entity.Slots[1]).Set("_sicknessSlot", entity.Slots[2])
				.Set("_injuryNeededItem", "Bandage").Set("_sicknessNeededItem", "MedicinalPlants")
				.Set("_injuryAction", action).Set("_sicknessAction", CampAction(entity, "CAMP_Infirmary_Sickness"));
		}
		else if (name == "PlaneEntity")
		{
			// Five uses, then the removal title, description and effect ids.
			action.NbUses = 5;
			action.TitleOnActionRemoved = "PlaneEmpty_Title";
			action.DescriptionOnActionRemoved = "PlaneEmpty_Desc";
			action.EffectOnActionRemoved = "PlaneEmpty_Effect";
			// The wreck keeps the camp's stock: the inventory and the water supplies.
			AddAction<CA_OpenInventory>(entity, "Inventory", null, E_CActionIntermediaryPopup.None, false);
			AddAction<CA_OpenWaterSupplies>(entity, "Water supplies", null, E_CActionIntermediaryPopup.None, false);
		}
		else if (name == "JungleEntity")
			AddAction<CA_OpenMapInExplorationMode>(entity, "Choose the area to explore", null, E_CActionIntermediaryPopup.None, false, "HUD_btMap");
		else if (name == "WorkshopEntity")
			AddAction<CA_Craft>(entity, "Craft", null, E_CActionIntermediaryPopup.Crafting, false);
		else if (name == "GatheringToolsEntity")
			foreach (string focus in DataLookup.__GATHER_FOCUSES)
				AddAction<CA_ApplyEffectsList>(entity, "Gather_" + focus, null, E_CActionIntermediaryPopup.None, false).EffectsListId = "CAMP_GatherFocus_" + focus;

		// Added last, after any entity-specific actions.
		if (entity.UsesConditionSystem)
			AddAction<CA_OpenCampEntityConditionPopup>(entity, "Repair", null, E_CActionIntermediaryPopup.None, false);
		return entity;
	}

	static CampEntityAction CampAction(CampEntity entity, string effectsListId)
	{
		CampEntityAction action = entity.gameObject.AddComponent<CampEntityAction>();
		// The GameObject's name, which is the row's name.
		action.Name = entity.name;
		action.EffectsListId = effectsListId;
		// Every camp action gets the same opinion offset range of -3 to 6.
		return action.Set("OpinionOffsetRange", new Vector2(-3f, 6f));
	}

	static CampEntitySlot Slot(GameObject owner, int index, float x, string[] arrowQuests, bool fullMask)
	{
		GameObject go = Child(owner, "Slot" + index, x);
		go.layer = Constants.__LAYER_CAMP_SLOTS;
		SpriteChild(go, null);
		go.AddComponent<Collider2D>();
		SpriteChild(go, "Arrow");
		CampEntitySlot slot = go.AddComponent<CampEntitySlot>();
		// Even indexes face Left and odd ones Right; the fire camp's slots are FullMask and the
		// others None.
		return slot.Set("_haloRenderer", SpriteChild(go, "Halo")).Set("_circleRenderer", SpriteChild(go, "Circle"))
			.Set("_activateArrowOnQuestIds", arrowQuests).Set("_impactOnSkills", new CampEntitySlot.S_Impact[0])
			.Set("_contentDisplayLayer", 5).Set("_characterDirection", index % 2 == 0 ? E_CharacterDirection.Left : E_CharacterDirection.Right)
			.Set("_maskingType", fullMask ? E_MaskingType.FullMask : E_MaskingType.None);
	}
	#endregion

	#region Interface
	static GameObject BuildGauge()
	{
		GameObject go = Child(null, "CharStateTweeningGauge");
		UIProgressBar bar = go.AddComponent<UIProgressBar>();
		UILabel label = Child(go, "ValueLbl").AddComponent<UILabel>();
		go.AddComponent<CharacterStateGauge>().Set("_gauge", bar).Set("_valueLbl", label);
		return go;
	}

	static GameObject BuildInfo()
	{
		// GenericTweeningInfo.Init hides this icon when it is given no sprite name.
		GameObject go = Child(null, "GenericTweeningInfo");
		UILabel label = Child(go, "TextLbl").AddComponent<UILabel>();
		UISprite icon = Child(go, "IconSprt").AddComponent<UISprite>();
		go.AddComponent<GenericTweeningInfo>().Set("_textLbl", label).Set("_iconSprt", icon);
		return go;
	}

	static GameObject BuildFace(string id)
	{
		GameObject go = Child(null, id);
		go.AddComponent<UI2DSprite>().Set("mSprite", Placeholder);
		// Both tweens and the mouth animation start disabled.
		go.AddComponent<TweenPosition>().enabled = false;
		GameObject mouth = Child(go, "Mouth");
		UI2DSprite mouthSprite = mouth.AddComponent<UI2DSprite>().Set("mSprite", Placeholder);
		UI2DSpriteAnimation mouthAnim = mouth.AddComponent<UI2DSpriteAnimation>();
		mouthAnim.enabled = false;
		go.AddComponent<DialogExpressionAnim>().Set("_mouth2dSprt", mouthSprite).Set("_mouthAnimation", mouthAnim);
		return go;
	}
	#endregion

	#region Characters
	static GameObject BuildCharacter(int index)
	{
		string name = CharacterNames[index];
		// The root has no click trigger; the pose below carries it.
		CharacterEntity character = EntityRoot<CharacterEntity>(null, name, 0f, false);
		character.Name = name;
		character.PortraitSpritename = "Portrait_" + name;
		character.PortraitLockedSpritename = "PortraitDead_" + name;

		// The pose and the action result fx are prefabs of their own, cloned under Visual by InitGraphs.
		GameObject pose = Child(null, name + "_Standing");
		pose.AddComponent<Uni2DSprite>();
		pose.AddComponent<SkinnedMeshRenderer>();
		pose.AddComponent<Collider2D>();
		pose.AddComponent<UIEventTrigger>();
		// The only pose, at index 0, is E_CharacterPose.Standing, which EffectsLog instantiates.
		character.PosesGOs = new[] { pose };
		character.Set("VisualsContainerTR", character.transform.FindChild("Visual"));
		character.CActionResultAnimator = Child(null, "CActionResultFx").AddComponent<Animator>();

		// Index 1 is the use-item action that UseItemPopup and FocusCharacter switch characters with; 2 equips.
		AddAction<CA_OpenCharacterSheet>(character, "Character sheet", null, E_CActionIntermediaryPopup.None, false);
		AddAction<CA_UseItem>(character, "Use an item", null, E_CActionIntermediaryPopup.ItemSelection, true);
		AddAction<CA_EquipItem>(character, "Equip a weapon", null, E_CActionIntermediaryPopup.ItemSelection, true);
		AddAction<CA_PickCharacter>(character, "Move", null, E_CActionIntermediaryPopup.None, false);
		// Kept on the character as SendToLastEntityAction; ComputeName is set on it.
		character.SendToLastEntityAction = AddAction<CA_SendToCampEntity>(character, "Go back", null, E_CActionIntermediaryPopup.None, false);
		character.SendToLastEntityAction.ComputeName = true;
		// Then what the chosen actors do for this character (their skill above 50 counts), shown in the character's result popup.
		CA_Heal heal = AddAction<CA_Heal>(character, "Heal", "Medecine", E_CActionIntermediaryPopup.ActorsChoice, true);
		// The condition reads CharacterStateToHealId as the component holds it after AddAction.
		heal.Conditions.Add(Condition(E_CActionConditionType.CharacterStateValue, heal.CharacterStateToHealId));
		CA_Talk talk = AddAction<CA_Talk>(character, "Talk", "Discussion", E_CActionIntermediaryPopup.ActorsChoice, true);
		talk.Conditions.Add(Condition(E_CActionConditionType.CharacterStateValue, "Depression"));
		// The heal and talk results are not shown as a sequence.
		heal.ActionResultIsSequenced = talk.ActionResultIsSequenced = false;

		DataCharacterSkills skills = ScriptableObject.CreateInstance<DataCharacterSkills>();
		skills.Skills = new List<DataCharacterSkill>();
		// Needs 16 numbers in __SKILLS order; Alejandro's first, 45, is his Agility. A shorter row
		// throws.
		string[] values = __CHARACTERS[index, 0].Split(' ');
		for (int i = 0; i < __SKILLS.Length; i++) skills.Skills.Add(new DataCharacterSkill(Skill(__SKILLS[i]), float.Parse(values[i]), 0f));

		DataCharacterOpinions opinions = ScriptableObject.CreateInstance<DataCharacterOpinions>();
		opinions.Opinions = new List<DataCharacterOpinion>();
		// Four opinions, one toward each other character, all starting at 0.
		foreach (string other in CharacterNames)
			if (other != name) opinions.Opinions.Add(new DataCharacterOpinion(other, 0f, 0f));

		List<string> positive = new List<string>(), negative = new List<string>();
		// Every trait id must be known to DataLookup.GetTrait, which sorts it as positive or
		// negative.
		foreach (string trait in __CHARACTERS[index, 1].Split(' '))
			(DataLookup.GetTrait(trait)._IsPositive ? positive : negative).Add(trait);
		DataCharacterTraits traits = ScriptableObject.CreateInstance<DataCharacterTraits>()
			.Set("_potentialPositiveTraitsIds", positive).Set("_potentialNegativeTraitsIds", negative)
			.Set("_dataXPThresholdsForTraitLevel", ValueTable(1f, 10f, 2f, 20f, 3f, 30f, 4f, 40f, 5f, 50f));

		// Skill tooltips go from bad to green as the value rises; state tooltips run the other
		// way.
		Color bad = new Color(1f, 0.3f, 0.3f), mid = new Color(1f, 0.8f, 0.4f);
		character.Set("_dataCharacterSkills", skills).Set("_dataCharacterOpinions", opinions).Set("_dataCharacterTraits", traits)
			.Set("_dataLevelUpSkillPointsForIntelligenceSkillValue", ValueTable(30f, 1f, 60f, 2f, 100f, 3f))
			.Set("_dataOpinionFailOddsForDepressionValue", ValueTable(20f, 5f, 50f, 20f, 80f, 40f, 100f, 60f))
			.Set("_dataOpinionFailOddsForDepressionValueGood", ValueTable(20f, 0f, 50f, 10f, 80f, 25f, 100f, 40f))
			.Set("_dataOpinionFailOddsForDepressionValueBad", ValueTable(20f, 15f, 50f, 35f, 80f, 55f, 100f, 75f))
			.Set("_dataTooltipsSkillValueToColor", ColorTable(bad, mid, Color.white, Color.green))
			.Set("_dataTooltipsStateValueToColor", ColorTable(Color.green, Color.white, mid, bad));
		// Fills "_dataHungerTextRecap" and the like; the thresholds are 20 to 100, empty up to 40,
		// then Recap_1, then Recap_2 twice.
		foreach (string state in new[] { "Hunger", "Fatigue", "Sickness", "Injury", "Depression" })
			character.Set("_data" + state + "TextRecap", StringTable("", "", state + "_Recap_1", state + "_Recap_2", state + "_Recap_2"));
		return character.gameObject;
	}
	#endregion
}
