/*
 * Links a Dialoguer dialogue id to an optional list of conditions and a one-shot trigger flag.
 * CanBePlayed needs both the flag and a non-null condition list that passes. Play clears the flag
 * before starting the dialogue, so it cannot be triggered again.
 */
using UnityEngine;

public class DataDialogue {
	public readonly DialoguerDialogues _Id;
	public readonly DataConditionList _ConditionsList;
	public bool CanBeTriggered;

	/// <summary>
	/// Passing a null condition list here means CanBePlayed always returns false for a dialogue
	/// built this way.
	/// </summary>
	public DataDialogue(DialoguerDialogues id) : this(id, null, false) { }

	public DataDialogue(DialoguerDialogues id, DataConditionList conditionsList, bool isImportant) {
		_Id = id;
		_ConditionsList = conditionsList;
		_IsImportant = isImportant;
		CanBeTriggered = true;
	}

	public bool _IsImportant {get; protected set;}

	public bool CanBePlayed() {
		return CanBeTriggered && AreConditionsMet();
	}

	protected bool AreConditionsMet() {
		// This differs from DataConditionList, where a null list counts as met; here a missing
		// list blocks playback.
		return _ConditionsList != null && _ConditionsList.AreConditionsMet();
	}

	public void Play() {
		// Set current dialog id
		CanBeTriggered = false;
		TPSingleton<Logic>.Get().DialogPopup.CurrentDialogId = _Id;
		Dialoguer.StartDialogue(_Id);
	}
}
