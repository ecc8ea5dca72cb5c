/*
 * Opens the inventory, then runs the base action's Execute.
 */
using UnityEngine;

using System.Collections.Generic;

public class CA_OpenInventory : CAction
{
	public override void Execute (List<CharacterEntity> actors)
	{
		CActionEffect.OpenInventory();

		base.Execute(actors);
	}
}
