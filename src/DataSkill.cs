using UnityEngine;

/// <summary>
/// A skill definition (asset); its asset name is the skill id, e.g. "Agility".
/// </summary>
public class DataSkill : ScriptableObject
{
	[SerializeField] protected E_SkillCategory				_category;
	[SerializeField] protected E_SkillType					_type;
	[SerializeField] protected DataSkillValueToValueTable	_hiddenBonusTable;			// extra value added to the skill value when acting; none when null
	[SerializeField] protected DataSkillValueToValueTable	_xpThresholdPerLevelTable;	// xp needed to gain a level at a skill value

	public E_SkillCategory	_Category	{ get { return _category; } }
	public E_SkillType		_Type		{ get { return _type; } }
	public string			_Name		{ get { return Localization.Get(Constants.__SKILL_NAME_PREFIX + name); } }

	public float GetHiddenBonusValueForSkillValue(float skillValue)
	{
		return _hiddenBonusTable == null ? 0f : _hiddenBonusTable.GetValueForSkillValue(skillValue);
	}

	public float GetXpThresholdPerLevelForSkillValue(float skillValue)
	{
		return _xpThresholdPerLevelTable.GetValueForSkillValue(skillValue);
	}
}
