/// <summary>
/// Water supplies gained or lost.
/// </summary>
public class DLE_WaterSuppliesOffset : DynamicLogEntry
{
	protected readonly int _offset;

	public DLE_WaterSuppliesOffset(Entity entity, int offset) : base(entity)
	{
		_offset = offset;
	}

	public override string _Text {
		get {
			// The signed offset, then the localized water supplies label; a negative offset is a
			// loss.
			return string.Format("{0} {1}", Signed(_offset), Localization.Get(Constants.__LOC_WATER_SUPPLIES));
		}
	}
}
