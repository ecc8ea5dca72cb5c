/*
 * A crafting action that adds nothing beyond the base class's Execute.
 */
using UnityEngine;

using System.Collections.Generic;

public class CA_Craft : CAction
{
	public override void Execute (List<CharacterEntity> actors)
	{
		base.Execute(actors);
	}
}
