/// <summary>
/// Trait discovery xp is doubled (positive) or halved.
/// </summary>
public class DataTrait_TraitXpMult : DataTrait
{
	public DataTrait_TraitXpMult(bool isPositive) : base(isPositive) { }

	protected override string GetDesc(string resetTag, string colorTag)
	{
		// The key has no subject, so its second argument is empty; MultDisplay then appends the
		// positive or negative trait xp multiplier in colorTag.
		return string.Format("{0} {1}", Localization.Format(_IsPositive ? Constants.__LOC_TOOLTIP_TRAIT_XP_MULT_UP_TRAITS : Constants.__LOC_TOOLTIP_TRAIT_XP_MULT_DOWN_TRAITS, resetTag, string.Empty),
		                     MultDisplay(resetTag, colorTag, _IsPositive ? DataLookup.__TRAITS_TRAITS_XP_POSITIVE_MULTIPLIER : DataLookup.__TRAITS_TRAITS_XP_NEGATIVE_MULTIPLIER));
	}
}
