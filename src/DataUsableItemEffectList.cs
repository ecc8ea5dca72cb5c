/*
 * Groups effects into lists that either run all in order (And) or run one picked by weighted
 * chance (Or). Static helpers turn a list id into its event id or estimates through DataLookup.
 * The base class also derives condition and attrition multipliers from an associated camp entity
 * and pushes them into each non-null effect. The event id special case and the action power are
 * taken from the first effect alone.
 */
using System.Collections.Generic;
using UnityEngine;

// The "Or" and "And" lists/DataUsableItemEffect combination classes.

public abstract class DataUsableItemEffectList
{
    #region Members
    /// <summary>
    /// Loops over this list skip null entries.
    /// </summary>
    protected readonly List<DataUsableItemEffect> Effects;
    #endregion

    #region References
    /// <summary>
    /// Read only by the multiplier properties; a null entity makes both multipliers 1.
    /// </summary>
    public CampEntity AssociatedCampEntity;
    #endregion
    
    #region Lifecycle
    public abstract bool Execute(List<CharacterEntity> targets);
    public DataUsableItemEffectList(List<DataUsableItemEffect> effects) { Effects = effects; }
    #endregion
    
    #region Actions
    /// <summary>
    /// By default, appends "_EVENT" to the id, so "FOO" gives "FOO_EVENT", even when no list exists
    /// under that id. If the list's first effect claims the special case, that effect supplies the
    /// id instead, which may be null.
    /// </summary>
    public static string GetAssociatedEventId(string effectListId)
    {
        DataUsableItemEffectList effectList = DataLookup.GetEffectsList(effectListId);
        if (effectList != null && effectList._IsSpecialCaseForEventId) { return effectList.GetCustomAssociatedEventId(); }
        return effectListId + "_EVENT";
    }

    public static DataEvent GetAssociatedEvent(string effectListId)
    {
        return DataLookup.GetEvent(GetAssociatedEventId(effectListId));
    }
    #endregion

    #region Legacy
    /// <summary>
    /// Only the first effect is consulted; an empty or null list is never a special case.
    /// </summary>
    public bool _IsSpecialCaseForEventId
    { get { return Effects != null && Effects.Count > 0 && Effects[0]._IsSpecialCaseForEventId; } }
    public string GetCustomAssociatedEventId() { return Effects[0].GetCustomAssociatedEventId(); }
    #endregion

    #region Estimation
    /// <summary>
    /// Estimates one effect chosen by index, defaulting to the first. A null list or an
    /// out-of-range index gives the error vector.
    /// </summary>
    public Vector2 GetEstimatedResults(List<CharacterEntity> targets, int listElemIndex = 0)
    {
        if (Effects == null || listElemIndex < 0 || listElemIndex >= Effects.Count)
        {
            return TPHelpers.__VECTOR2_ERROR;
        }

        return Effects[listElemIndex].GetEstimatedResults(targets);
    }

    /// <summary>
    /// An unknown list id gives the error vector before any index check.
    /// </summary>
    public static Vector2 GetEstimatedResults(string effectsListId, List<CharacterEntity> targets,
        int listElemIndex = 0)
    {
        DataUsableItemEffectList effectList = DataLookup.GetEffectsList(effectsListId);
        if (effectList == null) { return TPHelpers.__VECTOR2_ERROR; }
        return effectList.GetEstimatedResults(targets, listElemIndex);
    }

    /// <summary>
    /// An empty or null list reports int.MaxValue as a float; otherwise the first effect's power
    /// stands for the whole list.
    /// </summary>
    public float GetActionPower(List<CharacterEntity> targets)
    {
        if (Effects == null || Effects.Count == 0) { return int.MaxValue; }
        return Effects[0].GetActionPower(targets);
    }

    /// <summary>
    /// Collects each non-empty state id once, in order of first appearance.
    /// </summary>
    public List<string> GetAssociatedModifiedStatesIds()
    {
        List<string> result = new List<string>();
        for (int i = 0; i < Effects.Count; i++)
        {
            if (Effects[i] == null) { continue; }
            string modStateId = Effects[i].GetAssociatedModifiedStateId();
            if (!string.IsNullOrEmpty(modStateId) && !result.Contains(modStateId)) { result.Add(modStateId); }
        }

        return result;
    }

    /// <summary>
    /// Same collection as for states, using each effect's modified skill id.
    /// </summary>
    public List<string> GetAssociatedModifiedSkillsIds()
    {
        List<string> result = new List<string>();
        for (int i = 0; i < Effects.Count; i++)
        {
            if (Effects[i] == null) { continue; }
            string modSkillId = Effects[i].GetAssociatedModifiedSkillId();
            if (!string.IsNullOrEmpty(modSkillId) && !result.Contains(modSkillId)) { result.Add(modSkillId); }
        }

        return result;
    }
    #endregion

    #region Condition
    /// <summary>
    /// Maps Condition times the factor linearly into the boundaries' range. For example, a product
    /// of 0.5 with boundaries (0.5, 1.5) gives 0.5 + 0.5 × 1.0 = 1.0. Without an entity, or when
    /// the entity does not use the condition system, the result is 1.
    /// </summary>
    protected float _CampEntityConditionMult
    {
        get
        {
            if (AssociatedCampEntity == null || !AssociatedCampEntity.UsesConditionSystem) { return 1f; }
            return AssociatedCampEntity.Condition * DataLookup.__ACTIONBONUS_CAMPENTITY_CONDITION_FACTOR *
                (DataLookup.__ACTIONBONUS_CAMPENTITY_CONDITION_MULT_BOUNDARIES.y -
                 DataLookup.__ACTIONBONUS_CAMPENTITY_CONDITION_MULT_BOUNDARIES.x) +
                DataLookup.__ACTIONBONUS_CAMPENTITY_CONDITION_MULT_BOUNDARIES.x;
        }
    }
    /// <summary>
    /// -1 is a sentinel meaning "compute from the camp entity"; any other value, including 0, is
    /// forced onto every effect. The same value goes to each effect.
    /// </summary>
    public void UpdateEffectsConditionMult(float forcedValue = -1)
    {
        if (Effects == null)
        {
            TPDebug.LogError("DataUIEList.UpdateEffectsConditionMult() => Problem in Effects list");
            return;
        }
        for (int i = 0; i < Effects.Count; i++)
        {
            if (Effects[i] == null) { continue; }
            Effects[i].UpdateCampEntityConditionMult(forcedValue == -1 ? _CampEntityConditionMult : forcedValue);
        }
    }
    #endregion

    #region Attrition
    /// <summary>
    /// Computed as Attrition times the factor plus a base. It is 1 when there is no entity or the
    /// entity does not use the attrition system.
    /// </summary>
    protected float _CampEntityAttritionMult
    {
        get
        {
            if (AssociatedCampEntity == null || !AssociatedCampEntity.UsesAttritionSystem) { return 1f; }
            return AssociatedCampEntity.Attrition * DataLookup.__ACTIONBONUS_CAMPENTITY_ATTRITION_FACTOR + DataLookup.__ACTIONBONUS_CAMPENTITY_ATTRITION_FACTOR_BASE;
        }
    }
    /// <summary>
    /// Uses the same -1 sentinel as the condition update: -1 computes the value from the entity,
    /// anything else is forced.
    /// </summary>
    public void UpdateEffectsAttritionMult(float forcedValue = -1)
    {
        if (Effects == null)
        {
            TPDebug.LogError("DataUIEList.UpdateEffectsAttritionMult() => Problem in Effects list");
            return;
        }
        for (int i = 0; i < Effects.Count; i++)
        {
            if (Effects[i] == null) { continue; }
            Effects[i].UpdateCampEntityAttritionMult(forcedValue == -1 ? _CampEntityAttritionMult : forcedValue);
        }
    }
    #endregion
}

/// <summary>
/// Runs every non-null effect in order and stops at the first that returns false. Effects already
/// run keep their results. An empty list returns true.
/// </summary>
public class DataUIEList_And : DataUsableItemEffectList
{
    #region Lifecycle
    public DataUIEList_And(List<DataUsableItemEffect> effects) : base(effects) { }
    #endregion

    #region Actions
    public override bool Execute(List<CharacterEntity> targets)
    {
        if (Effects == null)
        {
            TPDebug.LogError("DataUIEList_And.Execute() => Problem in Effects list");
            return false;
        }
        for (int i = 0; i < Effects.Count; i++)
        {
            if (Effects[i] != null && !Effects[i].Execute(targets)) { return false; }
        }
        return true;
    }
    #endregion
}

public class DataUIEList_Or : DataUsableItemEffectList
{
    #region Members
    /// <summary>
    /// Weights parallel to Effects by index; execution requires both lists to have the same length.
    /// </summary>
    public List<float> ChancesToOccur;
    #endregion

    #region Lifecycle
    public DataUIEList_Or(List<DataUsableItemEffect> effects, List<float> chancesToOccur)
        : base(effects) { ChancesToOccur = chancesToOccur; }
    #endregion

    #region Actions
    public override bool Execute(List<CharacterEntity> targets)
    {
        if (Effects == null || ChancesToOccur == null || ChancesToOccur.Count != Effects.Count)
        {
            TPDebug.LogError("DataUIEList_Or.Execute() => Problem in Effects/ChancesToOccur lists");
            return false;
        }
        // Effects are matched against cumulative weights. For example, chances (0.2, 0.5, 0.3) and
        // rand 0.6 pass 0.2, then reach 0.7 at the second effect, which runs. A null effect adds
        // no weight, so its share falls to the next effect.
        float rand = Random.value, sumChance = 0f;
        for (int i = 0; i < Effects.Count; i++)
        {
            if (Effects[i] == null) { continue; }
            sumChance += ChancesToOccur[i];
            // Only the chosen effect runs, and its result becomes the list's result. If the
            // weights sum below rand, nothing runs and the result is false.
            if (rand < sumChance) { return Effects[i].Execute(targets); }
        }

        return false;
    }
    #endregion
}
