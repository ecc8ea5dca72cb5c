/*
 * Runtime checks that dialogue conditions can test against the current game state. Each class
 * stores its ids and thresholds when constructed, and reads flags, characters, the day counter or
 * the inventory only when CheckCondition runs. The inherited IsConditionMet compares that result
 * with the needsToBeTrue value, which the shorter constructors set to true. The character checks
 * return false for a missing or dead character and for sentinel "not found" values, so with
 * needsToBeTrue false those cases count as met.
 */
using DialoguerTypes;
using UnityEngine;
using System.Collections.Generic;


public class DataCond_FlagIsTrue : DataCondition {
	protected string _flagId;

	public DataCond_FlagIsTrue(string flagId, bool needsToBeTrue) : base(needsToBeTrue) {
		_flagId = flagId;
	}
	
	public DataCond_FlagIsTrue(string flagId) : this(flagId, true) { }

	/// <summary>
	/// A flag that GameFlags cannot find reads as false rather than throwing, so a condition on an
	/// unknown flag id fails whenever needsToBeTrue is true.
	/// </summary>
	protected override bool CheckCondition() {
		GameFlag flag = TPSingleton<GameFlags>.Get().GetFlag(_flagId);
		return flag != null && flag.value == true;
	}
}

public class DataCond_CharIsAlive : DataCondition {
	protected string _charId;

	public DataCond_CharIsAlive(string charId, bool needsToBeTrue) : base(needsToBeTrue) {
		_charId = charId;
	}
	
	public DataCond_CharIsAlive(string charId) : this(charId, true) { }

	/// <summary>
	/// A missing character counts the same as a dead one, so both make this check false.
	/// </summary>
	protected override bool CheckCondition() {
		CharacterEntity character = CharacterEntity.GetCharacter(_charId);
		return character != null && ! character._IsDead;
	}
}

public class DataCond_DayNumberIs : DataCondition {
	protected int _number;
	protected TPHelpers.E_GenericComparison _comparison;

	public DataCond_DayNumberIs(int number, TPHelpers.E_GenericComparison comparison, bool needsToBeTrue) : base(needsToBeTrue) {
		_number = number;
		_comparison = comparison;
	}
	
	public DataCond_DayNumberIs(int number, TPHelpers.E_GenericComparison comparison)  : this(number, comparison, true) { }

	/// <summary>
	/// The current day is passed first and _number second, so with a "greater" comparison and
	/// _number 3, day 5 is read as 5 compared with 3.
	/// </summary>
	protected override bool CheckCondition() {
		return TPHelpers.GenericComparison(TPSingleton<DayManager>.Get()._DayNumber, _number, _comparison);
	}
}

public class DataCond_CharStateIs : DataCondition {
	protected string _charId;
	protected string _stateId;
	protected float _number;
	protected TPHelpers.E_GenericComparison _comparison;

	/// <summary>
	/// The threshold is taken as an int but kept in a float field, so the comparison happens
	/// between floats.
	/// </summary>
	public DataCond_CharStateIs(string charId, string stateId, int number, TPHelpers.E_GenericComparison comparison, bool needsToBeTrue) : base(needsToBeTrue) {
		_charId = charId;
		_stateId = stateId;
		_number = number;
		_comparison = comparison;
	}
	
	public DataCond_CharStateIs(string charId, string stateId, int number, TPHelpers.E_GenericComparison comparison)  : this(charId, stateId, number, comparison, true) { }

	protected override bool CheckCondition() {
		CharacterEntity character = CharacterEntity.GetCharacter(_charId);

		if(character == null || character._IsDead)
			return false;

		// A value of exactly -1 is treated as "state id not found", checked with exact float
		// equality; a real state value of -1 would fail the condition in the same way.
		float stateValue = character.GetStateValueFromId(_stateId);
		if(stateValue == -1f)
			return false;

		return TPHelpers.GenericComparison(stateValue, _number, _comparison);
	}
}

public class DataCond_CharSkillIs : DataCondition {
	protected string _charId;
	protected string _skillId;
	protected float _number;
	protected TPHelpers.E_GenericComparison _comparison;

	public DataCond_CharSkillIs(string charId, string skillId, int number, TPHelpers.E_GenericComparison comparison, bool needsToBeTrue) : base(needsToBeTrue) {
		_charId = charId;
		_skillId = skillId;
		_number = number;
		_comparison = comparison;
	}
	
	public DataCond_CharSkillIs(string charId, string skillId, int number, TPHelpers.E_GenericComparison comparison)  : this(charId, skillId, number, comparison, true) { }

	/// <summary>
	/// Works like the state check: a dead or missing character gives false, and a final skill value
	/// of exactly -1 is treated as an unknown skill id.
	/// </summary>
	protected override bool CheckCondition() {
		CharacterEntity character = CharacterEntity.GetCharacter(_charId);

		if(character == null || character._IsDead)
			return false;

		float skillValue = character.GetSkillFinalValue(_skillId);
		if(skillValue == -1f)
			return false;

		return TPHelpers.GenericComparison(skillValue, _number, _comparison);
	}
}

public class DataCond_CharOpinionOnOtherIs : DataCondition {
	protected string _charId;
	protected string _otherId;
	protected float _number;
	protected TPHelpers.E_GenericComparison _comparison;

	public DataCond_CharOpinionOnOtherIs(string charId, string otherId, int number, TPHelpers.E_GenericComparison comparison, bool needsToBeTrue) : base(needsToBeTrue) {
		_charId = charId;
		_otherId = otherId;
		_number = number;
		_comparison = comparison;
	}
	
	public DataCond_CharOpinionOnOtherIs(string charId, string otherId, int number, TPHelpers.E_GenericComparison comparison)  : this(charId, otherId, number, comparison, true) { }

	protected override bool CheckCondition() {
		CharacterEntity character = CharacterEntity.GetCharacter(_charId);

		if(character == null || character._IsDead)
			return false;
	
		// A value of -101 means there is no opinion on that other character. Only the opinion held
		// by _charId is read here, not the other character's opinion of _charId.
		float opinionValue = character.GetOpinionValue(_otherId);
		if(opinionValue == -101)
			return false;

		return TPHelpers.GenericComparison(opinionValue, _number, _comparison);
	}
}

public class DataCond_CharsRelationshipIs : DataCondition {
	protected string _charId;
	protected string _otherId;
	protected float _number;
	protected TPHelpers.E_GenericComparison _comparison;

	public DataCond_CharsRelationshipIs(string charId, string otherId, int number, TPHelpers.E_GenericComparison comparison, bool needsToBeTrue) : base(needsToBeTrue) {
		_charId = charId;
		_otherId = otherId;
		_number = number;
		_comparison = comparison;
	}
	
	public DataCond_CharsRelationshipIs(string charId, string otherId, int number, TPHelpers.E_GenericComparison comparison)  : this(charId, otherId, number, comparison, true) { }

	protected override bool CheckCondition() {
		// Both characters must exist and be alive; if either is dead or missing the result is
		// false before any score is computed.
		CharacterEntity character = CharacterEntity.GetCharacter(_charId);
		CharacterEntity other = CharacterEntity.GetCharacter(_otherId);

		if(character == null || character._IsDead || other == null || other._IsDead)
			return false;

		// The score is computed over a two-element list built for this call, and -101 is treated
		// as "no relationship score".
		float totalScore = CharacterEntity.GetTotalRelationshipScore(new List<CharacterEntity>(){character, other});
		if(totalScore == -101f)
			return false;

		return TPHelpers.GenericComparison(totalScore, _number, _comparison);
	}
}

public class DataCond_InventoryEntryIs : DataCondition {
	protected string _itemId;
	protected int _number;
	protected TPHelpers.E_GenericComparison _comparison;

	public DataCond_InventoryEntryIs(string itemId, int number, TPHelpers.E_GenericComparison comparison, bool needsToBeTrue) : base(needsToBeTrue) {
		_itemId = itemId;
		_number = number;
		_comparison = comparison;
	}
	
	public DataCond_InventoryEntryIs(string itemId, int number, TPHelpers.E_GenericComparison comparison)  : this(itemId, number, comparison, true) { }

	protected override bool CheckCondition() {
		// The quantity for an item id that is not held is compared as-is, so conditions such as
		// "equals 0" depend on what GetItemQuantity returns for it.
		return TPHelpers.GenericComparison(TPSingleton<Inventory>.Get().GetItemQuantity(_itemId), _number, _comparison);
	}
}
