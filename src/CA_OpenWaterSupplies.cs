/*
 * Opens the water supplies popup, then runs the base action's Execute.
 */
using UnityEngine;

using System.Collections.Generic;

public class CA_OpenWaterSupplies : CAction
{
	public override void Execute (List<CharacterEntity> actors)
	{
		CActionEffect.OpenWaterSuppliesPopup();

		base.Execute(actors);
	}
}
