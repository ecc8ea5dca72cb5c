/// <summary>
/// The others' opinion rises (opinionUp) or drops at another pace: faster rises and slower drops
/// are positive.
/// </summary>
public class DataTrait_OpinionOnMeMult : DataTrait
{
	public readonly bool _OpinionUp;

	public DataTrait_OpinionOnMeMult(bool isPositive, bool opinionUp) : base(isPositive)
	{
		_OpinionUp = opinionUp;
	}

	/// <summary>
	/// Picks one of four multipliers: _OpinionUp chooses the rise or drop pair, and _IsPositive
	/// chooses within that pair, so a positive trait always takes the MULT_UP constant of its pair.
	/// </summary>
	public float _Mult
	{
		get
		{
			if (_OpinionUp)
				return _IsPositive ? DataLookup.__TRAITS_OPINIONS_OF_OTHERS_UP_MULT_UP : DataLookup.__TRAITS_OPINIONS_OF_OTHERS_UP_MULT_DOWN;
			return _IsPositive ? DataLookup.__TRAITS_OPINIONS_OF_OTHERS_DOWN_MULT_UP : DataLookup.__TRAITS_OPINIONS_OF_OTHERS_DOWN_MULT_DOWN;
		}
	}

	protected override string GetDesc(string resetTag, string colorTag)
	{
		// The key follows the same two flags as _Mult, which keeps the text matched to the number
		// shown: a positive trait reads quicker for rises but slower for drops.
		string key = _OpinionUp ? (_IsPositive ? Constants.__LOC_TOOLTIP_TRAIT_OPINION_INCREASE_QUICKER : Constants.__LOC_TOOLTIP_TRAIT_OPINION_INCREASE_SLOWER)
		                        : (_IsPositive ? Constants.__LOC_TOOLTIP_TRAIT_OPINION_DECREASE_SLOWER : Constants.__LOC_TOOLTIP_TRAIT_OPINION_DECREASE_QUICKER);
		return string.Format("{0} {1}", Localization.Format(key, resetTag, string.Empty), MultDisplay(resetTag, colorTag, _Mult));
	}
}
