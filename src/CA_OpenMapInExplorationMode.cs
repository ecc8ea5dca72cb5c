/*
 * Opens the map in exploration mode, then runs the base Execute.
 */
using UnityEngine;

using System.Collections.Generic;

public class CA_OpenMapInExplorationMode : CAction
{
	public override void Execute (List<CharacterEntity> actors)
	{
		// Open the map
		CActionEffect.OpenMap(true);

		base.Execute(actors);
	}
}
