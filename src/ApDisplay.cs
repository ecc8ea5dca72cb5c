using UnityEngine;

/// <summary>
/// Shows a character's action points, which come from the Agility skill through a value table.
/// </summary>
public class ApDisplay : TPBehavior
{
    [SerializeField]
    protected DataSkillValueToValueTable _apsForAgilitySkillValue;
    [SerializeField]
    protected UILabel _valueLbl;

    public void SetValue(CharacterEntity character)
    {
        float aps = _apsForAgilitySkillValue.GetValueForSkillValue(character.GetSkillFinalValue(Constants.__SKILL_ID_AGILITY));
        _valueLbl.text = Mathf.RoundToInt(aps).ToString();
    }
}
