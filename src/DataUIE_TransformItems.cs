/*
 * Converts items from a set of source item ids into one target item, in a rolled quantity rounded
 * to whole units. The estimate scales the configured range by the first target's bonus multiplier.
 * It then caps both ends between 0 and the total number of source items the inventory holds.
 */
using System.Collections.Generic;
using UnityEngine;

// The usable item effect of transforming items into other items, during LootingResult for instance

public class DataUIE_TransformItems : DataUsableItemEffect
{
    #region Members
    protected readonly List<string> _sourceItemIds;
    protected readonly string _targetItemId;
    #endregion
    
    #region Lifecycle
    public DataUIE_TransformItems(List<string> sourceItemIds, string targetItemId,
        Vector2 valueRange,
        string skillMultiplierId, string skillCheckId, bool invertedSkillCheck = false, bool addXpToSkill = true,
                string targetType = "Actors", bool addInjuryIfInjured = false, bool useCampEntityCondition = false)
        : base(valueRange, skillMultiplierId, skillCheckId, invertedSkillCheck, addXpToSkill, targetType,
            addInjuryIfInjured, useCampEntityCondition)
    {
        _sourceItemIds = sourceItemIds;
        _targetItemId = targetItemId;
        // Standard bonus type, unlike the TowardsPositive or TowardsNegative used by the other
        // effects here.
        _bonusType = E_BonusType.Standard;
    }
    public DataUIE_TransformItems(List<string> sourceItemIds, string targetItemId, Vector2 valueRange)
        : this(sourceItemIds, targetItemId, valueRange, null, null) { }
    #endregion

    #region Actions
    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        CActionEffect.TransformItems(_sourceItemIds, _targetItemId, Mathf.RoundToInt(GetValue(targets)));
        return true;
    }
    #endregion

    #region Estimation
    /// <summary>
    /// Only targets[0] feeds the multiplier, so the list must not be empty. For example, range (2,
    /// 6) with multiplier 1.5 gives (3, 9); with 4 source items in the inventory, the result is (3,
    /// 4).
    /// </summary>
    public override Vector2 GetEstimatedResults(List<CharacterEntity> targets)
    {
        Vector2 baseOutput = _valueRange * GetTotalBonusMultiplier(new List<CharacterEntity>() { targets[0] },
            false, false);
        int inputArtefactsCount = 0;
        // Quantities are summed over every source id, so an id listed twice is counted twice.
        for (int i = 0; i < _sourceItemIds.Count; i++)
        { inputArtefactsCount += TPSingleton<Inventory>.Get().GetItemQuantity(_sourceItemIds[i]); }
        return new Vector2( Mathf.Clamp(baseOutput.x, 0f, inputArtefactsCount),
            Mathf.Clamp(baseOutput.y, 0f, inputArtefactsCount));
    }
    #endregion
}
