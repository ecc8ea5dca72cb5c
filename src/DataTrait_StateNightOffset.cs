/// <summary>
/// The state goes down (positive) or up (negative) every night.
/// </summary>
public class DataTrait_StateNightOffset : DataTrait
{
	public readonly string _StateId;

	public DataTrait_StateNightOffset(bool isPositive, string stateId) : base(isPositive)
	{
		_StateId = stateId;
	}

	protected override string GetDesc(string resetTag, string colorTag)
	{
		// Unlike the other traits, colorTag goes inside the localized text rather than into a
		// MultDisplay suffix; both bounds of the overnight range go in as rounded absolute values,
		// y before x, and only the key depends on the sign.
		return Localization.Format(_IsPositive ? Constants.__LOC_TOOLTIP_TRAIT_STATE_DECREASE_EVERYNIGHT : Constants.__LOC_TOOLTIP_TRAIT_STATE_INCREASE_EVERYNIGHT,
		                           resetTag, colorTag,
		                           UnityEngine.Mathf.Round(UnityEngine.Mathf.Abs(DataLookup.__TRAITS_OVERNIGHT_DECREASE_RANGE.y)),
		                           UnityEngine.Mathf.Round(UnityEngine.Mathf.Abs(DataLookup.__TRAITS_OVERNIGHT_DECREASE_RANGE.x)),
		                           DataLookup.GetStateName(_StateId));
	}
}
