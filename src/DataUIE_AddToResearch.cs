/*
 * Adds research progress computed by GetValue over the targets. Unlike the crafting effect, it
 * passes no element index, so which research receives the progress is up to
 * CActionEffect.AddToResearch. Execution fails only on a null target list.
 */
using System.Collections.Generic;
using UnityEngine;

// The effect of adding research progress to the active craftable element

public class DataUIE_AddToResearch : DataUsableItemEffect
{
    #region Lifecycle
    public DataUIE_AddToResearch(Vector2 valueRange, string skillMultiplierId, string skillCheckId,
        bool invertedSkillCheck = false, bool addXpToSkill = true,
        string targetType = "Actors", bool addInjuryIfInjured = false, bool useCampEntityCondition = false)
        : base(valueRange, skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill, targetType,
            addInjuryIfInjured, useCampEntityCondition)
    {
        _bonusType = E_BonusType.TowardsPositive;
    }
    /// <summary>
    /// Chains to the full constructor with no skill multiplier or check, keeping the
    /// TowardsPositive bonus type.
    /// </summary>
    public DataUIE_AddToResearch(Vector2 valueRange) : this(valueRange, null, null) { }
    #endregion

    #region Action
    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        if (targets == null) { return false; }
        CActionEffect.AddToResearch(GetValue(targets));
        return true;
    }
    #endregion
}
