/*
 * Gives water supplies in an amount computed by GetValue over the targets and rounded to the
 * nearest whole number. No bonus type is set, so the base default applies, and execution always
 * returns true.
 */
using System.Collections.Generic;
using UnityEngine;

// The usable item effect of giving water-based supplies to the selected targets

public class DataUIE_GiveWater : DataUsableItemEffect
{
    #region Lifecycle
    public DataUIE_GiveWater(Vector2 valueRange, string skillMultiplierId, string skillCheckId,
        bool invertedSkillCheck = false, bool addXpToSkill = true, string targetType = "Actors",
        bool addInjuryIfInjured = false)
        : base(valueRange, skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill, targetType,
            addInjuryIfInjured, false) { }
    public DataUIE_GiveWater(Vector2 valueRange) : this(valueRange, null, null) { }
    #endregion

    #region Actions
    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        // Mathf.RoundToInt rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
        CActionEffect.GiveWaterSupplies(Mathf.RoundToInt(GetValue(targets)));
        return true;
    }
    #endregion
}
