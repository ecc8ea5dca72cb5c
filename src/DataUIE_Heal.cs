/*
 * Consumes one medicine item and changes one state on a second character. Targets must be exactly
 * two characters: the value is computed from the first and applied to the second's state.
 * Estimates instead expect a single-target list and return the error vector for any other count.
 */
using System.Collections.Generic;
using UnityEngine;

// The usable item effect of healing state level damages, using a medecine item

public class DataUIE_Heal : DataUsableItemEffect
{
    #region Members
    protected readonly string _stateToHealId;
    protected readonly string _itemId;
    #endregion
    
    #region Lifecycle
    public DataUIE_Heal(string stateToHealId, string itemId, Vector2 valueRange,
        string skillMultiplierId, string skillCheckId, bool invertedSkillCheck = false, bool addXpToSkill = true,
        string targetType = "Actors", bool addInjuryIfInjured = false, bool useCampEntityCondition = false)
        : base(valueRange, skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill, targetType,
            addInjuryIfInjured, useCampEntityCondition)
    {
        // Unlike most of these effects, which use TowardsPositive, this one uses TowardsNegative.
        _bonusType = E_BonusType.TowardsNegative;
        _stateToHealId = stateToHealId;
        _itemId = itemId;
    }
    public DataUIE_Heal(string stateToHealId, string itemId, Vector2 valueRange)
        : this(stateToHealId, itemId, valueRange, null, null) { }
    #endregion

    #region Actions
    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        // Exactly two non-null targets are required; any other shape fails before the item is
        // taken.
        if (targets == null || targets.Count != 2 || targets[0] == null || targets[1] == null) { return false; }
        // The item quantity drops by one before the state is changed.
        CActionEffect.GiveItem(_itemId, -1);
        CActionEffect.AddToCharacterState(targets[1], _stateToHealId, GetValue(new List<CharacterEntity>() { targets[0] }),
            false);
        return true;
    }
    #endregion

    #region Estimation
    /// <summary>
    /// Each bound is multiplied separately, and the last argument tells whether that bound is
    /// positive. A mixed range such as (-5, 3) can therefore scale its two ends differently.
    /// </summary>
    public override Vector2 GetEstimatedResults(List<CharacterEntity> targets)
    {
        Vector2 result = TPHelpers.__VECTOR2_ERROR;
        if (targets.Count == 1)
        {
            result = new Vector2(_valueRange.x * GetTotalBonusMultiplier(targets, false, _valueRange.x > 0f),
                _valueRange.y * GetTotalBonusMultiplier(targets, false, _valueRange.y > 0f));
        }
        return result;
    }
    #endregion
}
