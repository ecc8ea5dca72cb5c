/*
 * Opens the fire intensity popup, then runs the base action's Execute.
 */
using UnityEngine;

using System.Collections.Generic;

public class CA_OpenFireIntensityPopup : CAction
{
	public override void Execute (List<CharacterEntity> actors)
	{
		CActionEffect.OpenFireIntensityPopup();

		base.Execute(actors);
	}
}
