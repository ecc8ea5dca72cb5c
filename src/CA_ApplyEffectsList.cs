/*
 * Applies a named effects list to the actors and shows the result popup only when the list was
 * applied, then restores the display flag.
 */
using UnityEngine;

using System.Collections.Generic;

public class CA_ApplyEffectsList : CAction
{
	public	string		EffectsListId;
	
	private	bool		_forceDontShowResults;
	
	protected override void Awake()
	{
		base.Awake();
		// Set once at startup so every later Execute runs with the flag already on.
		_dontAddXpToSkillToCheck = true;
	}
	
	public override void Execute (List<CharacterEntity> actors)
	{
		bool applied = CActionEffect.ApplyEffectsList(actors, EffectsListId);
		bool prev = DoDisplayActionResult;
		// Turns the display off for this run when nothing was applied. Base.Execute reads the
		// flag, and the old value is put back so the next run starts from the configured setting.
		if (DoDisplayActionResult) DoDisplayActionResult = applied;
		
		base.Execute(actors);
		
		if (DoDisplayActionResult != prev) DoDisplayActionResult = prev;
	}
	
	protected override void PrepareActionResultPopup()
	{
		CharacterEntity character = _OwnerEntity as CharacterEntity;
		if (character != null)
			TPSingleton<Logic>.Get().ActionResultPopup.PrepareForCharacter(character, Name, Description);
		else
			base.PrepareActionResultPopup();
	}

	/// <summary>
	/// Always reports 0 before the action.
	/// </summary>
	public override float GetValueBeforeAction ()
	{
		return 0;
	}

	protected override string GetAssociatedEventId()
	{
		return DataUsableItemEffectList.GetAssociatedEventId(EffectsListId);
	}
}
