/// <summary>
/// A quantity of one item, in the inventory, a save or a recipe.
/// </summary>
[System.Serializable]
public class DataInventoryEntry
{
	public string	ItemId;
	public int		Quantity;

	public DataInventoryEntry() { }

	public DataInventoryEntry(string itemId, int quantity)
	{
		ItemId = itemId;
		Quantity = quantity;
	}
}
