/*
 * An action that consumes one unit of an item and adds a fixed intensity gain to a target entity
 * before running the base action's Execute.
 */
using UnityEngine;

using System.Collections.Generic;

public class CA_AddToEntityIntensity : CAction
{
	public Entity			Target;
	public string			UsedItemId		= "Wood";
	public float			IntensityGain	= 35f;

	public override void Execute (List<CharacterEntity> actors)
	{
		if(_extendedDebug.Logs)
			TPDebug.Log(string.Format("Used 1 {2} to give {0} {1} more intensity.", IntensityGain, Target._Name, UsedItemId), this);

		// Give item
		CActionEffect.GiveItem(UsedItemId, -1);

		// Add to entity intensity
		CActionEffect.AddToEntityIntensity(Target, IntensityGain);

		base.Execute(actors);
	}

	/// <summary>
	/// Sums each non-null actor's final value for SkillToCheck; an empty list gives 0.
	/// </summary>
	public override float GetValueAfterAction (List<CharacterEntity> actors)
	{
		float value = 0;
		
		for (int i = 0, m = actors.Count; i < m; ++i)
			if (actors[i] != null)
				value += actors[i].GetSkillFinalValue(SkillToCheck.name);
		
		return value;
	}
}
