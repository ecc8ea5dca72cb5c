/*
 * Runs the options panel, which shows music and sound volume, display mode, resolution, language
 * and the tutorial-skip setting, and changes each one through left and right button handlers. Each
 * handler changes the setting on SoundManager, DisplayManager, Localization or PlayerPrefs and
 * then refreshes only the matching label. SetContent refreshes every label, both on Show and on
 * OnLocalize. Show and Hide swap the Animator triggers and play a swipe sound.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class OptionsPanelAnimatorEvents : TPBehavior
{
	[SerializeField] protected UILabel _musicVolumeLbl = null;
	[SerializeField] protected UILabel _sfxVolumeLbl = null;

	[SerializeField] protected UILabel _displayModeLbl = null;

	[SerializeField] protected UILabel _resolutionsLbl = null;
	[SerializeField] protected UIButton _resolutionsLeftBtn = null;
	[SerializeField] protected UIButton _resolutionsRightBtn = null;

	[SerializeField] protected UILabel _languageLbl = null;

	[SerializeField] protected UILabel _skipTutoLbl = null;
	[SerializeField] protected UIButton _skipTutoLeftBtn = null;
	[SerializeField] protected UIButton _skipTutoRightBtn = null;
	[SerializeField] protected UIPlaySound _playSoundSwipe = null;
	
	private Animator _animator = null;
	
	
	protected override void Awake()
	{
		base.Awake();
		_animator = GetComponent<Animator>();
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

	
	public void SetContent()
	{
		UpdateMusicVolumeDisplay();
		UpdateSfxVolumeDisplay();
		UpdateDisplayModeDisplay();
		UpdateResolutionDisplay();
		UpdateLanguageDisplay();
		UpdateSkipTutoDisplay();
	}
	
	private void UpdateMusicVolumeDisplay()
	{
		// The volume is scaled by 10 and rounded, so 0.7 shows as 7.
		_musicVolumeLbl.text = Mathf.RoundToInt(TPSingleton<SoundManager>.Get().MusicVolume*10f).ToString();
	}
	
	private void UpdateSfxVolumeDisplay()
	{
		_sfxVolumeLbl.text = Mathf.RoundToInt(TPSingleton<SoundManager>.Get().SfxVolume*10f).ToString();
	}
	
	private void UpdateDisplayModeDisplay()
	{
		// The label key is built from the enum name, for example
		// DisplayMode_FullscreenLetterboxed.
		_displayModeLbl.text = Localization.Get("DisplayMode_" + TPSingleton<DisplayManager>.Get().DisplayMode.ToString());
		// In letterboxed fullscreen the resolution cannot be changed, so both arrows are disabled
		// and the resolution label is drawn at half alpha with its RGB kept.
		bool isInteractive = (TPSingleton<DisplayManager>.Get().DisplayMode != DisplayManager.E_DisplayMode.FullscreenLetterboxed);
		_resolutionsLeftBtn.isEnabled = isInteractive;
		_resolutionsRightBtn.isEnabled = isInteractive;
		_resolutionsLbl.color = new Color(_resolutionsLbl.color.r, _resolutionsLbl.color.g, _resolutionsLbl.color.b, isInteractive? 1f:0.5f);
	}
	
	private void UpdateResolutionDisplay()
	{
		_resolutionsLbl.text = string.Format("{0}x{1}", TPSingleton<DisplayManager>.Get()._ChosenResolution.width, TPSingleton<DisplayManager>.Get()._ChosenResolution.height);
	}

	private void UpdateLanguageDisplay()
	{
		_languageLbl.text = Localization.language;
	}

	private void UpdateSkipTutoDisplay()
	{
		// A missing key reads as 0, which shows as No.
		_skipTutoLbl.text = Localization.Get(PlayerPrefs.GetInt("SkipTuto",0) == 1 ? "Yes":"No");
		// The arrows work only once SkipTuto has been stored. Until then they stay disabled and
		// the label is half transparent.
		bool exist = PlayerPrefs.HasKey("SkipTuto");
		_skipTutoLeftBtn.isEnabled = exist;
		_skipTutoRightBtn.isEnabled = exist;
		_skipTutoLbl.color = new Color(_skipTutoLbl.color.r, _skipTutoLbl.color.g, _skipTutoLbl.color.b, exist? 1f:0.5f);
	}

	public bool _IsVisible
	{
		get
		{
			return (_animator.GetCurrentAnimatorStateInfo(0).IsName("Show"));
		}
	}
	
	
	public void OnMusicVolumeLeftBtnClicked()
	{
		// The label is refreshed by reading the value back from SoundManager, not from this delta.
		TPSingleton<SoundManager>.Get().MusicVolume -= 0.1f;
		UpdateMusicVolumeDisplay();
	}

	public void OnMusicVolumeRightBtnClicked()
	{
		TPSingleton<SoundManager>.Get().MusicVolume += 0.1f;
		UpdateMusicVolumeDisplay();
	}

	public void OnSfxVolumeLeftBtnClicked()
	{
		TPSingleton<SoundManager>.Get().SfxVolume -= 0.1f;
		UpdateSfxVolumeDisplay();
	}

	public void OnSfxVolumeRightBtnClicked()
	{
		TPSingleton<SoundManager>.Get().SfxVolume += 0.1f;
		UpdateSfxVolumeDisplay();
	}

	public void OnDisplayModeLeftBtnClicked()
	{
		TPSingleton<DisplayManager>.Get().PreviousDisplayMode();
		UpdateDisplayModeDisplay();
	}

	public void OnDisplayModeRightBtnClicked()
	{
		TPSingleton<DisplayManager>.Get().NextDisplayMode();
		UpdateDisplayModeDisplay();
	}

	public void OnResolutionLeftBtnClicked()
	{
		TPSingleton<DisplayManager>.Get().PreviousResolution();
		UpdateResolutionDisplay();
	}

	public void OnResolutionRightBtnClicked()
	{
		TPSingleton<DisplayManager>.Get().NextResolution();
		UpdateResolutionDisplay();
	}

	public void OnLanguageLeftBtnClicked()
	{
		// Without a language list there is nothing to cycle through.
		if (Localization.knownLanguages == null || Localization.knownLanguages.Length == 0)
			return;
		
		// FindIndex returns -1 when the current language is not in the list. The decrement then
		// gives -2, which wraps to the last entry.
		int index = System.Array.FindIndex<string>(Localization.knownLanguages, delegate (string lang) { return (lang == Localization.language);});
		if (--index < 0)
		{
			index = Localization.knownLanguages.Length-1;
		}
		// No label refresh happens here. The label is updated through OnLocalize, which NGUI sends
		// after a language change.
		Localization.language = Localization.knownLanguages[index];
	}

	public void OnLanguageRightBtnClicked()
	{
		if (Localization.knownLanguages == null || Localization.knownLanguages.Length == 0)
			return;
		
		int index = System.Array.FindIndex<string>(Localization.knownLanguages, delegate (string lang) { return (lang == Localization.language);});
		// From -1 (language not found) the increment gives 0, the first entry. With three
		// languages, index 2 becomes 3 and wraps to 0.
		if (++index >= Localization.knownLanguages.Length)
		{
			index = 0;
		}
		Localization.language = Localization.knownLanguages[index];
	}

	public void OnSkipTutoLeftBtnClicked()
	{
		// Both arrows toggle the same way: 0 becomes 1, and any other stored value becomes 0.
		int skipTuto = PlayerPrefs.GetInt("SkipTuto",0);
		if (skipTuto == 0)
		{
			skipTuto = 1;
		}
		else
		{
			skipTuto = 0;
		}
		PlayerPrefs.SetInt("SkipTuto", skipTuto);
		UpdateSkipTutoDisplay();
	}

	public void OnSkipTutoRightBtnClicked()
	{
		int skipTuto = PlayerPrefs.GetInt("SkipTuto",0);
		if (skipTuto == 0)
		{
			skipTuto = 1;
		}
		else
		{
			skipTuto = 0;
		}
		PlayerPrefs.SetInt("SkipTuto", skipTuto);
		UpdateSkipTutoDisplay();
	}

	void OnLocalize()
	{
		SetContent();
	}

	public void ShowMainMenuNow()
	{
		// This acts only when MenuLogic is already in its Main state, so a call at any other time
		// does nothing.
		if (TPSingleton<MenuLogic>.Get().MenuState == MenuLogic.E_MenuState.Main)
		{
			TPSingleton<MenuLogic>.Get().ShowMainMenu();
		}
	}
	
}
