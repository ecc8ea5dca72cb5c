/// <summary>
/// Craft progress of a craftable, shown over the workshop; a finished craft names it.
/// </summary>
public class DLE_Crafting : DynamicLogEntry
{
	/// <summary>
	/// Index into DataLookup._craftableItems, read both for the finished item's name and for the
	/// icon.
	/// </summary>
	protected readonly int _index;
	protected readonly float _before;
	protected readonly float _after;
	protected readonly float _difficulty;

	public DLE_Crafting(Entity workshop, int index, float before, float after, float difficulty) : base(workshop)
	{
		_index = index;
		_before = before;
		_after = after;
		_difficulty = difficulty;
	}

	public override string _Text {
		get {
			// A craft counts as finished once the progress after this step reaches the difficulty.
			// For example, difficulty 25 with _after 25 names the item, while _after 24 shows
			// progress from _before.
			if(_after >= _difficulty) {
				return string.Format("{0} {1}", Localization.Get(Constants.__CRAFTING_COMPLETE_PREFIX), DataLookup._craftableItems[_index]._Name);
			}
			return string.Format("{0} {1}", Localization.Get(Constants.__LOC_CRAFTING), Progress(_before, _after, _difficulty));
		}
	}

	/// <summary>
	/// The icon is the craftable's sprite, whether the craft is in progress or finished.
	/// </summary>
	public override string _IconSpriteName {
		get {
			return DataLookup._craftableItems[_index]._SpriteName;
		}
	}
}
