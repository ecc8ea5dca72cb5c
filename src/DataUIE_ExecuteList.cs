/*
 * Runs another effects list, given either directly or by id. An id is resolved through DataLookup
 * on the first execution and cached in _list, so later runs skip the lookup. The effect returns
 * true whatever the inner list's Execute reports, and fails only when the id resolves to no list.
 */
using System.Collections.Generic;

// The usable item effect of simply executing a DataUIEList's Execute()

public class DataUIE_ExecuteList : DataUsableItemEffect
{
    #region Members
    protected DataUsableItemEffectList _list;
    protected readonly string _listId;
    #endregion
    
    #region Lifecycle
    public DataUIE_ExecuteList(string listId) : base(UnityEngine.Vector2.zero, null, null) { _listId = listId; }
    public DataUIE_ExecuteList(DataUsableItemEffectList list) : base(UnityEngine.Vector2.zero, null, null) { _list = list; }
    #endregion
    
    #region Actions
    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        if (_list == null)
        {
            _list = DataLookup.GetEffectsList(_listId);
            if (_list == null) { return false; }
        }
        _list.Execute(targets);
        return true;
    }
    #endregion
}
