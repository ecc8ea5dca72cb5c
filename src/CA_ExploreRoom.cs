/*
 * Advances a room's exploration by the actors' combined skill plus their relationship score, and
 * shows a map-icon result popup.
 */
using UnityEngine;

using System.Collections.Generic;

public class CA_ExploreRoom : CAction
{
	#region Constants

	private const string ActionResultSpritename = "HUD_btMap";

	#endregion

	public Room		Target;

	public override void Execute (List<CharacterEntity> actors)
	{
		// Passes the new total rather than the gain, because GetValueAfterAction already includes
		// the room's current explored value.
		CActionEffect.ExploreRoom(Target, GetValueAfterAction(actors));
		
		base.Execute(actors);
	}
	
	public override float GetValueBeforeAction ()
	{
		return Target.ExploredValue;
	}

	public override float GetValueAfterAction (List<CharacterEntity> actors)
	{
		float value = 0;
		
		// Get value from actors skillcheck values
		for (int i = 0, m = actors.Count; i < m; ++i)
			if (actors[i] != null)
				value += actors[i].GetSkillFinalValue(SkillToCheck.name);

		// Add value from interactions between actors
		value += CharacterEntity.GetTotalRelationshipScore(actors);

		return value + GetValueBeforeAction();
	}

	public override float GetValuePercentageBeforeAction ()
	{
		return Target._ExploredValuePercentage;
	}

	public override float GetValuePercentageAfterAction (List<CharacterEntity> actors)
	{
		// Caps the result at 100. With 40 explored, actors adding 30 and 50 needed, 70 / 50 * 100
		// = 140, which is shown as 100.
		return Mathf.Min(GetValueAfterAction(actors) / Target._ExplorationNeededValue * 100f, 100);
	}

	protected override void PrepareActionResultPopup()
	{
		TPSingleton<Logic>.Get().ActionResultPopup.PrepareForOther(ActionResultSpritename, Name, Description);
	}
}
