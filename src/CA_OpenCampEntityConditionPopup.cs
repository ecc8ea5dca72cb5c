using UnityEngine;

using System.Collections.Generic;

public class CA_OpenCampEntityConditionPopup : CAction
{
	public override void Execute (List<CharacterEntity> actors)
	{
		// Open corresponding camp entity condition popup
		CActionEffect.CA_OpenCampEntityConditionPopup(_OwnerEntity.name);

		base.Execute(actors);
	}
}
