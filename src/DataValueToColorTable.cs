/*
 * Maps a float to a color by scanning serialized entries for the first threshold at or above the
 * value, falling back to the last entry with a warning. The same index search also answers whether
 * a value lands on the first or the last entry.
 */
using UnityEngine;

using System.Collections.Generic;

// ---

/// <summary>
/// Use this with a DataValueToColorTable ScriptableObject to quickly edit the colors values
/// for, say
/// XP
///  - 10%   = 'Black'
///  - 20%   = 'White'
///  - 30%   = 'Red'
///  - 40%   = 'Green'
///  - 50%   = 'Blue'
///  - 60%++ = 'Yellow'
/// </summary>

public class DataValueToColorTable : ScriptableObject
{
    [SerializeField]
    protected List<DataValueToColor>    Table = null;

    // -----

    #region Public Methods

    public Color GetColorForValue(float val)
    {
        for(int i = 0; i < Table.Count; i++)
        {
            // The first entry whose threshold is >= val wins, so entries must be in ascending
            // threshold order; with thresholds 0.1, 0.2, 0.3, a val of 0.25 returns the 0.3 entry.
            if(val <= Table[i].ValueThreshold)
                return Table[i].ColorValue;
        }

        TPDebug.LogWarning(string.Format("No entry found for value '{0}' => using the last value of the list.", val), this);
        // Values above every threshold, such as 0.7 with the table above, fall back to the last
        // entry.
        return Table[Table.Count - 1].ColorValue;
    }

    // ---

    protected int GetColorIndexForValue(float val)
    {
        for(int i = 0; i < Table.Count; i++)
        {
            if(val <= Table[i].ValueThreshold)
                return i;
        }

        return Table.Count - 1;
    }

    // ---

    public bool IsLastOfTable(float val)
    {
        // Also true for values above every threshold, since the index search falls back to the
        // last index.
        return GetColorIndexForValue(val) == Table.Count - 1;
    }

    public bool IsFirstOfTable(float val)
    {
        return GetColorIndexForValue(val) == 0;
    }

    #endregion
}

[System.Serializable]
public class DataValueToColor
{
    public float    ValueThreshold  = 1.0f;
    public Color    ColorValue      = Color.white;
}
