using System;
using System.Collections.Generic;
using UnityEngine;

public class DataEvent {
	// Loc id (used also for effects list, so don't change)
	private readonly string _locId;
	// Chance for it to trigger
	public readonly float _ChancesToOccur;
	// List of normal choices
	public readonly List<DataEC_Standard> _Choices;
	// Bonus choice, when one of its traits is met 
	public readonly DataEC_Trait _BonusChoice;
	// Optional event sprite name
	public readonly string _OptionalEventSprite;

	public DataEvent(string locId, float chancesToOccur, List<DataEC_Standard> choices, DataEC_Trait bonusChoice, string optionalEventSprite = null) {
		_locId = locId;
		// Chance is kept in [0,1]; 0 still occurs when Random.value returns exactly 0.
		_ChancesToOccur = Mathf.Clamp01(chancesToOccur); // force in case of error in csv file
		_Choices = choices;
		_BonusChoice = bonusChoice;
		_OptionalEventSprite = optionalEventSprite;
	}

	public bool DoesOccur {
		get {
			// Rolls afresh on every read, so each access can give a different result.
			return UnityEngine.Random.value <= _ChancesToOccur;
		}
	}

	// Loc based
	public string _Name {
		get {
			return Localization.Get(_locId + "_NAME");
		}
	}

	public string _Desc {
		get {
			return Localization.Get(_locId + "_DESC");
		}
	}

	public static string GetAssociatedEffectsListId(string eventId) {
		// Example: "EVT_X" maps to "EVT_X_EFFECTS"; renaming a loc id breaks this link.
		return eventId + "_EFFECTS";
	}

	public static DataUsableItemEffectList GetAssociatedEvent(string eventId) {
		return DataLookup.GetEffectsList(GetAssociatedEffectsListId(eventId));	
	}
}
