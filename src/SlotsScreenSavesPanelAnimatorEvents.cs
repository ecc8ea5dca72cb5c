/*
 * Builds and animates the panel that lists the saves of the profile selected in MenuLogic.
 * SetContent empties the checkpoint grid and points MenuSaveManager at the selected profile. For
 * each save id it then fills the fixed current-save button or adds a checkpoint button from the
 * prefab, and finally lays out the grid and scroll view again. Show rebuilds the list before
 * triggering its animation. ShowNow shows it only in the Continue state with a profile chosen.
 * Awake picks the Animator controller by aspect ratio, as the slots panel does.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class SlotsScreenSavesPanelAnimatorEvents : TPBehavior
{
	[SerializeField] protected GameObject _checkpointsBtnsPrefab = null;
	[SerializeField] protected SaveSlotBtn _currentSaveBtnb = null;
	[SerializeField] protected UIScrollView _checkpointsBtnsScrollView = null;
	[SerializeField] protected UIGrid _checkpointsBtnsGrid = null;
	[SerializeField] protected UIPlaySound _playSoundSwipe = null;
	
	public RuntimeAnimatorController _defaultAnimator;
	public RuntimeAnimatorController _4_3AspectRatioAnimator;

	private Animator _animator = null;

	
	protected override void Awake()
	{
		base.Awake();
		_animator = GetComponent<Animator>();
		
		if (Camera.main.aspect.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) == "1.33")
		{
			if (_4_3AspectRatioAnimator != null)
			{
				_animator.runtimeAnimatorController = _4_3AspectRatioAnimator;
			}
		}
		else 
		{
			if (_defaultAnimator != null)
			{
				_animator.runtimeAnimatorController = _defaultAnimator;
			}
		}
	}
	
	
	protected override void Start()
	{
		base.Start();
	}
	

	protected override void Update()
	{
		base.Update();
	}
	
	
	protected override void OnEnable()
	{
		base.OnEnable();
	}
	
	
	protected override void OnDisable()
	{
		base.OnDisable();
	}

	
	public void SetContent()
	{
		// The loop ends only because each destroyed child leaves the grid's children at once,
		// which lets GetChild(0) reach the next one.
		while (_checkpointsBtnsGrid.transform.childCount > 0)
		{
			NGUITools.Destroy(_checkpointsBtnsGrid.transform.GetChild(0).gameObject);
		}
		// The profile must be set before _ProfileSavesIds is read, so that it lists this profile's
		// saves.
		TPSingleton<MenuSaveManager>.Get().SetProfileId(TPSingleton<MenuLogic>.Get().SelectedProfile);
		string[] savesIds = TPSingleton<MenuSaveManager>.Get()._ProfileSavesIds;
		// The array is sorted before any buttons are created, so the grid order follows
		// MenuSaveManager's comparer.
		System.Array.Sort(savesIds, MenuSaveManager.InvertedAlphaNumercialSort);

		SaveSlotBtn checkpointBtn;
		int checkpointIndex;
		bool currentSaveFound = false;
		for (int i=0; i<savesIds.Length; ++i)
		{
			if (string.IsNullOrEmpty(savesIds[i])) continue;

			// Index -1 marks the current, non-checkpoint save, which goes to the fixed button
			// instead of the grid. Ids that match neither form are skipped.
			if (TPSingleton<MenuSaveManager>.Get().IsIdForSaveFile(savesIds[i], -1))
			{
				_currentSaveBtnb.SetContent(-1, TPSingleton<MenuLogic>.Get().SelectedProfile, false);
				currentSaveFound = true;
			}
			else if (TPSingleton<MenuSaveManager>.Get().GetCheckpointIndexFromSaveName(savesIds[i], out checkpointIndex))
			{
				checkpointBtn = NGUITools.AddChild(_checkpointsBtnsGrid.gameObject, _checkpointsBtnsPrefab).GetComponentInChildren<SaveSlotBtn>();
				checkpointBtn.SetContent(checkpointIndex, TPSingleton<MenuLogic>.Get().SelectedProfile, false);
			}
		}
		// When the ids hold no current save, the fixed button is still set, with its last argument
		// true.
		if (!currentSaveFound)
		{
			_currentSaveBtnb.SetContent(-1, TPSingleton<MenuLogic>.Get().SelectedProfile, true);
		}
		// Once the children have changed, Reposition lays them out and ResetPosition scrolls back
		// to the start.
		_checkpointsBtnsGrid.Reposition();
		_checkpointsBtnsScrollView.ResetPosition();
	}

	public void Show()
	{
		SetContent();
		_animator.ResetTrigger("Hide");
		_animator.SetTrigger("Show");
		_playSoundSwipe.Play();
	}

	public void Hide()
	{
		_animator.ResetTrigger("Show");
		_animator.SetTrigger("Hide");
		_playSoundSwipe.Play();
	}

	public void ShowNow()
	{
		if (TPSingleton<MenuLogic>.Get().MenuState == MenuLogic.E_MenuState.Continue
		    && TPSingleton<MenuLogic>.Get().SelectedProfile != -1)
		{
			Show();
		}
	}
}
