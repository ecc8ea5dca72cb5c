/*
 * Equips an item on a character and reports the result in a character popup.
 */
using UnityEngine;

using System.Collections.Generic;

public class CA_EquipItem : CAction
{
	public override void Execute (List<CharacterEntity> actors)
	{
		base.Execute(actors);
	}
	
	/// <summary>
	/// Flushes the effects log first so only this equip's results show, then runs the base action
	/// with the target as the sole actor.
	/// </summary>
	public void Execute(CharacterEntity target, string itemId)
	{
		// Reset results
		TPSingleton<EffectsLog>.Get().Flush();
		
		CActionEffect.EquipItem(target, itemId);
		
		this.Execute(new List<CharacterEntity>() {target});
	}

	protected override void PrepareActionResultPopup()
	{
		CharacterEntity character = _OwnerEntity as CharacterEntity;
		if (character != null)
			TPSingleton<Logic>.Get().ActionResultPopup.PrepareForCharacter(character, Name, Description);
		else
			base.PrepareActionResultPopup();
	}
}
