/*
 * Lowers the owning character's Depression state by the actors' summed skill above 50, times a
 * random multiplier. A non-character owner gets an error log and no effect, and the result shows
 * in a character popup.
 */
using UnityEngine;

using System.Collections.Generic;

public class CA_Talk : CAction
{
	public	Vector2	RandomMultiplierRange 	= new Vector2(0.5f, 1);
	
	public override void Execute (List<CharacterEntity> actors)
	{
		CharacterEntity characterEntity = _OwnerEntity as CharacterEntity;
		
		if (characterEntity == null)
		{
			TPDebug.LogError(string.Format("This action is supposed to be used on CharacterEntities only, but owner ({0}) isn't one! Aborting...", _OwnerEntity), this);
			// Returns before base.Execute, so a non-character owner gets no further processing.
			return;
		}
		
		// Randomize relief amount
		float	randomMultiplier	= Random.Range(RandomMultiplierRange.x, RandomMultiplierRange.y);
		// Skill of 50 or less gives no relief. Skill 70 with a multiplier of 0.5 gives
		// RoundToInt(0.5 * 20) = 10.
		int 	relief 				= Mathf.RoundToInt(randomMultiplier * Mathf.Max(0, GetValueAfterAction(actors) - 50));
		
		if(_extendedDebug.Logs)
			TPDebug.Log(string.Format("Randomed {0} (Range is {1}-{2}). Final heal after modifiers is {3}", randomMultiplier,
		                                                     									   RandomMultiplierRange.x, RandomMultiplierRange.y,
		                                                     									   relief), this);
		
		// Relaaaaaaaaaaaaaaax
		CActionEffect.AddToCharacterState(characterEntity, "Depression", -relief, false);
		
		base.Execute(actors);
	}
	
	public override float GetValueAfterAction (List<CharacterEntity> actors)
	{
		float value = 0;
		
		for (int i = 0, m = actors.Count; i < m; ++i)
			if (actors[i] != null)
				value += actors[i].GetSkillFinalValue(SkillToCheck.name);
		
		return value;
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
