/*
 * Sends the owning character to the camp entity named by TargetEntityId. If the owner is not a
 * character, it logs an error and stops.
 */
using UnityEngine;

using System.Collections.Generic;

public class CA_SendToCampEntity : CAction
{
	public	string		TargetEntityId	= "FireCampEntity";
	public	bool		ComputeName;

	public override void Execute (List<CharacterEntity> actors)
	{
		CharacterEntity characterEntity = _OwnerEntity as CharacterEntity;

		if (characterEntity == null)
		{
			TPDebug.LogError(string.Format("This action is supposed to be used on CharacterEntities only, but owner ({0}) isn't one! Aborting...", _OwnerEntity), this);
			return;
		}
		
		CActionEffect.SendCharacterToCampEntity(characterEntity, TargetEntityId);

		base.Execute(actors);
	}

	public override string _Name
	{
		get
		{
			// ToUpper applies to the whole formatted string, so the base name is upper-cased too.
			return ComputeName ? string.Format("{0} [{1}]", base._Name, TPSingleton<Logic>.Get().CampRoom.GetCampEntity(TargetEntityId)._Name).ToUpper() : base._Name;
		}
	}
}
