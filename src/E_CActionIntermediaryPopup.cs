/// <summary>
/// Popup an action opens; AddAction sets it per action.
/// </summary>
public enum E_CActionIntermediaryPopup
{
	None,
	ActorsChoice,
	Crafting,
	ItemSelection,
	CookWarning
}
