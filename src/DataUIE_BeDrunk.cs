using System.Collections.Generic;
using UnityEngine;

// The usable item effect of becoming drunk, but feeling good as well

public class DataUIE_BeDrunk : DataUsableItemEffect
{
    #region Lifecycle
    public DataUIE_BeDrunk(Vector2 valueRange) : base(valueRange, null, null, false, false) { }
    #endregion

    #region Actions
    /// <summary>
    /// The drunk amount is a plain random pick in the range with no skill scaling, as the base gets
    /// no skill ids.
    /// </summary>
    protected override bool OnExecute(List<CharacterEntity> targets)
    {
        CActionEffect.BeDrunk(Random.Range(_valueRange.x, _valueRange.y), false);
        return true;
    }
    #endregion
}
