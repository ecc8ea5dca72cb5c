using System.Collections.Generic;

/// <summary>
/// Where a room entity is placed at a new game: how many per severity (index 0 is severity 1),
/// in rooms of the allowed types.
/// </summary>
public class DataEntityDistribution
{
	public readonly List<E_RoomType>	_AllowedRoomTypes;
	public readonly int[]				_AmountPerSeverity;

	public DataEntityDistribution(List<E_RoomType> allowedRoomTypes, int[] amountPerSeverity)
	{
		_AllowedRoomTypes = allowedRoomTypes;
		_AmountPerSeverity = amountPerSeverity;
	}
}
