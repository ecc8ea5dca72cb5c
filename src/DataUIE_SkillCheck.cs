/*
 * Runs a special skill check on the targets and hands them to one of two effects lists depending
 * on the outcome. CActionEffect.CommonSkillCheckWithEffects performs the check and calls back
 * OnSuccess or OnFail. Each list is given either as an object or as an id that is looked up on
 * first need and cached in the object field. Condition and attrition updates are forwarded to both
 * lists, which resolves any ids at that point.
 */
using System.Collections.Generic;
using UnityEngine;

// The usable item effects of making a specific skill check, and then executing an effects list corresponding to either success or fail

public class DataUIE_SkillCheck : DataUsableItemEffect
{
    #region Members
    /// <summary>
    /// The base constructor receives null for its skill check, so this id is used only through
    /// CommonSkillCheckWithEffects.
    /// </summary>
    protected readonly string _specialSkillCheckId;
    protected DataUsableItemEffectList _effectsOnSuccess, _effectsOnFail;
    protected readonly string _effectsOnSuccessListId, _effectsOnFailListId;
    #endregion
    
    #region Lifecycle
    /// <summary>
    /// The skillCheckId parameter is not forwarded; the base always gets a null check, a zero range
    /// and addXpToSkill true.
    /// </summary>
    protected DataUIE_SkillCheck(string skillMultiplierId, string skillCheckId, bool invertedSkillCheck = false,
        bool useCampEntityCondition = false)
        : base(Vector2.zero, skillMultiplierId, null, invertedSkillCheck, true,
            "Actors", false, useCampEntityCondition) { }

    /// <summary>
    /// List objects are stored directly, so the id fields stay null.
    /// </summary>
    public DataUIE_SkillCheck(string skillCheckId, DataUsableItemEffectList effectsOnSuccess,
        DataUsableItemEffectList effectsOnFail) : this(null, null)
    {
        _specialSkillCheckId = skillCheckId;
        _effectsOnSuccess = effectsOnSuccess;
        _effectsOnFail = effectsOnFail;
    }
    /// <summary>
    /// Only ids are stored; the lists are looked up later by the callbacks or by the multiplier
    /// updates.
    /// </summary>
    public DataUIE_SkillCheck(string skillCheckId, string effectsOnSuccessListId, string effectsOnFailListId,
        bool useCampEntityCondition = false) : this(null, null, false, useCampEntityCondition)
    {
        _specialSkillCheckId = skillCheckId;
        _effectsOnSuccessListId = effectsOnSuccessListId;
        _effectsOnFailListId = effectsOnFailListId;
    }
    #endregion

    #region Actions
    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        // Both delegates are bound to this instance, so lists resolved inside them stay cached for
        // later runs. Execution returns true whatever the check's outcome.
        CActionEffect.CommonSkillCheckWithEffects(targets, _specialSkillCheckId,
            new Constants.CharacterTargetsDelegate(OnSuccess), new Constants.CharacterTargetsDelegate(OnFail));
        return true;
    }

    public void OnSuccess(List<CharacterEntity> targets)
    {
        // If the id resolves to no list, nothing runs and no error is logged. The lookup is
        // retried on the next call.
        if (_effectsOnSuccess == null)
        {
            _effectsOnSuccess = DataLookup.GetEffectsList(_effectsOnSuccessListId);
            if (_effectsOnSuccess == null) {
                return;
            }
        }

        _effectsOnSuccess.Execute(targets);
    }

    public void OnFail(List<CharacterEntity> targets)
    {
        // Uses the same lazy lookup as OnSuccess, applied to the failure list.
        if (_effectsOnFail == null)
        {
            _effectsOnFail = DataLookup.GetEffectsList(_effectsOnFailListId);
            if (_effectsOnFail == null) {
                return;
            }
        }

        _effectsOnFail.Execute(targets);
    }
    #endregion

    #region Condition
    /// <summary>
    /// Resolves both lists before either callback has run, so the multiplier reaches them in
    /// advance; a list that cannot be found is skipped.
    /// </summary>
    public override void UpdateCampEntityConditionMult(float newMult)
    {
        base.UpdateCampEntityConditionMult(newMult);
        if (_effectsOnSuccess == null) {
            _effectsOnSuccess = DataLookup.GetEffectsList(_effectsOnSuccessListId);
        }
        if (_effectsOnSuccess != null) {
            _effectsOnSuccess.UpdateEffectsConditionMult(newMult);
        }
        if (_effectsOnFail == null) {
            _effectsOnFail = DataLookup.GetEffectsList(_effectsOnFailListId);
        }
        if (_effectsOnFail != null) {
            _effectsOnFail.UpdateEffectsConditionMult(newMult);
        }
    }
    #endregion

    #region Attrition
    /// <summary>
    /// Mirrors the condition update, forwarding the attrition multiplier to whichever lists
    /// resolve.
    /// </summary>
    public override void UpdateCampEntityAttritionMult(float newMult)
    {
        base.UpdateCampEntityAttritionMult(newMult);
        if (_effectsOnSuccess == null) {
            _effectsOnSuccess = DataLookup.GetEffectsList(_effectsOnSuccessListId);
        }
        if (_effectsOnSuccess != null) {
            _effectsOnSuccess.UpdateEffectsAttritionMult(newMult);
        }
        if (_effectsOnFail == null) {
            _effectsOnFail = DataLookup.GetEffectsList(_effectsOnFailListId);
        }
        if (_effectsOnFail != null) {
            _effectsOnFail.UpdateEffectsAttritionMult(newMult);
        }
    }
    #endregion
}
