/// <summary>
/// Xp of the skills of a category is doubled (positive) or halved.
/// </summary>
public class DataTrait_SkillCategoryXpMult : DataTrait
{
	/// <summary>
	/// A localization key: GetDesc passes it to Localization.Get as it is, with no prefix.
	/// </summary>
	public readonly string _SkillCategory;

	public DataTrait_SkillCategoryXpMult(bool isPositive, string skillCategory) : base(isPositive)
	{
		_SkillCategory = skillCategory;
	}

	protected override string GetDesc(string resetTag, string colorTag)
	{
		// The translated category name fills the localized text's second argument; the multiplier
		// that follows is the same skill xp pair the single-skill trait uses.
		return string.Format("{0} {1}", Localization.Format(_IsPositive ? Constants.__LOC_TOOLTIP_TRAIT_XP_MULT_UP_SKILLCAT : Constants.__LOC_TOOLTIP_TRAIT_XP_MULT_DOWN_SKILLCAT, resetTag, Localization.Get(_SkillCategory)),
		                     MultDisplay(resetTag, colorTag, _IsPositive ? DataLookup.__TRAITS_SKILLS_XP_POSITIVE_MULTIPLIER : DataLookup.__TRAITS_SKILLS_XP_NEGATIVE_MULTIPLIER));
	}
}
