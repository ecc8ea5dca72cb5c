/// <summary>
/// An inventory item; its texts are localized from its id.
/// </summary>
public class DataItem
{
	public readonly string		_Id;
	public readonly E_ItemType	_Type;
	public readonly string		_SpriteName;

	public DataItem(string id, E_ItemType type, string spriteName = null)
	{
		_Id = id;
		_Type = type;
		// The sprite shares the id unless given, as the dragged food sprite does.
		_SpriteName = spriteName ?? id;
	}

	public string _Name			{ get { return Localization.Get(Constants.__ITEM_NAME_PREFIX + _Id); } }
	public string _Description	{ get { return Localization.Get(Constants.__ITEM_DESC_PREFIX + _Id); } }
	public string _Effects		{ get { return Localization.Get(Constants.__ITEM_EFFECTS_PREFIX + _Id); } }
}
