/// <summary>
/// The state's increases (stateUp) or decreases are multiplied while awake.
/// </summary>
public class DataTrait_StateMult : DataTrait
{
	public readonly string	_StateId;
	public readonly bool	_StateUp;

	public DataTrait_StateMult(bool isPositive, string stateId, bool stateUp) : base(isPositive)
	{
		_StateId = stateId;
		_StateUp = stateUp;
	}

	/// <summary>
	/// The sense is inverted here: a positive trait always takes the MULT_DOWN constant of its
	/// pair, whether it touches increases or decreases, and a negative one takes MULT_UP.
	/// </summary>
	public float _Mult
	{
		get
		{
			if (_StateUp)
				return _IsPositive ? DataLookup.__TRAITS_STATES_UP_MULT_DOWN : DataLookup.__TRAITS_STATES_UP_MULT_UP;
			return _IsPositive ? DataLookup.__TRAITS_STATES_DOWN_MULT_DOWN : DataLookup.__TRAITS_STATES_DOWN_MULT_UP;
		}
	}

	protected override string GetDesc(string resetTag, string colorTag)
	{
		// Matches _Mult: a positive trait reads as slower increases or quicker decreases, and the
		// state's name from DataLookup fills the second argument.
		string key = _StateUp ? (_IsPositive ? Constants.__LOC_TOOLTIP_TRAIT_STATE_INCREASE_SLOWER : Constants.__LOC_TOOLTIP_TRAIT_STATE_INCREASE_QUICKER)
		                      : (_IsPositive ? Constants.__LOC_TOOLTIP_TRAIT_STATE_DECREASE_QUICKER : Constants.__LOC_TOOLTIP_TRAIT_STATE_DECREASE_SLOWER);
		return string.Format("{0} {1}", Localization.Format(key, resetTag, DataLookup.GetStateName(_StateId)), MultDisplay(resetTag, colorTag, _Mult));
	}
}
