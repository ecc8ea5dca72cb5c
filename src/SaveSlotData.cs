/// <summary>
/// Read-only summary of one save: day count, survivors, quest id and timestamp, all set once by the
/// constructor.
/// </summary>
public class SaveSlotData
{
	public readonly int _Days;
	public readonly int _Survivors;
	public readonly string _QuestId;
	public readonly string _Timestamp;

	public SaveSlotData(int days, int survivors, string questId, string timestamp)
	{
		_Days = days;
		_Survivors = survivors;
		_QuestId = questId;
		_Timestamp = timestamp;
	}
}
