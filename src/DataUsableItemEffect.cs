using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Abstract class that govern an entity which will apply random value to some kind of states (up or down, and by xp gain or not).
/// </summary>
public abstract class DataUsableItemEffect
{
	/// <summary>
	/// Describe when showing the execution of this action
	/// Standard means that it adds randomly between the range, multiplied by bonuses.
	/// TowardsPositive means the sign of the value is kept
	/// TowardsNegative means inverted means
	/// Customs allows the child class to give a unique computation.
	/// </summary>
	protected enum E_BonusType
	{
		None,
		Standard,
		TowardsPositive,
		TowardsNegative,
		Custom
	}
	/// <summary>
	/// Subclasses overwrite this in their constructors. It decides which GetValue branch runs and
	/// whether the camp attrition multiplier multiplies or divides the total bonus.
	/// </summary>
	protected E_BonusType _bonusType = E_BonusType.Standard;

	//Determines which kind of value this effect modify
	protected readonly Vector2 _valueRange;

	//For relevant effects, determines whether a skill is supposed to increase this value
	protected readonly string _skillMultiplierId;
	/// <summary>
	/// When true, any skill named by _skillMultiplierId gains standard XP every time a bonus value
	/// is computed for this effect.
	/// </summary>
	protected readonly bool _addXpToSkill;

	//If characters must have their injury state increased if under physical skill use
	protected readonly bool _addInjuryIfInjured;

	//Determines whether this effect should be used onto characters in a list or by checking the characters in pairs, according to their skills
	protected readonly string _skillCheckId;
	/// <summary>
	/// Flips the skill check result, so the effect lands on targets that fail the check instead of
	/// those that pass it.
	/// </summary>
	protected readonly bool _invertedSkillCheck;

	//The characters on which the action should be performed, especially when used consecutively
	protected readonly string _targetType;

	//Used to get certain bonuses depending on the health of the pot 
	//For instance medicine bonus gets better with the pot, negative effects are less bad
	public bool UseCampEntityCondition;
	/// <summary>
	/// Both camp multipliers start at 1 so that, until they are updated, they leave the total bonus
	/// unchanged.
	/// </summary>
	protected float _campEntityConditionMult = 1.0f;
	protected float _campEntityAttritionMult = 1.0f;



	/// <summary>
	/// Initializes a new instance of the <see cref="DataUsableItemEffect"/> class.
	///	</summary>
	/// <param name="valueRange">Value range (in case of random values.</param>
	/// <param name="skillMultiplierId">Skill multiplier identifier.</param>
	/// <param name="skillCheckId">Skill check identifier.</param>
	/// <param name="invertedSkillCheck">If set to <c>true</c> inverts the outcome of the skill check to determine if the result should be applied.</param>
	/// <param name="addXpToSkill">If set to <c>true</c> causes any character doing the action to react to having done said action.</param>
	/// <param name="targetType">Target identifier (such as '"Tenshi", "Haru"', '"Actors"', '"All"').</param>
	/// <param name="addInjuryIfInjured">If set to <c>true</c> characters not having enough rest will get their injury gauge increased.</param>
	public DataUsableItemEffect(Vector2 valueRange, string skillMultiplierId, string skillCheckId, bool invertedSkillCheck = false, bool addXpToSkill = true, string targetType = "Actors", bool addInjuryIfInjured = false, bool useCampEntityCondition = false)
	{
		// The range is stored ordered so that x is always the minimum and y the maximum. For
		// example (5, -3) is kept as (-3, 5), and the estimate and random roll code can rely on
		// that order.
		if (valueRange.x <= valueRange.y)
		{
			this._valueRange = valueRange;
		}
		else
		{
			this._valueRange = new Vector2(valueRange.y, valueRange.x);
		}

		this._skillMultiplierId = skillMultiplierId;
		this._skillCheckId = skillCheckId;
		this._invertedSkillCheck = invertedSkillCheck;
		this._addXpToSkill = addXpToSkill;
		this._addInjuryIfInjured = addInjuryIfInjured;
		this._targetType = targetType;
		this.UseCampEntityCondition = useCampEntityCondition;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="DataUsableItemEffect"/> class.
	///	</summary>
	/// <param name="valueRange">Value range (in case of random values.</param>
	public DataUsableItemEffect(Vector2 valueRange) : this(valueRange, null, null) { } //By default targets any actors.

	/// <summary>
	/// Performs the effect of this action onto targets.
	/// </summary>
	/// <returns><c>true</c>, if execute was oned, <c>false</c> otherwise (this is due to the risk of skill checks failing).</returns>
	/// <param name="targets">Targets.</param>
	public virtual bool Execute(List<CharacterEntity> targets)
	{
		//Check if it overrides targets before anything happens.
		List<CharacterEntity> overridingTargets = GetOverridingTargets();
		// When _targetType names fixed characters or "All", the targets passed in are replaced
		// entirely, including for the injury step and the skill checks that follow.
		if (overridingTargets != null)
		{
			targets = overridingTargets;
		}

		//Check for injured people if concerned.
		if (this._addInjuryIfInjured)
		{
			for(int i = 0; i < targets.Count; i++)
			{
				// Dead targets are skipped, and only a positive pending injury increase is
				// applied.
				if (!targets[i]._IsDead && targets[i]._InjuryIncreaseDueToPhysicalSkillUse > 0.0f)
				{
					CActionEffect.AddToCharacterState(targets[i], "Injury", targets[i]._InjuryIncreaseDueToPhysicalSkillUse);
				}
			}
		}

		//If no skill check, we apply effect to all targets
		if (string.IsNullOrEmpty(_skillCheckId))
		{
			// Without a skill check, all targets go to OnExecute together in a single call.
			return OnExecute(targets);
		}
		else //If skill check, we apply each effect one by one
		{
			for (int i = 0; i < targets.Count; i++)
			{
				// The operands are evaluated left to right. A null target is skipped before
				// SkillCheck runs, and OnExecute runs only when the check result differs from the
				// inversion flag.
				if (targets[i] != null
				    && targets[i].SkillCheck(_skillCheckId) != this._invertedSkillCheck //The code exclusive OR (^) is evaluated as not equal (!=)
				    && !OnExecute(new List<CharacterEntity>() { targets[i] }))
				{
					// Stops at the first failed OnExecute, so the targets after it receive
					// nothing, while the earlier targets keep the effect already applied.
					return false;
				}
			}
		}

		return true;
	}
	protected abstract bool OnExecute(List<CharacterEntity> targets);



	/// <summary>
	/// Gets a value bewteen the set limits.
	/// Here to prevent more than one random roll per action.
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="targets">Targets.</param>
	protected float GetValue(List<CharacterEntity> targets)
	{
		// Every branch makes one random roll. Any value outside the enum falls through to the
		// no-bonus roll.
		switch (this._bonusType)
		{
		case E_BonusType.None:
		default:
			return GetValueWithNoBonus(targets);

		case E_BonusType.Standard:
			return GetValueWithBonusStandard(targets, this._addXpToSkill);

		case E_BonusType.TowardsPositive:
			return GetValueWithBonusTowardsPositive(targets, this._addXpToSkill);

		case E_BonusType.TowardsNegative:
			return GetValueWithBonusTowardsNegative(targets, this._addXpToSkill);

		case E_BonusType.Custom:
			return GetValueWithBonusCustom(targets, this._addXpToSkill);
		}
	}

	/// <summary>
	/// Gets a totally random value between the set limits.
	/// </summary>
	/// <returns>The value with no bonus.</returns>
	/// <param name="targets">Targets.</param>
	protected float GetValueWithNoBonus(List<CharacterEntity> targets)
	{
		return Random.Range(this._valueRange.x, this._valueRange.y);
	}

	/// <summary>
	/// Gets a value between the set limits and all bonuses.
	/// </summary>
	/// <returns>The value with bonus standard.</returns>
	/// <param name="targets">Targets.</param>
	/// <param name="addXpToSkill">If set to <c>false</c>, does not add XP to a possible set skill.</param>
	protected float GetValueWithBonusStandard(List<CharacterEntity> targets, bool addXpToSkill = true)
	{
		// Unity's float Random.Range includes both ends. For example, a roll of 4 with a
		// multiplier of 1.2 gives 4.8.
		return Random.Range(this._valueRange.x, this._valueRange.y) * GetTotalBonusMultiplier(targets, addXpToSkill, false);
	}

	/// <summary>
	/// Gets a value between the set limits then multiplies it by the total action multiplier. This value is then put towards the positive!
	/// </summary>
	/// <returns>The value with bonus towards positive.</returns>
	/// <param name="targets">Targets.</param>
	/// <param name="addXpToSkill">If set to <c>false</c>, does not add XP to a possible set skill.</param>
	protected float GetValueWithBonusTowardsPositive(List<CharacterEntity> targets, bool addXpToSkill = true)
	{
		float _result = Random.Range(this._valueRange.x, this._valueRange.y);
		// A negative roll inverts the bonus computation, so skill and opinion shrink the
		// multiplier instead of growing it. The negative roll is therefore not amplified by good
		// actors.
		_result *= GetTotalBonusMultiplier(targets, addXpToSkill, _result < 0.0f);
		return _result;
	}

	/// <summary>
	/// Gets a value between the set limits then multiplies it by the total action multiplier. This value is then put towards the negative.
	/// </summary>
	/// <returns>The value with bonus towards negative.</returns>
	/// <param name="targets">Targets.</param>
	/// <param name="addXpToSkill">If set to <c>false</c>, does not add XP to a possible set skill.</param>
	protected float GetValueWithBonusTowardsNegative(List<CharacterEntity> targets, bool addXpToSkill = true)
	{
		float _result = Random.Range(this._valueRange.x, this._valueRange.y);
		// This mirrors the positive case: a positive roll uses the inverted computation, so
		// bonuses mostly make negative results larger.
		_result *= GetTotalBonusMultiplier(targets, addXpToSkill, _result > 0.0f);
		return _result;
	}

	/// <summary>
	/// Gets a value between the set limits then computes the top and low value to multiply it by the total action multiplier.
	/// To be overridden.
	/// </summary>
	/// <returns>The value with bonus custom.</returns>
	/// <param name="targets">Targets.</param>
	/// <param name="addXpToSkill">If set to <c>false</c>, does not add XP to a possible set skill.</param>
	protected virtual float GetValueWithBonusCustom(List<CharacterEntity> targets, bool addXpToSkill = true)
	{
		// Subclasses that set the Custom type are expected to override this. The base version
		// always returns -1 and ignores the range.
		return -1.0f;
	}



	/// <summary>
	/// Gets the skill multiplier from the actors (the higher the skill the more this action impacts)
	/// </summary>
	/// <returns>The skill bonus multiplier.</returns>
	/// <param name="characters">Characters.</param>
	/// <param name="addXpToSkill">If set to <c>true</c>, each skill used will gain Xp.</param>
	protected float GetSkillBonusMultiplier(List<CharacterEntity> characters, bool addXpToSkill = true)
	{
		// Returns 0 instead of 1 because this value is added on top of the actor multiplier, not
		// multiplied into it.
		if (string.IsNullOrEmpty(this._skillMultiplierId) || characters == null || characters.Count == 0)
		{
			return 0.0f;
		}

		float _skillMultiplier = 0.0f;
		for (int i = 0; i < characters.Count; i++)
		{
			if (characters[i] != null)
			{
				//Skill value of the character.				
				_skillMultiplier += characters[i].GetSkillActionModifier(this._skillMultiplierId);

				//Skill used!
				if (addXpToSkill)
				{
					// XP is granted as a side effect each time this runs, including every
					// per-target GetValue call made by the subclasses.
					characters[i].SkillGainStandardXp(this._skillMultiplierId);
				}
			}
		}

		return _skillMultiplier;
	}

	/// <summary>
	/// Gets the opinion bonus multiplier from the characters in the list (the higher the positive opinion, the higher the bonus, and inversly).
	/// </summary>
	/// <returns>The opinion bonus multiplier.</returns>
	/// <param name="characters">Characters.</param>
	protected float GetOpinionBonusMultiplier(List<CharacterEntity> characters)
	{
		// A single character has no pairs to average, so the opinion bonus is 0.
		if (characters == null || characters.Count <= 1)
		{
			return 0.0f;
		}
		
		//Opinion multiplier is coming from the average of the opinion between the characters.
		float _opinionMultiplier = 0.0f;
		int _nbOpinions = 0;
		for (int i = 0; i < characters.Count - 1; i++)
		{
			if (characters[i] == null)
			{
				continue;
			}
			
			for (int j = i + 1; j < characters.Count; j++)
			{
				if (characters[j] == null)
				{
					continue;
				}
				
				// Both directions of each pair are summed, since opinions are not symmetric.
				_opinionMultiplier += characters[i].GetOpinionValue(characters[j].Name);
				_opinionMultiplier += characters[j].GetOpinionValue(characters[i].Name);
				_nbOpinions += 2;
			}
		}
		// With fewer than two non-null characters there is no pair, so no opinion bonus.
		if (_nbOpinions == 0)
		{
			return 0.0f;
		}
		// Averages the opinions and scales them to ±50%. For example, an average of 60 gives 60 ×
		// 0.01 × 0.5 = 0.3.
		_opinionMultiplier = (_opinionMultiplier / _nbOpinions) * 0.01f * DataLookup.__ACTIONBONUS_OPINIONS_FACTOR; //From -100 to 100 to -100% to 100% //From -100%,100%, to -50%, 50%
		
		return _opinionMultiplier;
	}

	/// <summary>
	/// Gets the number actors bonus multiplier.
	/// Participation of characters is not equal per amount, first character is prefered.
	/// </summary>
	/// <returns>The number actors bonus multiplier.</returns>
	/// <param name="characters">Characters.</param>
	protected float GetNbActorsBonusMultiplier(List<CharacterEntity> characters)
	{
		if (characters == null)
		{
			return 0.0f;
		}
		
		//1, 1.7, 2, 2.3, etc.
		//Participation is not linear per character!
		return characters.Count - DataLookup.__ACTIONBONUS_NB_ACTORS_FACTOR * (characters.Count - 1);
	}
	
	/// <summary>
	/// Counts all bonuses.
	/// </summary>
	/// <returns>The total bonus multiplier.</returns>
	/// <param name="characters">Characters.</param>
	/// <param name="addXpToSkill">If set to <c>true</c>, each skill used will gain Xp.</param>
	/// <param name="invertComputation">If set to <c>true</c>, does the skill and opinion bonus as a substraction instead of an addition</param>
	protected float GetTotalBonusMultiplier(List<CharacterEntity> characters, bool addXpToSkill, bool invertComputation)
	{
		// An empty list returns a neutral ×1 and skips the camp multipliers and the clamp
		// entirely.
		if (characters == null || characters.Count == 0)
		{
			return 1.0f;
		}

		float _totalMultiplier = GetNbActorsBonusMultiplier(characters);
		if (invertComputation)
		{
			// Skill XP is granted here on both branches, even when the computation is inverted.
			_totalMultiplier -= (GetSkillBonusMultiplier(characters, addXpToSkill) + GetOpinionBonusMultiplier(characters));
		}
		else
		{
			_totalMultiplier += (GetSkillBonusMultiplier(characters, addXpToSkill) + GetOpinionBonusMultiplier(characters));
		}

		if (this._bonusType == E_BonusType.TowardsNegative)
		{
			// Attrition makes negative-type effects stronger and all other effects weaker. An
			// attrition multiplier of 0 would make the division produce infinity, which the clamp
			// then caps.
			_totalMultiplier *= this._campEntityAttritionMult;
		}
		else
		{
			_totalMultiplier /= this._campEntityAttritionMult;
		}

		if (this.UseCampEntityCondition)
		{
			_totalMultiplier *= this._campEntityConditionMult;
		}
		
		// Every bonus path ends inside this range, including GetActionPower.
		_totalMultiplier = Mathf.Clamp(_totalMultiplier, DataLookup.__ACTIONBONUS_CLAMP.x, DataLookup.__ACTIONBONUS_CLAMP.y); //Action bonus clamp!
		
		return _totalMultiplier;
	}

	/// <summary>
	/// Changes the camp entity condition mult.
	/// </summary>
	/// <param name="newMult">New mult.</param>
	public virtual void UpdateCampEntityConditionMult(float newMult)
	{
		// The condition multiplier only sticks when the effect opted in. Otherwise it is reset to
		// 1.
		this._campEntityConditionMult = this.UseCampEntityCondition ? newMult : 1.0f;
	}

	/// <summary>
	/// Changes the camp entity attrition mult.
	/// </summary>
	/// <param name="newMult">New mult.</param>
	public virtual void UpdateCampEntityAttritionMult(float newMult)
	{
		// Unlike the condition multiplier, attrition is always stored and always applied.
		this._campEntityAttritionMult = newMult;
	}

	/// <summary>
	/// Gets the estimated results of this action on targets.
	/// Over-relying on this method can lead to sure failure of all goals.
	/// It does not account for skill check results, critical results, and so on.
	/// x = min result, y = max result.
	/// </summary>
	/// <returns>The estimated results.</returns>
	/// <param name="targets">Targets.</param>
	public virtual Vector2 GetEstimatedResults(List<CharacterEntity> targets)
	{
		return Vector2.zero;
	}

	/// <summary>
	/// Gets the action power.
	/// In regular cases returns a percentage bonus.
	/// </summary>
	/// <returns>The action power.</returns>
	/// <param name="targets">Targets.</param>
	public virtual int GetActionPower(List<CharacterEntity> targets)
	{
		// Passing addXpToSkill as false makes this preview grant no XP. For example, a multiplier
		// of 1.234 gives 124.
		return Mathf.CeilToInt(GetTotalBonusMultiplier(targets, false, false) * 100.0f);
	}

	/// <summary>
	/// For when we don't cross a value for randomness (including event state values, which just sets it) nor increasing states.
	/// </summary>
	/// <value><c>true</c> if this instance is special case for event identifier; otherwise, <c>false</c>.</value>
	public virtual bool _IsSpecialCaseForEventId
	{
		get
		{
			return false;
		}
	}
	
	/// <summary>
	/// Gets the custom associated event identifier.
	/// </summary>
	/// <returns>The custom associated event identifier.</returns>
	public virtual string GetCustomAssociatedEventId()
	{
		return null;
	}

	/// <summary>
	/// Override the targets arrar depending on _targetType, sometimes the target array as referenced in this class are different when we use effects (depending on Camp Actions).
	/// Called upon Execute. This can call characters who are not participating in the action.
	/// </summary>
	/// <returns>The overriding targets.</returns>
	private List<CharacterEntity> GetOverridingTargets()
	{
		if (string.IsNullOrEmpty(_targetType))
		{
			return null;
		}

		List<CharacterEntity> _characters = new List<CharacterEntity>();
		// Only the whole string is trimmed here. Each name is trimmed again after the split,
		// because entries such as "A, B" carry inner spaces.
		string[] _overridesArray = _targetType.Trim(new char[]{' '}).Split(new char[]{','});

		// Split always returns at least one element, so this guard never fires for a non-empty
		// string.
		if (_overridesArray == null || _overridesArray.Length == 0)
		{
			return null;
		}

		// Only the first entry is tested, so "All" or "Actors" must come first to take effect.
		if (_overridesArray[0] == "All") //All living characters
		{
			for (int i = 0; i < CharacterEntity.__Characters.Count; i++)
			{
				CharacterEntity character = CharacterEntity.__Characters[i];
				if (character != null && !character._IsDead)
				{
					_characters.Add(character);
				}
			}
		}
		else if (_overridesArray[0] == "Actors") // No overriding.
		{
			return null;
		}
		else
		{
			CharacterEntity character = null;
			for (int i = 0; i < _overridesArray.Length; i++)
			{
				// Names that do not resolve to a character are skipped silently. If no name
				// resolves, the result is an empty list, which still overrides the targets.
				if ((character = CharacterEntity.GetCharacter(_overridesArray[i].Trim(new char[]{' '}),true)) != null)
				{
					_characters.Add(character);
				}
			}
		}
		
		return _characters;
	}

	/// <summary>
	/// Gets the modified state identifier.
	/// Used for the illnesses (pot and really someone drinks the potion).
	/// </summary>
	/// <returns>The modified state identifier.</returns>
	public virtual string GetAssociatedModifiedStateId()
	{
		return null;
	}

	/// <summary>
	/// Gets the modified skill identifier.
	/// Use for the reciepts (to improve... well what it says, a skill).
	/// </summary>
	/// <returns>The modified skill identifier.</returns>
	public virtual string GetAssociatedModifiedSkillId()
	{
		return null;
	}
}
