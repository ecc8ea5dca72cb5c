using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// To one set of targets, modify their relationship with each other.
/// This version of the action creates always positives changes
/// </summary>
public class DataUIE_AddToOpinion : DataUsableItemEffect
{
	/// <summary>
	/// Initializes a new instance of the <see cref="DataUIE_AddToOpinion"/> class.
	///	</summary>
	/// <param name="valueRange">Value range (in case of random values.</param>
	/// <param name="skillMultiplierId">Skill multiplier identifier.</param>
	/// <param name="skillCheckId">Skill check identifier.</param>
	/// <param name="invertedSkillCheck">If set to <c>true</c> inverts the outcome of the skill check to determine if the result should be applied.</param>
	/// <param name="addXpToSkill">If set to <c>false</c> causes any character to react to having done said action.</param>
	/// <param name="targetType">Target identifier (such as '"Tenshi", "Haru"', '"Actors"', '"All"').</param>	
	/// <param name="addInjuryIfInjured">If set to <c>true</c> characters not having enough rest will get their injury gauge increased.</param>
	public DataUIE_AddToOpinion (Vector2 valueRange, string skillMultiplierId, string skillCheckId, bool invertedSkillCheck = false, bool addXpToSkill = true, string targetType = "Actors", bool addInjuryIfInjured = false) : base (valueRange, skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill, targetType, addInjuryIfInjured)
	{
		this._bonusType = E_BonusType.TowardsPositive;
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="DataUIE_AddToOpinion"/> class.
	///	</summary>
	/// <param name="valueRange">Value range (in case of random values.</param>
	public DataUIE_AddToOpinion (Vector2 valueRange) : this (valueRange, null, null) { } //By default targets any actors.



	/// <summary>
	/// On Execute.
	/// </summary>
	/// <returns><c>true</c>, if execute was oned, <c>false</c> otherwise (this is due to the risk of skill checks failing).</returns>
	/// <param name="targets">Targets.</param>
	protected override bool OnExecute(List<CharacterEntity> targets)
	{
		if (targets == null)
		{
			return false;
		}
		
		// Visits each unordered living pair once, and each side of the pair changes its opinion of
		// the other.
		for (int i = 0; i < targets.Count - 1; i++)
		{
			if (targets[i] == null || targets[i]._IsDead)
			{
				continue;
			}
			
			for (int j = i + 1; j < targets.Count; j++)
			{
				if (targets[j] == null || targets[j]._IsDead)
				{
					continue;
				}
				
				// Each direction gets a separate roll based only on the character holding the
				// opinion.
				CActionEffect.AddToCharacterOpinion(targets[i], targets[j].Name, GetValue(new List<CharacterEntity>() {targets[i]}));
				CActionEffect.AddToCharacterOpinion(targets[j], targets[i].Name, GetValue(new List<CharacterEntity>() {targets[j]}));
			}
		}
		
		return true;
	}
}


/// <summary>
/// Gives modifier to two targets as defined in the DataEntity XML files.
/// Adds to the opinion of the first target about the second one.
/// </summary>
public class DataUIE_AddToOpinionUnilateral : DataUsableItemEffect
{
	/// <summary>
	/// Initializes a new instance of the <see cref="DataUIE_AddToOpinionUnilateral"/> class.
	///	</summary>
	/// <param name="valueRange">Value range (in case of random values.</param>
	/// <param name="skillMultiplierId">Skill multiplier identifier.</param>
	/// <param name="skillCheckId">Skill check identifier.</param>
	/// <param name="invertedSkillCheck">If set to <c>true</c> inverts the outcome of the skill check to determine if the result should be applied.</param>
	/// <param name="addXpToSkill">If set to <c>false</c> causes any character to react to having done said action.</param>
	/// <param name="targetType">Target identifier (such as '"Tenshi", "Haru"', '"Actors"', '"All"').</param>	
	/// <param name="addInjuryIfInjured">If set to <c>true</c> characters not having enough rest will get their injury gauge increased.</param>
	public DataUIE_AddToOpinionUnilateral (Vector2 valueRange, string skillMultiplierId, string skillCheckId, bool invertedSkillCheck = false, bool addXpToSkill = true, string targetType = "Actors", bool addInjuryIfInjured = false) : base (valueRange, skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill, targetType, addInjuryIfInjured)
	{
		this._bonusType = E_BonusType.TowardsPositive;
	}
	
	/// <summary>
	/// Initializes a new instance of the <see cref="DataUIE_AddToOpinionUnilateral"/> class.
	///	</summary>
	/// <param name="valueRange">Value range (in case of random values.</param>
	public DataUIE_AddToOpinionUnilateral (Vector2 valueRange) : this (valueRange, null, null) { } //By default targets any actors.


	/// <summary>
	/// On Execute.
	/// </summary>
	/// <returns><c>true</c>, if execute was oned, <c>false</c> otherwise (this is due to the risk of skill checks failing).</returns>
	/// <param name="targets">Targets.</param>
	protected override bool OnExecute(List<CharacterEntity> targets)
	{
		// Only the first two targets are used, and any further targets are ignored.
		if (targets == null || targets.Count < 2)
		{
			return false;
		}

		// A dead or missing target on either side makes the effect fail, which makes Execute stop
		// at this point.
		if (targets[0] == null || targets[0]._IsDead || targets[1] == null || targets[1]._IsDead)
		{
			return false;
		}

		// Only the first target's opinion of the second changes, and the bonus comes from the
		// first target.
		CActionEffect.AddToCharacterOpinion(targets[0], targets[1].Name, GetValue(new List<CharacterEntity>() {targets[0]}));
		
		return true;
	}
}


/// <summary>
/// Modifies the opinion towards adding it to the positive or the negative half the time.
/// Display the opinion result.
/// </summary>
public class DataUIE_AddToOpinionWithPossibleFail : DataUsableItemEffect
{
	/// <summary>
	/// A chance offset passed to OnExecute's depression check. At 0 it gives the default 50% chance
	/// of a positive result.
	/// </summary>
	private float _offsetToChancesTowardsPositive;

	/// <summary>
	/// Initializes a new instance of the <see cref="DataUIE_AddToOpinionWithPossibleFail"/> class.
	///	</summary>
	/// <param name="valueRange">Value range (in case of random values.</param>
	/// <param name="skillMultiplierId">Skill multiplier identifier.</param>
	/// <param name="skillCheckId">Skill check identifier.</param>
	/// <param name="invertedSkillCheck">If set to <c>true</c> inverts the outcome of the skill check to determine if the result should be applied.</param>
	/// <param name="addXpToSkill">If set to <c>false</c> causes any character to react to having done said action.</param>
	/// <param name="targetType">Target identifier (such as '"Tenshi", "Haru"', '"Actors"', '"All"').</param>	
	/// <param name="addInjuryIfInjured">If set to <c>true</c> characters not having enough rest will get their injury gauge increased.</param>
	public DataUIE_AddToOpinionWithPossibleFail (Vector2 valueRange, string skillMultiplierId, string skillCheckId, bool invertedSkillCheck = false, bool addXpToSkill = true, string targetType = "Actors", bool addInjuryIfInjured = false) : base (valueRange, skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill, targetType, addInjuryIfInjured)
	{
		this._bonusType = E_BonusType.TowardsPositive;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="DataUIE_AddToOpinionWithPossibleFail"/> class.
	///	</summary>
	/// <param name="valueRange">Value range (in case of random values.</param>
	/// <param name="offsetToChancesTowardsPositive">By default, if 0, will tend to act positivly 50%. Add a percent to increase the chance of positive, negative value to giveth chance of negative.</param>
	public DataUIE_AddToOpinionWithPossibleFail (Vector2 valueRange, float offsetToChancesTowardsPositive = 0) : this (valueRange, null, null) 
	{
		// Only this constructor sets the offset. The longer constructor leaves it at 0.
		this._offsetToChancesTowardsPositive = offsetToChancesTowardsPositive;
	} //By default targets any actors.



	/// <summary>
	/// On Execute
	/// </summary>
	/// <returns><c>true</c>, if execute was oned, <c>false</c> otherwise (this is due to the risk of skill checks failing).</returns>
	/// <param name="targets">Targets.</param>
	protected override bool OnExecute(List<CharacterEntity> targets)
	{
		if (targets == null || targets.Count == 0)
		{
			return false;
		}
		
		//Gets the value. Equal chance to add this.value or this.value * -1
		int _value = Mathf.RoundToInt(GetValue(new List<CharacterEntity>() {targets[0]}));
		
		// One outcome applies to the whole group, so on failure every pair shifts negative
		// together.
		if (!CharacterEntity.OpinionFailAgainstDepressionCheck(targets, this._offsetToChancesTowardsPositive))
		{
			_value *= -1;
		}

		// The value is rolled once from the first target's bonus and rounded, then the same value
		// is applied to every pair.
		int _opinionOffset;
		for (int i = 0; i < targets.Count - 1; i++)
		{
			if (targets[i] == null || targets[i]._IsDead)
			{
				continue;
			}

			for (int j = i + 1; j < targets.Count; j++)
			{
				if (targets[j] == null || targets[j]._IsDead)
				{
					continue;
				}
				
				CActionEffect.AddToCharacterOpinion(targets[i], targets[j].Name, _value);
				CActionEffect.AddToCharacterOpinion(targets[j], targets[i].Name, _value);
			}

			//Display the opinion result.
			_opinionOffset = Mathf.RoundToInt(targets[i].GetOpinionRealOffset(_value));
			// One log entry is written per living character, and the inner loop never reaches the
			// last character, so that character is logged separately below.
			TPSingleton<EffectsLog>.Get(false).AddDynamicLogEntry(new DLE_OpinionsShifting(targets[i], _opinionOffset));
		}

		if (targets[targets.Count - 1] != null && !targets[targets.Count - 1]._IsDead)
		{
			_opinionOffset = Mathf.RoundToInt(targets[targets.Count - 1].GetOpinionRealOffset(_value));
			TPSingleton<EffectsLog>.Get(false).AddDynamicLogEntry(new DLE_OpinionsShifting(targets[targets.Count - 1], _opinionOffset));
		}

		return true;
	}
}
