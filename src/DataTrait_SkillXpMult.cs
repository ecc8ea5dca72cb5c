/// <summary>
/// Xp of one skill is doubled (positive) or halved.
/// </summary>
public class DataTrait_SkillXpMult : DataTrait
{
	/// <summary>
	/// The skill's asset name; its shown name is looked up with the same prefix that
	/// DataSkill._Name uses.
	/// </summary>
	public readonly string _SkillId;

	public DataTrait_SkillXpMult(bool isPositive, string skillId) : base(isPositive)
	{
		_SkillId = skillId;
	}

	protected override string GetDesc(string resetTag, string colorTag)
	{
		// Laid out like the category trait: the skill's shown name is the second argument, then
		// the skill xp multiplier for the trait's sign is appended in colorTag.
		return string.Format("{0} {1}", Localization.Format(_IsPositive ? Constants.__LOC_TOOLTIP_TRAIT_XP_MULT_UP_SKILL : Constants.__LOC_TOOLTIP_TRAIT_XP_MULT_DOWN_SKILL, resetTag, Localization.Get(Constants.__SKILL_NAME_PREFIX + _SkillId)),
		                     MultDisplay(resetTag, colorTag, _IsPositive ? DataLookup.__TRAITS_SKILLS_XP_POSITIVE_MULTIPLIER : DataLookup.__TRAITS_SKILLS_XP_NEGATIVE_MULTIPLIER));
	}
}
