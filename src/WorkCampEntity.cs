using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A camp entity whose action needs something to work on: the workshop a selected recipe, the
/// cooking pot and the meat dryer one of the items they transform. Without it the entity does not
/// act, which WarningPopup warns about.
/// </summary>
public class WorkCampEntity : CampEntity
{
	// Items of which one is needed; none: a recipe must be selected in Crafting.
	[SerializeField]
	protected List<string> _neededItemIds;

	public override bool _NeedsToExecuteAction
	{
		get
		{
			if (!base._NeedsToExecuteAction)
				return false;
			if (_neededItemIds.Count == 0)
				return TPSingleton<Crafting>.Get().CurrentlySelectedCraftableElementIndex != -1;
			return _neededItemIds.Exists(id => TPSingleton<Inventory>.Get().IsItemInInventory(id));
		}
	}
}
