using UnityEngine;

/// <summary>
/// Base event choice: localized text plus a fixed next event, with no skill check.
/// </summary>
public abstract class DataEventChoice {
	// Loc based, don't use this field directly, use _Text
	protected readonly string _locId;
	// What will appear when this event is done. Can be changed using GetNextEventId.
	protected readonly string _nextEventId;

	public DataEventChoice(string locId, string nextEventId) {
		_locId = locId;
		_nextEventId = nextEventId;
	}

	public string _Text {
		get {
			return Localization.Get(_locId);
		}
	}

	// Fail or not, for usual events, will return the next event via callback
	// Will also send back the skillcheck data when needed
	public virtual string GetNextEventId(CharacterEntity actor, out EventPopup.SkillCheckDisplayData skillcheckDisplayData) {
		// Out parameter must be assigned; null means no skill check was made.
		skillcheckDisplayData = null;
		return _nextEventId;
	}
}

// Standard event choice (anything but bonus choices = choices triggered automatically).
// If a skillcheck is defined: will go to the failEventId, else it will go to nextEventid
public class DataEC_Standard : DataEventChoice {
	/// <summary>
	/// When null, the choice always leads to _nextEventId and _failEventId is unused.
	/// </summary>
	public readonly DataSkillCheck _SkillCheck;
	protected readonly string _failEventId;

	public DataEC_Standard(string text, string nextEventId, DataSkillCheck skillCheck, string failEventId) : base(text, nextEventId) {
		_SkillCheck = skillCheck;
		_failEventId = failEventId;
	}
	
	public override string GetNextEventId(CharacterEntity actor, out EventPopup.SkillCheckDisplayData skillcheckDisplayData) {
		// No skill check, just go to next event id
		if(_SkillCheck == null) {
			skillcheckDisplayData = null;
			return _nextEventId;
		}

		// Has a skill check, take care of it
		skillcheckDisplayData = new EventPopup.SkillCheckDisplayData();
		skillcheckDisplayData.DataSkillCheck = _SkillCheck;
		// The check is rolled once here and stored, so the displayed result matches the path
		// taken.
		skillcheckDisplayData.IsSuccessful = _SkillCheck.SkillCheck(actor);
		// Success goes to _nextEventId, failure to _failEventId.
		return skillcheckDisplayData.IsSuccessful ? _nextEventId : _failEventId;
	}
}

// This is for the bonus choice event: if any of the character having the trait is part
// of the event, this bonus choice will appear above all other choices.
public class DataEC_Trait : DataEventChoice {
	/// <summary>
	/// The trait whose presence among the event's characters makes this bonus choice appear; it
	/// uses the base next-event behaviour with no skill check.
	/// </summary>
	public readonly string _TraitId;

	public DataEC_Trait(string text, string nextEventId, string traitId) : base(text, nextEventId) {
		_TraitId = traitId;
	}
}
