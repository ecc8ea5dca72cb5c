/*
 * Pairs each game flag and a required value with an effects list id, and treats a pair as active
 * while its flag currently has that value. Execution applies every active list in array order and
 * stops at the first failure. The event id and the action power come from the first active pair
 * only. Condition and attrition multipliers are pushed to every pair's list whatever the flags, so
 * a list that becomes active later already carries them.
 */
using System.Collections.Generic;
using UnityEngine;

// The effect of executing UIE lists based on specific flags and conditions for them (if some, none, all or specific flags are == true or false)

public class DataUIE_ExecuteListsOnFlagsValues : DataUsableItemEffect
{
    #region Sub-classes
    /// <summary>
    /// The flag is read again on each call, so the result follows the flag's current value rather
    /// than its value at construction.
    /// </summary>
    public class FlaggedDataUIEList
    {
        protected readonly bool _flagNeedsToBeTrue;
        protected readonly string _flagId;
        protected readonly string _effectsListId;

        public FlaggedDataUIEList(string flagId, bool flagNeedsToBeTrue, string effectsListId)
        {
            _flagNeedsToBeTrue = flagNeedsToBeTrue;
            _flagId = flagId;
            _effectsListId = effectsListId;
        }

        public DataUsableItemEffectList GetDataUIEList(bool forceEvenIfConditionNotMet = false)
        {
            GameFlag flag = TPSingleton<GameFlags>.Get().GetFlag(_flagId);
            // && binds tighter than ||, so forcing skips both the null check and the value match.
            // Without forcing, a missing flag yields null.
            if (flag != null && flag.value == _flagNeedsToBeTrue || forceEvenIfConditionNotMet) {
                return DataLookup.GetEffectsList(_effectsListId);
            }

            return null;
        }

        /// <summary>
        /// Uses the same test as GetDataUIEList but returns the id without a lookup, so it is
        /// non-null even when no list exists under that id.
        /// </summary>
        public string GetDataUIEListId(bool forceEvenIfConditionNotMet = false)
        {
            GameFlag flag = TPSingleton<GameFlags>.Get().GetFlag(_flagId);
            if (flag != null && flag.value == _flagNeedsToBeTrue || forceEvenIfConditionNotMet) {
                return _effectsListId;
            }

            return null;
        }
    }
    #endregion

    #region Members
    protected readonly FlaggedDataUIEList[] _flaggedLists;
    #endregion
    
    #region Lifecycle
    public DataUIE_ExecuteListsOnFlagsValues(FlaggedDataUIEList[] flaggedLists, bool useCampEntityCondition = false)
        : base(Vector2.zero, null, null, false, true, "Actors",
            false, useCampEntityCondition)
    {
        _flaggedLists = flaggedLists;
    }
    #endregion

    #region Legacy
    /// <summary>
    /// Being true makes DataUsableItemEffectList.GetAssociatedEventId delegate to
    /// GetCustomAssociatedEventId below whenever this effect is first in a list.
    /// </summary>
    public override bool _IsSpecialCaseForEventId { get { return true; } }
    #endregion
    
    #region Actions
    /// <summary>
    /// Returns the id of the first active pair plus "_EVENT". For example, pairs (A must be true,
    /// list "L1") and (B must be true, list "L2") with A false and B true give "L2_EVENT". The
    /// result is null when no pair is active.
    /// </summary>
    public override string GetCustomAssociatedEventId()
    {
        if (_flaggedLists == null) { return null; }
        for (int i = 0; i < _flaggedLists.Length; i++)
        {
            if (_flaggedLists[i] == null) { continue; }
            string listId = _flaggedLists[i].GetDataUIEListId();
            if (!string.IsNullOrEmpty(listId)) { return listId + "_EVENT"; }
        }

        return null;
    }
    /// <summary>
    /// A failing list aborts the remaining ones, but lists already applied keep their effects. With
    /// no active pair, nothing runs and the result is true.
    /// </summary>
    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        if (_flaggedLists == null) { return false; }
        for (int i = 0; i < _flaggedLists.Length; i++)
        {
            if (_flaggedLists[i] == null) { continue; }
            string listId = _flaggedLists[i].GetDataUIEListId();
            if (!string.IsNullOrEmpty(listId) && !CActionEffect.ApplyEffectsList(targets, listId)) { return false; }
        }

        return true;
    }
    #endregion

    #region Estimation
    /// <summary>
    /// Uses the first active pair whose id resolves to an existing list, rounding that list's float
    /// power. The result is -1 when there is none.
    /// </summary>
    public override int GetActionPower(List<CharacterEntity> targets)
    {
        if (_flaggedLists == null) { return -1; }
        for (int i = 0; i < _flaggedLists.Length; i++)
        {
            if (_flaggedLists[i] == null) { continue; }
            DataUsableItemEffectList list = _flaggedLists[i].GetDataUIEList();
            if (list != null) { return Mathf.RoundToInt(list.GetActionPower(targets)); }
        }

        return -1;
    }
    #endregion

    #region Condition
    public override void UpdateCampEntityConditionMult(float newMult)
    {
        base.UpdateCampEntityConditionMult(newMult);
        if (_flaggedLists == null) { return; }
        for (int i = 0; i < _flaggedLists.Length; i++)
        {
            if (_flaggedLists[i] == null) { continue; }
            // Forced lookup, so inactive pairs' lists also receive the multiplier.
            DataUsableItemEffectList list = _flaggedLists[i].GetDataUIEList(true);
            if (list != null) { list.UpdateEffectsConditionMult(newMult); }
        }
    }
    #endregion

    #region Attrition
    public override void UpdateCampEntityAttritionMult(float newMult)
    {
        base.UpdateCampEntityAttritionMult(newMult);
        if (_flaggedLists == null) { return; }
        for (int i = 0; i < _flaggedLists.Length; i++)
        {
            if (_flaggedLists[i] == null) { continue; }
            // Forced lookup here too, so every pair's list gets the attrition multiplier
            // regardless of its flag.
            DataUsableItemEffectList list = _flaggedLists[i].GetDataUIEList(true);
            if (list != null) { list.UpdateEffectsAttritionMult(newMult); }
        }
    }
    #endregion
}
