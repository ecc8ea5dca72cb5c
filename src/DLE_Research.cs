/// <summary>
/// Research progress on the current tier, shown over the library; a finished tier names the
/// craftable it unlocks.
/// </summary>
public class DLE_Research : DynamicLogEntry
{
	protected readonly int _researchIndex;
	protected readonly float _before;
	protected readonly float _after;
	protected readonly float _difficulty;

	public DLE_Research(Entity library, float before, float after, float difficulty) : base(library)
	{
		// Made before Crafting moves on to the next tier.
		_researchIndex = TPSingleton<Crafting>.Get()._CurrentResearchIndex;
		_before = before;
		_after = after;
		_difficulty = difficulty;
	}

	public override string _Text {
		get {
			if(_after >= _difficulty) {
				return string.Format("{0} {1}", Localization.Get(Constants.__RESEARCH_COMPLETE_PREFIX), DataLookup._craftableItems[_researchIndex]._Name);
			}
			return string.Format("{0} {1}", Localization.Get(Constants.__LOC_RESEARCH), Progress(_before, _after, _difficulty));
		}
	}
}
