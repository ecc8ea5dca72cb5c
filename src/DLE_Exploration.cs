/// <summary>
/// Exploration of a room going up, shown over the camp entity exploring; a room fully explored
/// is announced as a new area.
/// </summary>
public class DLE_Exploration : DynamicLogEntry
{
	protected readonly Room _room;
	protected readonly float _before;
	protected readonly float _after;
	protected readonly int _needed;

	public DLE_Exploration(Room room, float before, float after, int needed, Entity actingEntity) : base(actingEntity)
	{
		_room = room;
		_before = before;
		_after = after;
		_needed = needed;
	}

	public bool _IsComplete {
		get {
			return _after >= _needed;
		}
	}

	public override string _Text {
		get {
			if(_IsComplete) {
				return string.Format("{0}: {1}", Localization.Get(Constants.__LOC_NEW_AREA), Localization.Get(_room.RoomType.ToString()));
			}
			return string.Format("{0} {1}", Localization.Get(_room.RoomType.ToString()), Progress(_before, _after, _needed));
		}
	}

	protected override void PlaySound()
	{
		if(_IsComplete) {
			TPSingleton<SoundManager>.Get().PlayDLENewRoomSound();
		}
		else {
			base.PlaySound();
		}
	}
}
