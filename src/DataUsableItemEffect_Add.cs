using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Gives modifier to target characters as defined in the DataEntity XML files.
/// </summary>
public class DataUIE_AddToState : DataUsableItemEffect
{
	//Relevant for states, determines which state this action is supposed to modify when executed.
	private readonly string _stateId;



	/// <summary>
	/// Initializes a new instance of the <see cref="DataUIE_AddToState"/> class.
	///	</summary>
	/// <param name="stateId">State identifier.</param>
	/// <param name="valueRange">Value range (in case of random values.</param>
	/// <param name="skillMultiplierId">Skill multiplier identifier.</param>
	/// <param name="skillCheckId">Skill check identifier.</param>
	/// <param name="invertedSkillCheck">If set to <c>true</c> inverts the outcome of the skill check to determine if the result should be applied.</param>
	/// <param name="addXpToSkill">If set to <c>false</c> causes any character to react to having done said action.</param>
	/// <param name="targetType">Target identifier (such as '"Tenshi", "Haru"', '"Actors"', '"All"').</param>	
	/// <param name="addInjuryIfInjured">If set to <c>true</c> characters not having enough rest will get their injury gauge increased.</param>
	public DataUIE_AddToState(string stateId, Vector2 valueRange, string skillMultiplierId, string skillCheckId, bool invertedSkillCheck = false, bool addXpToSkill = true, string targetType = "Actors", bool addInjuryIfInjured = false, bool useCampEntityCondition = false) : base (valueRange, skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill, targetType, addInjuryIfInjured, useCampEntityCondition)
	{
		// Assigned after the base constructor, so this overrides the base default of Standard.
		this._stateId = stateId;
		// State changes use TowardsNegative, so attrition multiplies them and a positive roll gets
		// the inverted bonus.
		this._bonusType = E_BonusType.TowardsNegative;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="DataUIE_AddToState"/> class.
	///	</summary>
	/// <param name="stateId">State identifier.</param>
	/// <param name="valueRange">Value range (in case of random values.</param>
	public DataUIE_AddToState(string stateId, Vector2 valueRange) : this(stateId, valueRange, null, null) { } //By default targets any actors.



	/// <summary>
	/// On Execute
	/// </summary>
	/// <returns><c>true</c>, if execute was oned, <c>false</c> otherwise (this is due to the risk of skill checks failing).</returns>
	/// <param name="targets">Targets.</param>
	protected override bool OnExecute(List<CharacterEntity> targets)
	{
		if (targets == null)
		{
			return false;
		}

		for (int i = 0; i < targets.Count; i++)
		{
			if (targets[i] != null)
			{
				// Each target gets its own roll and its own bonus from its own skills, so values
				// differ between targets and XP is granted once per target.
				CActionEffect.AddToCharacterState(targets[i], this._stateId, GetValue(new List<CharacterEntity>() {targets[i]}));
			}
		}

		return true;
	}

	/// <summary>
	/// Gets the estimated results.
	/// </summary>
	/// <returns>The estimated results.</returns>
	/// <param name="targets">Targets.</param>
	public override Vector2 GetEstimatedResults(List<CharacterEntity> targets)
	{
		// Each bound is scaled separately, and the inversion for each bound is decided by its sign
		// in the same way as TowardsNegative. Nothing here is rolled, and no XP is granted.
		return new Vector2(_valueRange.x * GetTotalBonusMultiplier(targets, false, (_valueRange.x > 0f)),
		                   _valueRange.y * GetTotalBonusMultiplier(targets, false, (_valueRange.y > 0f)));
	}

	/// <summary>
	/// Gets the associated modified state (useful for single restore states usable items).
	/// </summary>
	/// <returns>The associated state.</returns>
	public override string GetAssociatedModifiedStateId()
	{
		return this._stateId;
	}
}


/// <summary>
/// Gives modifier to target characters as defined in the DataEntity XML files.
/// </summary>
public class DataUIE_AddToSkill : DataUsableItemEffect
{
	//Relevant for skills, determines which skill this action is supposed to modify when executed.
	private readonly string _skillId;



	/// <summary>
	/// Initializes a new instance of the <see cref="DataUIE_AddToSkill"/> class.
	///	</summary>
	/// <param name="skillId">Skill identifier.</param>
	/// <param name="valueRange">Value range (in case of random values.</param>
	/// <param name="skillMultiplierId">Skill multiplier identifier.</param>
	/// <param name="skillCheckId">Skill check identifier.</param>
	/// <param name="invertedSkillCheck">If set to <c>true</c> inverts the outcome of the skill check to determine if the result should be applied.</param>
	/// <param name="addXpToSkill">If set to <c>false</c> causes any character to react to having done said action.</param>
	/// <param name="targetType">Target identifier (such as '"Tenshi", "Haru"', '"Actors"', '"All"').</param>	
	/// <param name="addInjuryIfInjured">If set to <c>true</c> characters not having enough rest will get their injury gauge increased.</param>
	public DataUIE_AddToSkill (string skillId, Vector2 valueRange, string skillMultiplierId, string skillCheckId, bool invertedSkillCheck = false, bool addXpToSkill = true, string targetType = "Actors", bool addInjuryIfInjured = false) : base (valueRange, skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill, targetType, addInjuryIfInjured)
	{
		this._skillId = skillId;
		// Skills use TowardsPositive, so bonuses amplify positive gains.
		this._bonusType = E_BonusType.TowardsPositive;
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="DataUIE_AddToSkill"/> class.
	///	</summary>
	/// <param name="skillId">Skill identifier.</param>
	/// <param name="valueRange">Value range (in case of random values.</param>
	public DataUIE_AddToSkill (string skillId, Vector2 valueRange) : this (skillId, valueRange, null, null) { } //By default targets any actors.

	
	/// <summary>
	/// On Execute
	/// </summary>
	/// <returns><c>true</c>, if execute was oned, <c>false</c> otherwise (this is due to the risk of skill checks failing).</returns>
	/// <param name="targets">Targets.</param>
	protected override bool OnExecute(List<CharacterEntity> targets)
	{
		if (targets == null)
		{
			return false;
		}

		for (int i = 0; i < targets.Count; i++)
		{
			if (targets[i] != null)
			{
				// Each target is rolled separately and its skill bonus counts only that target's
				// own skill.
				CActionEffect.AddToCharacterSkill(targets[i], _skillId, GetValue(new List<CharacterEntity>() {targets[i]}));
			}
		}

		return true;
	}

	/// <summary>
	/// Gets the modified skill identifier.
	/// Use for the reciepts (to improve... well what it says, a skill).
	/// </summary>
	/// <returns>The modified skill identifier.</returns>
	public override string GetAssociatedModifiedSkillId()
	{
		return this._skillId;
	}
}
