using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/**
 * [Singleton] Log of what actions and nights did: text lines for the result popups and dynamic
 * entries played over the HUD.
 */
public class EffectsLog : TPSingleton<EffectsLog>
{
	/// <summary>
	/// Seconds an entry takes when the dynamic log is played one entry after the other.
	/// </summary>
	public const float __DLE_DURATION = 1f;

	#region Inspector
	[SerializeField]
	protected GameObject _skipModeFeedbackGO;
	/// <summary>
	/// Outside camp: where the acting character stands, the stealth check, the fight sign and the
	/// monsters (each named after its monster id).
	/// </summary>
	[SerializeField]
	protected Transform _outsideCampCharacterSpotTR;
	[SerializeField]
	protected StealthSkillCheck _stealthSkillCheck;
	[SerializeField]
	protected MonsterAttackSignAnim _monsterAttackSign;
	[SerializeField]
	protected MonsterAnim[] _monsterAnims;
	#endregion

	/* Text log */
	protected readonly List<string> _entries = new List<string>();

	/* Dynamic log */
	protected readonly List<DynamicLogEntry> _dynamicLog = new List<DynamicLogEntry>();
	protected readonly List<DynamicLogEntry> _backupDynamicLog = new List<DynamicLogEntry>();
	protected bool _skipMode;
	protected int _nbEntriesPlaying;

	public bool _IsPlayingDLE { get; protected set; }
	public bool _DisplayingActionResultOutsideCamp { get; protected set; }
	public Uni2DSprite _CharacterTargetSprt { get; protected set; }


	#region Text log
	public void AddEntry(string entry)
	{
		_entries.Add(entry);
	}

	public void AddEmptyLine()
	{
		_entries.Add(string.Empty);
	}

	public void Flush()
	{
		_entries.Clear();
	}

	/// <summary>
	/// The lines as one text, without the empty lines at its start and end.
	/// </summary>
	public string _Text {
		get {
			return string.Join("\n", _entries.ToArray()).Trim('\n');
		}
	}

	public bool _IsEmpty {
		get {
			return _entries.TrueForAll(string.IsNullOrEmpty);
		}
	}
	#endregion


	#region Dynamic log
	public void AddDynamicLogEntry(DynamicLogEntry entry)
	{
		_dynamicLog.Add(entry);
	}

	public void FlushDynamicLog()
	{
		_dynamicLog.Clear();
		_backupDynamicLog.Clear();
	}

	/// <summary>
	/// Keeps the current entries aside for the sequenced display; flush also empties the log.
	/// </summary>
	public void BackupDynamicLog(bool flush)
	{
		_backupDynamicLog.AddRange(_dynamicLog);
		if(flush) {
			_dynamicLog.Clear();
		}
	}

	/// <summary>
	/// Plays the current entries, then empties the log (entries added meanwhile are played too).
	/// One after the other, each taking duration; or all at once over duration, stacked above
	/// their entity. lastOfSequence ends the skip mode the player may have set.
	/// </summary>
	public IEnumerator DisplayCurrentDynamicLog(bool lastOfSequence, bool simultaneous = false, float duration = __DLE_DURATION)
	{
		_IsPlayingDLE = true;

		for(int i = 0; i < _dynamicLog.Count; i++) {
			int stackIndex = 0;
			for(int j = 0; simultaneous && j < i; j++) {
				if(_dynamicLog[j]._Entity == _dynamicLog[i]._Entity) stackIndex++;
			}
			StartCoroutine(PlayEntry(_dynamicLog[i], _skipMode ? 0f : duration, stackIndex));
			while(!simultaneous && _nbEntriesPlaying > 0) {
				yield return null;
			}
		}
		while(_nbEntriesPlaying > 0) {
			yield return null;
		}
		_dynamicLog.Clear();

		if(lastOfSequence) {
			_skipMode = false;
			if(_skipModeFeedbackGO != null) _skipModeFeedbackGO.SetActive(false);
		}
		_IsPlayingDLE = false;
	}

	protected IEnumerator PlayEntry(DynamicLogEntry entry, float duration, int stackIndex)
	{
		_nbEntriesPlaying++;
		yield return StartCoroutine(entry.Play(duration, stackIndex));
		_nbEntriesPlaying--;
	}

	/// <summary>
	/// Tells the player that the log about to play can be skipped (Logic: Enter).
	/// </summary>
	public void DisplayDynamicLogCanBeSetToSkipModeFeedback()
	{
		if(_skipModeFeedbackGO != null && !_skipMode) _skipModeFeedbackGO.SetActive(true);
	}

	/// <summary>
	/// The entries not yet shown play at once, up to the end of the sequence.
	/// </summary>
	public void SetDynamicLogToSkipMode()
	{
		_skipMode = true;
		if(_skipModeFeedbackGO != null) _skipModeFeedbackGO.SetActive(false);
	}
	#endregion


	#region Action result outside camp
	/// <summary>
	/// The sequenced result of an action done in an explored room: the actor appears, its stealth
	/// check, the fight if it failed, the dynamic log (the fight's part first), then the
	/// SequencedActionResultPopup with the text log.
	/// </summary>
	public IEnumerator DisplayCActionResultOutsideCamp(CharacterEntity actor, bool fightOccurs, string monsterId, float initialStealthSkillVal)
	{
		_DisplayingActionResultOutsideCamp = true;
		TPSingleton<Logic>.Get().EnableHUD(false);

		GameObject actorGO = (GameObject)Instantiate(actor.PosesGOs[TPHelpers.EnumAsIndex(E_CharacterPose.Standing)]);
		actorGO.transform.parent = _outsideCampCharacterSpotTR;
		actorGO.transform.localPosition = Vector3.zero;
		actorGO.transform.localScale = Vector3.one;
		// Only shown: clicks go through it.
		actorGO.GetComponent<Collider2D>().enabled = false;
		_CharacterTargetSprt = actorGO.GetComponent<Uni2DSprite>();
		yield return StartCoroutine(CharacterEntity.ActivateAndFadeInUni2DSprite(_CharacterTargetSprt));

		// A negative value: no stealth check was made.
		if(initialStealthSkillVal >= 0f) {
			_stealthSkillCheck.CurrentActor = actor;
			_stealthSkillCheck.DataSkillCheck = new DataSkillCheck("Stealth", TPSingleton<DayManager>.Get()._MonsterAttackDifficulty, DataLookup.__MONSTERATTACK_STEALTHCHECK_DIFFICULTY_SUCCESS_ODDS_BOUNDARIES);
			_stealthSkillCheck.StealthSkillCheckSuccessful = !fightOccurs;
			_stealthSkillCheck.gameObject.SetActive(true);
			yield return StartCoroutine(_stealthSkillCheck.Play());
			_stealthSkillCheck.gameObject.SetActive(false);
		}

		if(fightOccurs) {
			_monsterAttackSign.gameObject.SetActive(true);
			yield return StartCoroutine(_monsterAttackSign.Play());
			_monsterAttackSign.gameObject.SetActive(false);

			MonsterAnim monster = System.Array.Find(_monsterAnims, m => m.name == monsterId);
			if(monster == null && _monsterAnims.Length > 0) monster = _monsterAnims[0];
			if(monster != null) {
				monster.gameObject.SetActive(true);
				yield return StartCoroutine(monster.Play());
				monster.gameObject.SetActive(false);
			}
		}

		_dynamicLog.InsertRange(0, _backupDynamicLog);
		_backupDynamicLog.Clear();
		yield return StartCoroutine(DisplayCurrentDynamicLog(true));

		yield return StartCoroutine(CharacterEntity.FadeOutUni2DSprite(_CharacterTargetSprt, true));
		_CharacterTargetSprt = null;

		SequencedActionResultPopup popup = TPSingleton<Logic>.Get().SequencedActionResultPopup;
		if(!_IsEmpty) {
			popup.DescLbl.text = string.IsNullOrEmpty(popup.DescLbl.text) ? _Text : popup.DescLbl.text + "\n\n" + _Text;
		}
		popup.OkBtn.gameObject.SetActive(true);
		popup.Display();
		while(popup.Visible) {
			yield return null;
		}

		_DisplayingActionResultOutsideCamp = false;
		// Entities killed meanwhile waited for the end of the display.
		TPSingleton<Logic>.Get().CurrentRoom.ExecutePendingKills();
		TPSingleton<Logic>.Get().EnableHUD(true);
	}
	#endregion
}
