/*
 * Combines conditions with a logical AND. A null list counts as met, and checking stops at the
 * first unmet condition.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataConditionList {
	protected readonly List<DataCondition> _conditions;

	public DataConditionList(List<DataCondition> conditions) {
		_conditions = conditions;
	}

	public bool AreConditionsMet() {
		// No conditions: always met
		if(_conditions == null)
			return true;

		for(int i = 0; i < _conditions.Count; ++i) {
			if(! _conditions[i].IsConditionMet())
				return false;
		}
		return true;
	}
}
