/// <summary>
/// Character level xp is doubled (positive) or halved.
/// </summary>
public class DataTrait_CharacterXpMult : DataTrait
{
	public DataTrait_CharacterXpMult(bool isPositive) : base(isPositive) { }

	protected override string GetDesc(string resetTag, string colorTag)
	{
		// The localized text gets the reset tag and an empty second argument, as there is no
		// subject to name; MultDisplay then appends the positive or negative character xp
		// multiplier in colorTag.
		return string.Format("{0} {1}", Localization.Format(_IsPositive ? Constants.__LOC_TOOLTIP_TRAIT_XP_MULT_UP_CHAR_LVL : Constants.__LOC_TOOLTIP_TRAIT_XP_MULT_DOWN_CHAR_LVL, resetTag, string.Empty),
		                     MultDisplay(resetTag, colorTag, _IsPositive ? DataLookup.__TRAITS_CHARACTERS_XP_POSITIVE_MULTIPLIER : DataLookup.__TRAITS_CHARACTERS_XP_NEGATIVE_MULTIPLIER));
	}
}
