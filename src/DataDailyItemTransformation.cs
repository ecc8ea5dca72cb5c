/// <summary>
/// Each night this share of the stock of _ItemId turns into _TransformedItemId (food spoiling).
/// </summary>
public class DataDailyItemTransformation
{
	public readonly string	_ItemId;
	public readonly string	_TransformedItemId;
	public readonly float	_Percentage;

	public DataDailyItemTransformation(string itemId, string transformedItemId, float percentage)
	{
		_ItemId = itemId;
		_TransformedItemId = transformedItemId;
		_Percentage = percentage;
	}
}
