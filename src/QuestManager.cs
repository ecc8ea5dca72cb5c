using UnityEngine;
using System.Collections;

/**
 * [Singleton] The quest chain: the tutorials, then the main quests. Each quest opens with its
 * TutoPopup; the game validates its flag and the chain moves on to the next one.
 */
public class QuestManager : TPSingleton<QuestManager>
{
	/// <summary>
	/// In the order the game reaches them. The stations' tutorials (plane to workshop) are done by
	/// reading their popup; the others are validated where the game tests their id.
	/// </summary>
	protected static readonly string[] __QUESTS = {
		"TUTO_PLANE",
		"TUTO_LIBRARY",
		"TUTO_EXPLORATION",
		"TUTO_CRAFT",
		"TUTO_WORKSHOP",
		"TUTO_NEXT",
		"TUTO_NEW_CRAFT",
		"TUTO_WATER",
		"TUTO_FIRECAMP",
		"TUTO_ITEMS",
		"TUTO_MAP",
		"TUTO_NIGHT",
		"TUTO_FOOD",
		"TUTO_FIRE_INTENSITY",

		"Q001"
	};
	protected static readonly string[] __POPUP_ONLY_QUESTS = { "TUTO_PLANE", "TUTO_LIBRARY", "TUTO_EXPLORATION", "TUTO_WORKSHOP" };
	/// <summary>
	/// The first tutorial that advances time; those before it keep the button hidden, those after
	/// it need time to pass (research, nights).
	/// </summary>
	protected const string __FIRST_ADVANCE_TIME_QUEST = "TUTO_NEXT";
	protected const string __TUTO_PREFIX = "TUTO_";

	[SerializeField]
	protected SetQuestText _questText;

	protected int _currentQuestIndex;
	protected bool _isLoaded;
	protected bool _currentQuestFlagValidated;
	protected bool _changingQuest;


	#region Public Methods
	public override void Init()
	{
		base.Init();

		// A new game skips the tutorials when the player asked so in the options.
		if(!_isLoaded && PlayerPrefs.GetInt(Constants.__PLAYER_PREF_TUTO_SKIP, 0) == 1) {
			_currentQuestIndex = _FirstMainQuestIndex;
		}
		_currentQuestFlagValidated = false;
		RefreshQuestText();
	}

	public void Load(int currentQuestIndex)
	{
		_currentQuestIndex = Mathf.Clamp(currentQuestIndex, 0, __QUESTS.Length);
		_isLoaded = true;
	}

	public void DisplayFirstQuest()
	{
		RefreshQuestText();
		if(!_IsChainComplete) {
			TPSingleton<Logic>.Get().TutoPopup.Display(_CurrentQuestId);
		}
	}

	/// <summary>
	/// The current quest is done; the next one follows, once the result and event popups are
	/// closed when waitForResultPopups.
	/// </summary>
	public void ValidateCurrentQuestFlag(bool waitForResultPopups = false)
	{
		if(_IsChainComplete || _currentQuestFlagValidated) {
			return;
		}
		_currentQuestFlagValidated = true;
		_questText.PlayCheckSfx();

		StartCoroutine(ChangeQuest(waitForResultPopups));
	}

	/// <summary>
	/// Goes on with the chain after a popup: closing a tutorial (fromEvent false) completes a quest
	/// that is only that popup; a quest already validated moves on.
	/// </summary>
	public void ExecuteQuestChangeTransition(bool fromEvent)
	{
		if(_IsChainComplete) {
			return;
		}
		if(!fromEvent && System.Array.IndexOf(__POPUP_ONLY_QUESTS, _CurrentQuestId) >= 0) {
			_currentQuestFlagValidated = true;
		}
		if(_currentQuestFlagValidated) {
			StartCoroutine(ChangeQuest(fromEvent));
		}
	}
	#endregion


	#region Getters / Setters
	public int _CurrentQuestIndex {
		get {
			return _currentQuestIndex;
		}
	}

	/// <summary>
	/// Once the chain is complete, the last quest stays shown.
	/// </summary>
	public string _CurrentQuestId {
		get {
			return __QUESTS[Mathf.Min(_currentQuestIndex, __QUESTS.Length - 1)];
		}
	}

	/// <summary>
	/// The localization key of the quest's text.
	/// </summary>
	public string _CurrentQuestText {
		get {
			return DataLookup.GetQuestDescId(_CurrentQuestId);
		}
	}

	public bool _IsCurrentQuestTuto {
		get {
			return !_IsChainComplete && _CurrentQuestId.StartsWith(__TUTO_PREFIX);
		}
	}

	public bool _ShouldAdvanceTimeBtnBeUnlocked {
		get {
			return !_IsCurrentQuestTuto || _currentQuestIndex >= System.Array.IndexOf(__QUESTS, __FIRST_ADVANCE_TIME_QUEST);
		}
	}

	public bool _IsChainComplete {
		get {
			return _currentQuestIndex >= __QUESTS.Length;
		}
	}

	protected int _FirstMainQuestIndex {
		get {
			int i = 0;
			while(i < __QUESTS.Length && __QUESTS[i].StartsWith(__TUTO_PREFIX)) i++;
			return i;
		}
	}
	#endregion


	#region Quest change
	protected IEnumerator ChangeQuest(bool waitForResultPopups)
	{
		if(_changingQuest) {
			yield break;
		}
		_changingQuest = true;

		// The next tutorial never covers the popup in front, nor a result the player is reading.
		Logic logic = TPSingleton<Logic>.Get();
		while(logic.TutoPopup.Visible
		      || (waitForResultPopups && (logic.ActionResultPopup.Visible || logic.SequencedActionResultPopup.Visible || logic.EventPopup.Visible))) {
			yield return null;
		}

		_currentQuestIndex++;
		_currentQuestFlagValidated = false;
		_changingQuest = false;

		// Finishing the tutorial once lets the options skip it.
		if(_currentQuestIndex == _FirstMainQuestIndex && !PlayerPrefs.HasKey(Constants.__PLAYER_PREF_TUTO_SKIP)) {
			PlayerPrefs.SetInt(Constants.__PLAYER_PREF_TUTO_SKIP, 0);
		}

		if(_IsChainComplete) {
			yield break;
		}
		_questText.PlaySwipeSfx();
		RefreshQuestText();
		logic.TutoPopup.Display(_CurrentQuestId);
	}

	protected void RefreshQuestText()
	{
		_questText.SetText();
		_questText.SetSignText();
	}
	#endregion
}
