/*
 * Holds the game's tuning numbers as compile-time constants and static readonly Vector2 pairs,
 * grouped by region, along with static lookup tables for items, effects, dialogues, monsters and
 * room severity. Constants are copied into any code that reads them at compile time, so changing
 * one needs that code rebuilt, while the readonly fields and collections are set once when the
 * class is initialized. Some fields read others: the sickness multipliers copy the hunger range
 * and the severity table takes its length from the maximum severity, so those declarations must
 * keep their order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CalvoRo.Utils.Unity;

public static partial class DataLookup
{
	#region General Constants
	#region General Settings
	/// <summary>
	/// Also sets the length of the room severity table below, so raising it to 10 gives that table
	/// 10 slots, indices 0 to 9.
	/// </summary>
	public const int	__MAX_SEVERITY									= 9;
	/// <summary>
	/// A factor of 0.5 halves what it scales: an increase of 8 would become 4.
	/// </summary>
	public const float	__GAMEMODE_EASY_STATE_INCREASE_MULTIPLIER		= 0.5f;
	#endregion

	#region Monster Special Variables Parameters
	/// <summary>
	/// Stored as x = 4 and y = 20.15; the next field holds the same two numbers but is a separate
	/// field.
	/// </summary>
	public static readonly Vector2	__MONSTERATTACK_STEALTHCHECK_DIFFICULTY_RANGE					= new Vector2(4f, 20.15f);
	public static readonly Vector2	__MONSTERATTACK_STEALTHCHECK_DIFFICULTY_SUCCESS_ODDS_BOUNDARIES	= new Vector2(4f, 20.15f);
	public const float				__MONSTERATTACK_STEALTHCHECK_DIFFICULTY_INCREASE				= 0.5f;
	#endregion

	#region Action Parameters and Game Rules Lookup
	#region Actions Bonuses
	/// <summary>
	/// Symmetric pair around zero, x = -7 and y = 7.
	/// </summary>
	public static readonly Vector2	__ACTIONBONUS_CLAMP							= new Vector2(-7f, 7f);
	//General
	public const float				__ACTIONBONUS_SKILLS_FACTOR					= 1.33f;
	public const float				__ACTIONBONUS_OPINIONS_FACTOR				= 0.5f;
	public const float				__ACTIONBONUS_NB_ACTORS_FACTOR				= 0.3f;

	//Campentity Specific
	public static readonly Vector2	__CAMPACTIONBONUS_RELATIONSHIP_THRESHOLD_CHANGE_TABLE	= new Vector2(0f, 30f);
	//-- Entity Condition
	public static readonly Vector2	__ACTIONBONUS_CAMPENTITY_CONDITION_MULT_BOUNDARIES	= new Vector2(-std.one, std.one);
	public const float				__ACTIONBONUS_CAMPENTITY_CONDITION_FACTOR			= 0.01f;
	//-- Entity Attrition
	public const float				__ACTIONBONUS_CAMPENTITY_ATTRITION_FACTOR			= 0.01f;
	/// <summary>
	/// Because this is a const, std.one must itself be a compile-time constant; the condition
	/// boundaries above use it in a readonly Vector2 instead, which only needs a value at class
	/// initialization.
	/// </summary>
	public const float				__ACTIONBONUS_CAMPENTITY_ATTRITION_FACTOR_BASE		= std.one;
	#endregion

	public const int				__MAX_SKILL_RANDOM_VARIATION							= 5;
	#endregion

	#region Character States Management
	//Hunger State
	public static readonly Vector2	__NIGHT_STATE_INCREASE_HUNGER_RANGE					= new Vector2(2f, 12f);
	//Sickness State
	public const float				__NIGHT_STATE_INCREASE_FATIGUE_DUE_TO_SICKNESS_MULTIPLIER	= 0.1f;
	/// <summary>
	/// Copies y of the hunger range, so it is 12 and follows any edit to that range. Static
	/// initializers in one file run top to bottom, so the hunger range must stay declared above;
	/// moved below, this would read the default (0, 0) and give 0.
	/// </summary>
	public static readonly float	__NIGHT_STATE_INCREASE_SICKNESS_VALUE_MULTIPLIER			= __NIGHT_STATE_INCREASE_HUNGER_RANGE.y;
	/// <summary>
	/// Same ordering rule as above, taking x of the hunger range: 2.
	/// </summary>
	public static readonly float	__NIGHT_STATE_INCREASE_SICKNESS_VALUE_MULTIPLIER_MIN_RANGE	= __NIGHT_STATE_INCREASE_HUNGER_RANGE.x;
	public static readonly Vector2	__NIGHT_STATE_SICKNESS_CONTAMINATION_VALUE_RANGE			= new Vector2(0f, 100f);
	public const float				__NIGHT_STATE_SICKNESS_CONTAMINATION_CHANCES_MULTIPLIER		= 0.1f;
	//Injury State
	public const float				__STATE_INJURY_INCREASE_DUE_TO_PHYSICAL_SKILL_USE			= std.one;
	//Depression State
	public const int				__NIGHT_STATE_INCREASE_DEPRESSION_PER_DAY_PASSED_STARTING_DAY		= 20;
	public static readonly Vector2	__NIGHT_STATE_INCREASE_DEPRESSION_PER_DAY_PASSED_MULTIPLIER_RANGE	= new Vector2(2f, 12f);
	public static readonly Vector2	__NIGHT_STATE_INCREASE_DEPRESSION_PER_DAY_PASSED_MAX_VALUES			= new Vector2(20f, 100f);
	public static readonly Vector2	__NIGHT_STATE_INCREASE_DEPRESSION_PER_STATE_MULTIPLIER_RANGE		= new Vector2(0.2f, 0.5f);
	#endregion
	#region Condition Per Day
	public static readonly Vector2	__CONVERT_FRUITS_INTO_WATER_RANGE					= new Vector2(0.5f, 2f);
	public static readonly Vector2	__CONVERT_WOOD_INTO_FIRE_INTENSITY_RANGE				= new Vector2(1f, 3f);

	/// <summary>
	/// The no-fire amounts are plain floats: 10 hunger, 20 fatigue, 5 sickness, 10 injury and 20
	/// depression.
	/// </summary>
	public const float				__NIGHT_STATE_INCREASE_HUNGER_DUE_TO_NO_FIRE		= 10f;

	public const float				__NIGHT_STATE_INCREASE_FATIGUE_DUE_TO_NO_FIRE		= 20f;

	public const float				__NIGHT_STATE_INCREASE_SICKNESS_DUE_TO_NO_FIRE		= 5f;

	public const float				__NIGHT_STATE_INCREASE_INJURY_DUE_TO_NO_FIRE		= 10f;

	public const float				__NIGHT_STATE_INCREASE_DEPRESSION_DUE_TO_NO_FIRE	= 20f;
	#endregion

	#region Skills Management
	public const float				__SKILL_XP_STANDARD									= 7f;
	public const float				__SKILL_STATE_MALUS_MODIFIER						= 0.33f;
	public const float				__SKILL_FATIGUE_MALUS_MODIFIER						= 0.2f;
	#endregion

	#region Characters Management
	public const float				__CHARACTER_XP_STANDARD								= 0.75f;
	public const float				__CHARACTER_XP_BASE_THRESHOLD						= 2f;
	#endregion

	#region Crafting & Research
	public const int				__CRAFTING_RESEARCH_START_INDEX							= 1;
	public const int				__CRAFTING_RADIO_NB_USES_NEEDED_TO_WIN					= 3;
	#endregion

	#region Camp & Campsite Management
	//Fire
	public static readonly Vector2	__FIRE_INTENSITY_OVERNIGHT_DECREASE_RANGE				= new Vector2(2f, 12f);
	public const float				__FIRE_INTENSITY_CRITICAL_THRESHOLD						= 35f;
	// Entities
	//--Condition
	public const float				__CAMPENTITY_CONDITION_DECREASE_OVERNIGHT					= 1f;
	public static readonly Vector2	__CAMPENTITY_CONDITION_DECREASE_PER_USE_BOUNDARIES			= new Vector2(3f, 10f);
	public const float				__CAMPENTITY_CONDITION_DECREASE_PER_USE_PER_DAY				= 0.05f;
	//--Attrition
	public const float				__CAMPENTITY_ATTRITION_INCREASE_PER_USE						= 1.3f;
	#endregion

	#region Traits Management
	public const int				__TRAITS_MAX_AMOUNT					= 5;
	public const float				__TRAITS_CHANCES_TO_BE_POSITIVE		= 0.8f;
	public static readonly Vector2	__TRAITS_OVERNIGHT_INCREASE_RANGE	= new Vector2(2f, 9f);
	public static readonly Vector2	__TRAITS_OVERNIGHT_DECREASE_RANGE	= new Vector2(1f, 6f);

	/// <summary>
	/// Each direction pairs a raising factor of 1.5 with a lowering factor of 0.6.
	/// </summary>
	public const float				__TRAITS_STATES_UP_MULT_UP			= 1.5f;
	public const float				__TRAITS_STATES_UP_MULT_DOWN		= 0.6f;
	public const float				__TRAITS_STATES_DOWN_MULT_DOWN		= 1.5f;
	public const float				__TRAITS_STATES_DOWN_MULT_UP		= 0.6f;

	/// <summary>
	/// Each positive and negative pair below is 2 and 0.5, which are reciprocals: applying one of
	/// each leaves a value unchanged, since 2 × 0.5 = 1.
	/// </summary>
	public const float				__TRAITS_SKILLS_XP_POSITIVE_MULTIPLIER			= 2f;
	public const float				__TRAITS_SKILLS_XP_NEGATIVE_MULTIPLIER			= 0.5f;
	public const float				__TRAITS_TRAITS_XP_POSITIVE_MULTIPLIER			= 2f;
	public const float				__TRAITS_TRAITS_XP_NEGATIVE_MULTIPLIER			= 0.5f;
	public const float				__TRAITS_CHARACTERS_XP_POSITIVE_MULTIPLIER		= 2f;
	public const float				__TRAITS_CHARACTERS_XP_NEGATIVE_MULTIPLIER		= 0.5f;
	public const float				__TRAITS_OPINIONS_OF_OTHERS_UP_MULT_UP			= 2f;
	public const float				__TRAITS_OPINIONS_OF_OTHERS_UP_MULT_DOWN		= 0.5f;
	public const float				__TRAITS_OPINIONS_OF_OTHERS_DOWN_MULT_DOWN		= 2f;
	public const float				__TRAITS_OPINIONS_OF_OTHERS_DOWN_MULT_UP		= 0.5f;

	#endregion
	#endregion

	#region DATA RULES !!! IMPORTANT FOR THE INTEGRITY OF THE GAME CODE !!
	#region World and entities configs
	/// <summary>
	/// Length comes from __MAX_SEVERITY, so valid indices run 0 to 8; index 9 would throw
	/// IndexOutOfRangeException.
	/// </summary>
	private static readonly DataRoomSeverityEffect[]							_roomSeverityInfluence =	new DataRoomSeverityEffect[__MAX_SEVERITY];
	
	/// <summary>
	/// Declared without an initializer, so as a readonly static it stays null unless a static
	/// constructor of DataLookup assigns it.
	/// </summary>
	public static readonly Dictionary<string, DataEntityDistribution>			_entitiesDistribution;
	#endregion
	#region Inventory
	/// <summary>
	/// Keys use the default string comparer, which is case-sensitive, so "Wood" and "wood" would be
	/// distinct entries.
	/// </summary>
	private static readonly Dictionary<string, DataItem> _items					= new Dictionary<string, DataItem>();
	/// <summary>
	/// Zero-length array; readonly only fixes the reference, and since an array cannot grow, this
	/// and the next field hold no entries unless a static constructor replaces them.
	/// </summary>
	public static readonly DataCraftableElem[] _craftableItems					= new DataCraftableElem[0];
	public static readonly DataDailyItemTransformation[] _DailyTransformedItems	= new DataDailyItemTransformation[0];
	#endregion
	#region Effects
	private static readonly Dictionary<string, DataUsableItemEffectList> _effectsLists	= new Dictionary<string, DataUsableItemEffectList>();
	#endregion
	#region Dialogues
	/// <summary>
	/// A list rather than a keyed dictionary, so it keeps insertion order, allows duplicates and is
	/// searched by scanning.
	/// </summary>
	private static readonly List<DataDialogue> _dialogues						= new List<DataDialogue>();
	#endregion
	#region Monsters and monster activity
	/// <summary>
	/// Public, unlike the item and effect dictionaries, so other code can read and change its
	/// entries directly; readonly only stops the dictionary itself from being replaced.
	/// </summary>
	public static readonly Dictionary<string, DataMonster> _monstersData = new Dictionary<string, DataMonster>();
	#endregion
	#endregion
}
