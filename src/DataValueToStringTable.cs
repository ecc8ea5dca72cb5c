using UnityEngine;

using System.Collections.Generic;

// ---

/// <summary>
/// Use this with a DataValueToStringTable ScriptableObject to quickly edit the string values
/// for, say
/// XP
///  - 10%   = 'Low'
///  - 20%   = 'Moderate'
///  - 30%   = 'Averate'
///  - 40%   = 'Respectable'
///  - 50%   = 'Amazing'
///  - 60%++ = 'Blow your mind'
/// </summary>

public class DataValueToStringTable : ScriptableObject
{
    [SerializeField]
    protected List<DataValueToString>   Table = null;

    // -----

    #region Public Methods

    public string GetStringForValue(float val)
    {
        // Thresholds must ascend, because the first one at or above val wins. With 0.2 and 0.3, a
        // value of 0.25 gets the 0.3 string.
        for(int i = 0; i < Table.Count; i++)
        {
            if(val <= Table[i].ValueThreshold)
                return Table[i].StringValue;
        }

        TPDebug.LogWarning(string.Format("No entry found for value '{0}' => using the last value of the list.", val), this);
        // Values beyond every threshold use the last entry. An empty Table throws.
        return Table[Table.Count - 1].StringValue;
    }

    #endregion
}

[System.Serializable]
public class DataValueToString
{
    public float    ValueThreshold  = 1.0f;
    public string   StringValue     = "TmpString";
}
