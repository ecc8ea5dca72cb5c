/// <summary>
/// Items gained or lost, shown over the camp entity acting.
/// </summary>
public class DLE_GiveItem : DynamicLogEntry
{
	protected readonly string _itemId;
	protected readonly int _quantity;

	public DLE_GiveItem(Entity actingEntity, string itemId, int quantity) : base(actingEntity)
	{
		_itemId = itemId;
		_quantity = quantity;
	}

	public override string _Text {
		get {
			// A negative quantity is an item lost. The item's localized name is looked up by id
			// each time the text is read.
			return string.Format("{0} {1}", Signed(_quantity), DataLookup.GetItem(_itemId)._Name);
		}
	}

	public override string _IconSpriteName {
		get {
			// The icon is the item's sprite, which is the item's id unless DataItem was given
			// another name.
			return DataLookup.GetItem(_itemId)._SpriteName;
		}
	}

	/// <summary>
	/// The give-item sound plays whatever the quantity's sign.
	/// </summary>
	protected override void PlaySound()
	{
		TPSingleton<SoundManager>.Get().PlayDLEGiveItemSound();
	}
}
