using System.Collections.Generic;

// The usable item effect of killing random entity (or none if none available) of the corresponding type in the active room

public class DataUIE_KillEntityInCurrentRoom : DataUsableItemEffect
{
    #region Members
    protected readonly string _entityId;
    #endregion
    
    #region Lifecycle
    public DataUIE_KillEntityInCurrentRoom(string entityId) : base(UnityEngine.Vector2.zero, null, null, false, false)
    {
        _entityId = entityId;
    }
    #endregion

    #region Actions
    /// <summary>
    /// A null target list fails; otherwise it kills at most one matching entity, doing nothing if
    /// none exists.
    /// </summary>
    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        if (targets == null) { return false; }
        CActionEffect.KillEntityInCurrentRoom(_entityId);
        return true;
    }
    #endregion
}
