/*
 * Gives a random quantity of an item, scaled up by the actors' summed skill.
 */
using UnityEngine;

using System.Collections.Generic;

public class CA_GiveItemRange : CAction
{
	public	string		ItemId;
	public	Vector2		QuantityRange	= new Vector2(1, 2);

	public override void Execute (List<CharacterEntity> actors)
	{
		// Randomize quantity
		int quantity = Random.Range((int)QuantityRange.x, (int)QuantityRange.y + 1);

		// Add flat bonus based on skill check values
		int newQuantity = Mathf.RoundToInt(quantity * (100 + 2f * GetValueAfterAction(actors)) / 100);

		if(_extendedDebug.Logs)
			TPDebug.Log(string.Format("Randomed {0} (Range is {1}-{2}). Final quantity after modifiers is {3}", quantity,
		                                                     						   QuantityRange.x, QuantityRange.y,
		                                                     						   newQuantity), this);

		// Give ingredient
		CActionEffect.GiveItem(ItemId, newQuantity);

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
