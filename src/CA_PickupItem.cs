/*
 * Adds a fixed quantity of an item, then calls the base Execute.
 */
using UnityEngine;
using System.Collections.Generic;

public class CA_PickupItem : CAction
{
	public	string		ItemId;
	public	int			Quantity;

	public override void Execute (List<CharacterEntity> actors)
	{
		// Give item
		CActionEffect.GiveItem(ItemId, Quantity);

		base.Execute(actors);
	}
}
