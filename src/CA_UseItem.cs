/*
 * Uses an item on a character and shows a popup for that item.
 */
using UnityEngine;

using System.Collections.Generic;

public class CA_UseItem : CAction
{
	private string _itemId;

	public override void Execute (List<CharacterEntity> actors)
	{
		base.Execute(actors);
	}
	
	/// <summary>
	/// Flushes the effects log, then stores the item id before running the base action so that
	/// PrepareActionResultPopup can name the item.
	/// </summary>
	public void Execute(CharacterEntity target, string itemId)
	{
		// Reset results
		TPSingleton<EffectsLog>.Get().Flush();
		
		_itemId = itemId;
		
		CActionEffect.UseItem(target, itemId);
		
		this.Execute(new List<CharacterEntity>() {target});
	}
	
	protected override void PrepareActionResultPopup()
	{
		CharacterEntity character = _OwnerEntity as CharacterEntity;
		if (character != null)
			TPSingleton<Logic>.Get().ActionResultPopup.PrepareForItemUsed(_itemId, character);
		else
			base.PrepareActionResultPopup();
	}
}
