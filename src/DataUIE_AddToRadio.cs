/*
 * Triggers the radio action with no amount; targets matter only in that a null list makes
 * execution fail.
 */
using System.Collections.Generic;

public class DataUIE_AddToRadio : DataUsableItemEffect
{
    #region Lifecycles
    public DataUIE_AddToRadio()
        : base(UnityEngine.Vector2.zero, null, null)
    {
        _bonusType = E_BonusType.None;
    }
    #endregion

    #region Action
    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        if (targets == null) { return false; }
        CActionEffect.AddToRadio();
        return true;
    }
    #endregion
}
