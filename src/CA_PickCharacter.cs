/*
 * Picks the owning character and names the action after that character.
 */
using UnityEngine;

using System.Collections.Generic;

public class CA_PickCharacter : CAction
{
	public override void Execute (List<CharacterEntity> actors)
	{
		// Character-only action
		if (_OwnerEntity is CharacterEntity)
			(_OwnerEntity as CharacterEntity).PickCharacter();

		base.Execute(actors);
	}

	/// <summary>
	/// Non-character owners get an empty name. Characters get the base name plus their upper-cased
	/// name in brackets.
	/// </summary>
	public override string _Name
	{
		get
		{
			if (_OwnerEntity is CharacterEntity)
				return string.Format("{0} [{1}]", base._Name, (_OwnerEntity as CharacterEntity).Name.ToUpper());
			return string.Empty;
		}
	}
}
