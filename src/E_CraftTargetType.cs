// What finishing a craft gives: a Flag sets the game flag _TargetId (a camp building appears), an Item gives one unit of _TargetId.
public enum E_CraftTargetType
{
	Flag,
	Item
}
