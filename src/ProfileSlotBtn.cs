/*
 * One profile slot in the menu. It shows the profile's latest save (day, survivors, quest,
 * timestamp) or an empty state, and mirrors the menu's selected profile through its toggle, fire
 * icon and arrow. Turning the toggle on updates MenuLogic's selected profile and, in Continue
 * mode, shows or hides the saves panel. Clicking in NewGame mode starts a game on this slot,
 * asking for confirmation first when the profile already exists. The labels are rebuilt whenever
 * the language changes.
 */
using UnityEngine;

[RequireComponent(typeof(UIToggle))]
[RequireComponent(typeof(UIButton))]
public class ProfileSlotBtn : TPBehavior 
{
	// ########################################
	// Private properties -----------------------
	// ########################################
	
	// References
	private UIButton _btn = null;
	private UIToggle _toggle = null;
	
	// ########################################
	// Protected properties
	// ########################################
	
	// References
	[SerializeField]
	protected int _profileIndex = 0;
	
	[SerializeField]
	protected UILabel _gameInfoLbl = null;
	
	[SerializeField]
	protected UILabel _questLbl = null;
	
	[SerializeField]
	protected UILabel _timeStampLbl = null;

	[SerializeField]
	protected GameObject _infoContainerGO = null;
	
	[SerializeField]
	protected GameObject _emptyContainerGO = null;

	[SerializeField]
	protected GameObject _arrowSprtGO = null;

	[SerializeField]
	protected GameObject _fireIconSprtGO = null;

	
	// ########################################
	// Exposed properties - lang debug
	// ########################################
	
	
	[System.Serializable]
	public class ProfileSlotBtnDebug
	{
	}

	public ProfileSlotBtnDebug CustomDebug;
	
	// ########################################
	// MonoBehaviour functions
	// ########################################
	
	//! Awake
	protected override void Awake()
	{
		base.Awake();
		
		_btn = GetComponent<UIButton>();
		_toggle = GetComponent<UIToggle>();
	}
	
	//! Start
	protected override void Start()
	{
		base.Start();
	}
	
	// Update
	protected override void Update()
	{	
		base.Update();
	}
	
	//! OnEnable
	protected override void OnEnable()
	{
		base.OnEnable();
	}

	//! OnDisable
	protected override void OnDisable()
	{
		base.OnDisable();
	}
	
	// ########################################
	// Public functions
	// ########################################

	public void SetContent()
	{
		// ProfileExist also makes this profile the save manager's current one.
		bool doesProfileExist = TPSingleton<MenuSaveManager>.Get().ProfileExist(_profileIndex);
				
		_infoContainerGO.SetActive(doesProfileExist);

		if(doesProfileExist)
		{
			// The result is null when no save name in the folder can be parsed. In that case the
			// labels keep their previous text.
			SaveSlotData lastestSaveSlotData = TPSingleton<MenuSaveManager>.Get().LatestSave(_profileIndex);

			if (lastestSaveSlotData != null)
			{
				_gameInfoLbl.text = string.Format(Localization.Get("Day#AndSurvivors#"), lastestSaveSlotData._Days, lastestSaveSlotData._Survivors);
				_questLbl.text = Localization.Get(DataLookup.GetQuestDescId(lastestSaveSlotData._QuestId));
				PrepareClampedLabelWithDots(_questLbl);
				_timeStampLbl.text = lastestSaveSlotData._Timestamp;
			}
		}
		
		_emptyContainerGO.SetActive(!doesProfileExist);

		// An empty slot stays clickable only in NewGame mode, where it can receive a new game.
		_btn.isEnabled = doesProfileExist || TPSingleton<MenuLogic>.Get().MenuState == MenuLogic.E_MenuState.NewGame;

		_toggle.value = (TPSingleton<MenuLogic>.Get().SelectedProfile == _profileIndex);
		_fireIconSprtGO.SetActive(_toggle.value);
		_arrowSprtGO.SetActive(_toggle.value);
	}

	public void OnValueChanged()
	{
		if(_toggle.value && (TPSingleton<MenuLogic>.Get().SelectedProfile != _profileIndex))
		{
			// A value of -1 means no profile was selected before this change.
			bool hadAProfileSelected = (TPSingleton<MenuLogic>.Get().SelectedProfile != -1);
			
			TPSingleton<MenuLogic>.Get().SelectedProfile = _profileIndex;
			
			if(TPSingleton<MenuLogic>.Get().MenuState == MenuLogic.E_MenuState.Continue)
			{
				// Switching from another profile hides the saves panel, while a first pick shows
				// it.
				if(hadAProfileSelected)
				{
					TPSingleton<MenuLogic>.Get().HideSlotsMenuSavesPanel();
				}
				else
				{
					TPSingleton<MenuLogic>.Get().ShowSlotsMenuSavesPanel();
				}
			}
		}

		// Even if it is the current selected profile, we refresh its display
		TPSingleton<MenuLogic>.Get().SlotsScreenPanelAnimatorEvents.SetContent();
	}

	private void PrepareClampedLabelWithDots(UILabel label)
	{
		string textToTruncate = label.text;
		label.UpdateNGUIText();
		// Example: a 40-character text with an offset of 5 loses 8 characters (5 + 3) and gets
		// "..." appended, giving 35. The clamp keeps the cut inside the string, so a 4-character
		// text with offset 3 becomes just "...".
		int charsToTruncate = NGUIText.CalculateOffsetToFit(textToTruncate);
		if (charsToTruncate > 0)
		{
			// i.e. : if num chars to truncate > 0, we remove them, minus a certain amount of chars which will
			//      always be the same number of invisible chars to add into the truncated string (e.g. "...")
			label.text = textToTruncate.Substring(0, textToTruncate.Length 
			                                      - Mathf.Clamp(charsToTruncate + 3, 0, textToTruncate.Length)) + "...";
		}
	}

	public void OnClicked()
	{
		if(TPSingleton<MenuLogic>.Get().MenuState == MenuLogic.E_MenuState.NewGame)
		{
			TPSingleton<MenuLogic>.Get().SelectedProfile = _profileIndex;
			
			if(!TPSingleton<MenuSaveManager>.Get().ProfileExist(_profileIndex))
			{
				// -2 is passed as the checkpoint for a new game.
				// MenuSaveManager.DeleteCheckpointsSuperiorTo handles that value by deleting the
				// whole profile.
				TPSingleton<MenuLogic>.Get().StartGame(-2);
			}
			else
			{
				// An existing profile would be replaced, so the confirmation panel receives the
				// same -2.
				TPSingleton<MenuLogic>.Get().ShowConfirmationPanel(MenuLogic.E_MenuState.ConfirmNewGame, -2);
			}
		}
	}

	private void OnLocalize()
	{
		// Refresh content each time the language changes.
		SetContent();
	}
	
	// ########################################
	// Protected functions
	// ########################################
	
	//! Debug input
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}

}
