using UnityEngine;

using System.Collections.Generic;

// ---

/// <summary>
/// Use this with a DataSkillValueToValueTable ScriptableObject to quickly edit the values
/// given for a skill (or state, or count) value, say XP threshold per level
///  - 20    = 5
///  - 50    = 8
///  - 100   = 12
/// </summary>

public class DataSkillValueToValueTable : ScriptableObject
{
    [SerializeField]
    protected List<DataSkillValueToValue>   Table = null;

    // -----

    #region Public Methods

    public float GetValueForSkillValue(float val)
    {
        // Entries must be sorted by ascending SkillValueThreshold: the first threshold at or above
        // val wins.
        for(int i = 0; i < Table.Count; i++)
        {
            if(val <= Table[i].SkillValueThreshold)
                return Table[i].Value;
        }

        TPDebug.LogWarning(string.Format("No entry found for value '{0}' => using the last value of the list.", val), this);
        return Table[Table.Count - 1].Value;
    }

    #endregion
}

[System.Serializable]
public class DataSkillValueToValue
{
    public float    SkillValueThreshold = 1.0f;
    public float    Value               = 0.0f;
}
