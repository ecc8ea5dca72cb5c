/*
 * Gives a rolled quantity of one item, rounded to whole units and optionally scaled by the number
 * of targets. The estimate mirrors this: it multiplies the configured range by the bonus
 * multiplier and the same target-count factor, but does not round.
 */
using System.Collections.Generic;
using UnityEngine;

// The usable item effect of giving an item to the selected targets

public class DataUIE_GiveItem : DataUsableItemEffect
{
    #region Members
    protected readonly string _itemId;
    /// <summary>
    /// When true, the rolled value is multiplied by targets.Count before rounding.
    /// </summary>
    protected readonly bool _multiplyByTargetsCount;
    #endregion
    
    #region Lifecycle
    /// <summary>
    /// Constructors without the multiply flag chain to the full one with false, so the target count
    /// never scales their quantity.
    /// </summary>
    public DataUIE_GiveItem(string itemId, Vector2 valueRange,
        string skillMultiplierId, string skillCheckId, bool invertedSkillCheck = false, bool addXpToSkill = true,
        string targetType = "Actors", bool addInjuryIfInjured = false, bool useCampEntityCondition = false)
            : this(itemId, false, valueRange, skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill,
                targetType, addInjuryIfInjured, useCampEntityCondition) { }
    public DataUIE_GiveItem(string itemId, Vector2 valueRange) : this(itemId, false, valueRange, null, null) { }

    /// <summary>
    /// The bonus type is left at the base class default for every constructor.
    /// </summary>
    public DataUIE_GiveItem(string itemId, bool multiplyByTargetsCount, Vector2 valueRange,
        string skillMultiplierId, string skillCheckId, bool invertedSkillCheck = false, bool addXpToSkill = true,
        string targetType = "Actors", bool addInjuryIfInjured = false, bool useCampEntityCondition = false)
        : base(valueRange, skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill, targetType,
            addInjuryIfInjured, useCampEntityCondition)
    {
        _itemId = itemId;
        _multiplyByTargetsCount = multiplyByTargetsCount;
    }

    public DataUIE_GiveItem(string itemId, bool multiplyByTargetsCount, Vector2 valueRange)
        : this(itemId, multiplyByTargetsCount, valueRange, null, null) { }
    #endregion

    #region Actions
    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        // Multiplication comes before rounding, so a value of 2.4 with 3 targets gives 7.2, which
        // rounds to 7 rather than 6.
        CActionEffect.GiveItem(_itemId,
            Mathf.RoundToInt(GetValue(targets) * (_multiplyByTargetsCount ? targets.Count : 1)));
        return true;
    }
    #endregion

    #region Estimation
    /// <summary>
    /// Both bounds get the same multiplier, computed with both flags false. The result is
    /// unrounded, so it can show fractional quantities that execution would round away.
    /// </summary>
    public override Vector2 GetEstimatedResults(List<CharacterEntity> targets)
    {
        return _valueRange * GetTotalBonusMultiplier(targets, false, false) *
            (_multiplyByTargetsCount ? targets.Count : 1);
    }
    #endregion
}
