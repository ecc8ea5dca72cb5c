/*
 * One checkpoint entry in the saves list. SetContent stores the checkpoint and profile, then fills
 * the day, survivors, quest and timestamp labels from MenuSaveManager. When disabled, it shows the
 * empty state and turns the button off instead. A click starts the game directly for the
 * unnumbered save or the latest checkpoint; any older checkpoint goes through a confirmation panel
 * first. The stored indices let a language change rebuild the labels.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UIButton))]
public class SaveSlotBtn : TPBehavior 
{
	// ########################################
	// Private properties -----------------------
	// ########################################
	
	// References
	private UIButton _btn = null;
	
	// ########################################
	// Protected properties
	// ########################################
	
	// References

	[SerializeField]
	protected int _checkpointIndex = -2;

	/// <summary>
	/// -2 means "not set yet" for both indices, and the parameterless SetContent does nothing until
	/// both are assigned.
	/// </summary>
	protected int _profileIndex = -2;

	[SerializeField]
	protected UILabel _dayLbl = null;
	
	[SerializeField]
	protected UILabel _survivorsLbl = null;

	[SerializeField]
	protected UILabel _questLbl = null;
	
	[SerializeField]
	protected UILabel _timeStampLbl = null;
	
	[SerializeField]
	protected GameObject _infoContainerGO = null;
	
	[SerializeField]
	protected GameObject _emptyContainerGO = null;
	
	// ########################################
	// Exposed properties - lang debug
	// ########################################
	
	
	[System.Serializable]
	public class SaveSlotBtnDebug
	{
	}

	public SaveSlotBtnDebug CustomDebug;
	
	// ########################################
	// MonoBehaviour functions
	// ########################################
	
	//! Awake
	protected override void Awake()
	{
		base.Awake();
		
		_btn = GetComponent<UIButton>();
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

	public void SetContent(int checkpointId, int profileIndex, bool disabled = false)
	{
		_checkpointIndex = checkpointId;

		_profileIndex = profileIndex;

		_infoContainerGO.SetActive(!disabled);

		if (!disabled)
		{
			// Passing the profile makes the manager switch to it. IsLatestSave in OnClicked is
			// called without a profile, so it uses whichever profile the manager last switched to.
			SaveSlotData slotData = TPSingleton<MenuSaveManager>.Get().LoadSaveSlotData(_checkpointIndex, _profileIndex);
		
			_dayLbl.text = Localization.Format("Day#_caps", slotData._Days);
			_survivorsLbl.text = Localization.Format("Survivors#", slotData._Survivors);
			_questLbl.text = Localization.Get(DataLookup.GetQuestDescId(slotData._QuestId));
			PrepareClampedLabelWithDots (_questLbl);
			_timeStampLbl.text = slotData._Timestamp;
		}

		_emptyContainerGO.SetActive(disabled);

		_btn.isEnabled = !disabled;
	}
	
	private void SetContent()
	{
		if(_checkpointIndex != -2 && _profileIndex != -2)
		{
			// The container's current visibility is reused as the disabled flag, so a slot keeps
			// its empty or filled state across language changes.
			SetContent(_checkpointIndex, _profileIndex, !_infoContainerGO.activeSelf);
		}
	}
	
	private void PrepareClampedLabelWithDots(UILabel label)
	{
		string textToTruncate = label.text;
		label.UpdateNGUIText();
		// Trims 3 more characters than NGUI's overflow count to make room for "...". The clamp
		// stops the cut at the full text length.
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
		// Checkpoint -1 is the unnumbered save, and it starts without a confirmation.
		if(_checkpointIndex == -1 || TPSingleton<MenuSaveManager>.Get().IsLatestSave(_checkpointIndex))
		{
			TPSingleton<MenuLogic>.Get().StartGame(_checkpointIndex);
		}
		else 
		{
			TPSingleton<MenuLogic>.Get().ShowConfirmationPanel(MenuLogic.E_MenuState.ConfirmLoadCheckpoint, _checkpointIndex);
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
