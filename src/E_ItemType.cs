// Usable items are listed by the use item popup, weapons by the equip popup.
public enum E_ItemType
{
	Resource,
	Usable,
	Weapon
}
