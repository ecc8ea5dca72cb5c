/*
 * Adds crafting progress to whichever craftable element the Crafting singleton has selected when
 * the effect runs. The amount comes from the base class's GetValue over the targets, and execution
 * fails only when the target list is null.
 */
using System.Collections.Generic;
using UnityEngine;

// The effect of adding crafting progress to the active craftable element

public class DataUIE_AddToCrafting : DataUsableItemEffect
{
    #region Lifecycle
    public DataUIE_AddToCrafting(Vector2 valueRange, string skillMultiplierId, string skillCheckId,
        bool invertedSkillCheck = false, bool addXpToSkill = true,
        string targetType = "Actors", bool addInjuryIfInjured = false, bool useCampEntityCondition = false)
        : base(valueRange, skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill, targetType,
            addInjuryIfInjured, useCampEntityCondition)
    {
        // The base constructor takes no bonus type, so it is set here. The short constructor
        // chains through this one and gets the same setting.
        _bonusType = E_BonusType.TowardsPositive;
    }
    /// <summary>
    /// Passes no skill multiplier and no skill check, but still goes through the full constructor,
    /// so _bonusType is set.
    /// </summary>
    public DataUIE_AddToCrafting(Vector2 valueRange) : this(valueRange, null, null) { }
    #endregion

    #region Action
    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        if (targets == null) { return false; }
        CActionEffect.AddToCraft(TPSingleton<Crafting>.Get().CurrentlySelectedCraftableElementIndex,
            GetValue(targets));
        return true;
    }
    #endregion
}
