/// <summary>
/// Kind of test a CAction condition runs on its idToCheck.
/// </summary>
public enum E_CActionConditionType
{
	None,
	Flag,
	CharacterStateValue,
	ItemInInventory
}
