/*
 * Opens the owning character's sheet. If the owner is not a character, it logs an error and
 * returns without running base.Execute.
 */
using UnityEngine;

using System.Collections.Generic;

public class CA_OpenCharacterSheet : CAction
{
	public override void Execute (List<CharacterEntity> actors)
	{
		CharacterEntity characterEntity = _OwnerEntity as CharacterEntity;
		
		if (characterEntity == null)
		{
			TPDebug.LogError(string.Format("This action is supposed to be used on CharacterEntities only, but owner ({0}) isn't one! Aborting...", _OwnerEntity), this);
			return;
		}

		CActionEffect.OpenCharacterSheet(characterEntity);
		
		base.Execute(actors);
	}
}
