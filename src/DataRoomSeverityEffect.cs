/// <summary>
/// What a room's severity implies: the range of exploration it needs.
/// </summary>
public class DataRoomSeverityEffect
{
	public readonly float	_ExplorationNeededMin;
	public readonly float	_ExplorationNeededMax;

	public DataRoomSeverityEffect(float explorationNeededMin, float explorationNeededMax)
	{
		_ExplorationNeededMin = explorationNeededMin;
		_ExplorationNeededMax = explorationNeededMax;
	}
}
