/*
 * Cooks one ingredient into 0 to 2 units of a product, with odds of 20 plus the actors' summed
 * skill.
 */
using UnityEngine;
using System.Collections.Generic;

public class CA_Cook : CAction
{
	public string		UsedItemId;
	public string		CreatedItemId;

	public override void Execute (List<CharacterEntity> actors)
	{
		// Calculate odds
		float odds = 20 + GetValueAfterAction(actors);

		// Set quantity
		int randomQuantity = 0;

		// Bonus chance (usually more than 100%)
		if (odds >= 100)
		{
			// Odds of 100 or more give one sure unit, and the excess becomes the chance of a
			// second. Skill 110 gives odds 130: one unit plus a 30% chance of another. Odds of 200
			// or more give 2.
			odds -= 100;
			++randomQuantity;
		}

		// 1 item
		if (Random.value <= odds / 100f)
			++randomQuantity;

		if(_extendedDebug.Logs)
			TPDebug.Log(string.Format("Managed to create {0} {1} out of 1 {2}", randomQuantity, CreatedItemId, UsedItemId), this);

		// Remove ingredients
		CActionEffect.GiveItem(UsedItemId, -1);
		// A failed roll passes 0 here, while the ingredient is still spent.
		CActionEffect.GiveItem(CreatedItemId, randomQuantity);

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
}
