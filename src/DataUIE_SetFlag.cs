/*
 * Sets one game flag to a fixed value when executed, ignoring the targets and always returning
 * true. A skill check id can reach the base class, but no value range or skill multiplier is used.
 */
using System.Collections.Generic;

public class DataUIE_SetFlag : DataUsableItemEffect
{
    #region Members
    protected readonly string _flagId;
    protected readonly bool _newVal;
    #endregion

    #region Lifecycle
    public DataUIE_SetFlag(string flagId, bool newVal, string skillCheckId, bool invertedSkillCheck = false,
        bool addXpToSkill = true, string targetType = "Actors",
        bool addInjuryIfInjured = false)
        : base(UnityEngine.Vector2.zero, null, skillCheckId, invertedSkillCheck, addXpToSkill, targetType,
            addInjuryIfInjured, false)
    {
        _flagId = flagId;
        _newVal = newVal;
    }
    /// <summary>
    /// Passes no skill check, so the flag is set with no check configured.
    /// </summary>
    public DataUIE_SetFlag(string flagId, bool newVal) : this(flagId, newVal, null, false) { }
    #endregion

    #region Actions
    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        CActionEffect.SetFlag(_flagId, _newVal);
        return true;
    }
    #endregion
}
