using UnityEngine;
using System;
using System.Collections.Generic;

public class DataCharacterTraits : ScriptableObject {

	// List of the potential traits ids this character can have
	[SerializeField] protected List<string> _potentialPositiveTraitsIds = new List<string>();
	[SerializeField] protected List<string> _potentialNegativeTraitsIds = new List<string>();

	// List of remaining traits ids this character doesn't have yet
	protected List<string> _remainingPositiveTraitsIds;
	protected List<string> _remainingNegativeTraitsIds;

	// XP thresholds needed to unlock the next trait
	[SerializeField] private DataSkillValueToValueTable _dataXPThresholdsForTraitLevel;
	
	// List of unlocked traits ids
	public List<string> _TraitsIds {get; protected set;}

	// Current level of Traits XP
	protected float _xp;

	// Setup 
	public void Init(CharacterEntity character) {
		// Working copies of the potential lists, so unlocking removes ids without touching the
		// serialized asset lists shared by every use of this ScriptableObject.
		_remainingPositiveTraitsIds = new List<string>(_potentialPositiveTraitsIds);
		_remainingNegativeTraitsIds = new List<string>(_potentialNegativeTraitsIds);
		_TraitsIds = new List<string>();

		// Load XP earned
		_xp = character._SavedData.TraitsXp;

		// Unlock traits already unlocked before
		if(character._SavedData.UnlockedTraits.Count > 0) {
			// Iterates over a copy because UnlockGivenTrait may remove an invalid id from the
			// saved list and append a replacement while this loop runs.
			List<string> traitsToUnlock = new List<string>(character._SavedData.UnlockedTraits);
			foreach(string traitId in traitsToUnlock)
				UnlockGivenTrait(character, traitId);
		}

		// Unlock traits
		else {
			// Only a character with no saved traits gets starting traits; a non-empty save
			// replaces this roll entirely.
			for(int i = 0; i < character.NbUnlockedTraitsOnStart; ++i)
				UnlockNewRandomTrait(character);
		}
	}


	public int _NbTraits {
		get{
			return _TraitsIds.Count;
		}
	}

	public bool _AllTraitsDiscovered {
		get {
			// Discovery stops at 5 unlocked traits even if ids remain, or earlier when both
			// remaining lists are empty.
			return _NbTraits == DataLookup.__TRAITS_MAX_AMOUNT || (_remainingNegativeTraitsIds.Count == 0 && _remainingPositiveTraitsIds.Count == 0);
		}
	}

	// Unlock one random trait from all the possible trait
	public void UnlockNewRandomTrait(CharacterEntity character) {
		// No more trait left to unlock, return
		if(_AllTraitsDiscovered)
			return;

		// 80% of unlocking positive, 20% of unlocking negative, if all negative have been unlocked, guarantee positive
		string traitId = null;
		// Random.value is in [0,1], so about 80% of rolls pick a positive id; an empty negative
		// list forces the positive branch, and an empty positive list the negative one.
		if(UnityEngine.Random.value <= DataLookup.__TRAITS_CHANCES_TO_BE_POSITIVE && _remainingPositiveTraitsIds.Count > 0 || _remainingNegativeTraitsIds.Count == 0) {
			if(_remainingPositiveTraitsIds.Count > 0) // some could only be negative!
				traitId = _remainingPositiveTraitsIds[UnityEngine.Random.Range(0, _remainingPositiveTraitsIds.Count)];
		}
		else
			traitId = _remainingNegativeTraitsIds[UnityEngine.Random.Range(0, _remainingNegativeTraitsIds.Count)];

		if(!String.IsNullOrEmpty(traitId)) // some traits could be actually missing from the list
			UnlockGivenTrait(character, traitId);
	}

	// Unlock a specific trait
	public void UnlockGivenTrait(CharacterEntity character, string traitId) {
		// No more trait left to unlock, return
		if(_AllTraitsDiscovered)
			return;

		if(!String.IsNullOrEmpty(traitId)) {
			DataTrait dataTrait = DataLookup.GetTrait(traitId);
			// A trait is accepted only if it exists and is still in the remaining list of its own
			// polarity, which also rejects duplicates and ids the character can no longer have.
			if(dataTrait != null && ( ( dataTrait._IsPositive && _remainingPositiveTraitsIds.Contains(traitId) ) ||
				( !dataTrait._IsPositive && _remainingNegativeTraitsIds.Contains(traitId)) ) ) {

				string traitName = DataLookup.GetTraitName(traitId);

				// Remove from list of remaining traits
				if(dataTrait._IsPositive)
					_remainingPositiveTraitsIds.Remove(traitId);
				else
					_remainingNegativeTraitsIds.Remove(traitId);
				// Add to list of unlocked traits
				_TraitsIds.Add(traitId);

				// Log
				if(!TPSingleton<DayManager>.Get()._AdvancingTime)
					TPSingleton<EffectsLog>.Get().AddEntry(Localization.Format("LOG_TraitUnlocked", character._Name, traitName));
				else
					TPSingleton<EffectsLog>.Get().AddDynamicLogEntry(new DLE_TraitDiscovery(character, traitId));

				// Store that info also in the character's saved data
				if(!character._SavedData.UnlockedTraits.Contains(traitId))
					character._SavedData.UnlockedTraits.Add(traitId);
				
				// If that was the last trait to unlock: achievement event
				if(_AllTraitsDiscovered && TPSingleton<GooglePlayAchievements>.Get(true) != null && !TPSingleton<DayManager>.Get()._AdvancingTime)
					TPSingleton<GooglePlayAchievements>.Get().OnCharacterAllTraitsDiscovered();
			}
			else {
				// Invalid ids are dropped from saved data and replaced by a random roll, which can
				// cascade through this method again until a valid trait is found or none remain.
				if(dataTrait == null)
					TPDebug.LogWarning(string.Format("Trait with id {0} not found! Maybe it's been removed entirely from DB. Replacing it with a new random trait.", traitId));
				else
					TPDebug.LogWarning(string.Format("Trait with id {0} not found for {1}! Probably been removed from his possible traits. Replacing it with a new random trait.", traitId, character._Name));

				// Remove it from the saved data and replace it with a new random trait
				if(character._SavedData.UnlockedTraits.Contains(traitId))
					character._SavedData.UnlockedTraits.Remove(traitId);
				// Removing from both lists keeps the id from being rolled again whatever polarity
				// it had.
				_remainingPositiveTraitsIds.Remove(traitId);
				_remainingNegativeTraitsIds.Remove(traitId);
				UnlockNewRandomTrait(character);
			}
		}
	}

	// Add to traits xp
	public void AddToXp(CharacterEntity character, float offset) {
		// All traits discovered, don't increment anymore
		if(_AllTraitsDiscovered)
			return;

		// Threshold for the next trait; with 2 traits unlocked, the table value for 3 is used.
		float threshold = _dataXPThresholdsForTraitLevel.GetValueForSkillValue(_NbTraits + 1);

		// Both modifiers stack: having both traits gives offset * 2 * 0.5, i.e. unchanged.
		if(character.HasTrait("Traits_Xp_Up"))
			offset *= DataLookup.__TRAITS_TRAITS_XP_POSITIVE_MULTIPLIER;
		if(character.HasTrait("Traits_Xp_Down"))
			offset *= DataLookup.__TRAITS_TRAITS_XP_NEGATIVE_MULTIPLIER;

		// Clamping means overflow beyond the threshold is lost, and negative offsets can't push XP
		// below 0.
		_xp = Mathf.Clamp(_xp + offset, 0, threshold);
		// Exact equality works because the clamp yields the threshold itself when reached.
		if(_xp == threshold) {	// Trait unlocked, reset XP
			UnlockNewRandomTrait(character);

			// If all have been discovered, keep max xp!
			if(!_AllTraitsDiscovered)
				_xp = 0;
		}		

		// Save current XP
		character._SavedData.TraitsXp = _xp;
	}
}
