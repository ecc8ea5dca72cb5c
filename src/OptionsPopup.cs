using UnityEngine;

/// <summary>
/// In-game options: the same settings as the main menu's options panel (volumes, display mode,
/// resolution, language, tutorial skipping).
/// </summary>
public class OptionsPopup : ScalingPopup
{
    #region External references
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
    #endregion

    #region Content
    public void SetContent()
    {
        UpdateVolumesDisplay();
        UpdateDisplayModeDisplay();
        UpdateResolutionDisplay();
        _languageLbl.text = Localization.language;
        UpdateSkipTutoDisplay();
    }

    private void UpdateVolumesDisplay()
    {
        // Volumes run from 0 to 1 and are shown in tenths.
        _musicVolumeLbl.text = Mathf.RoundToInt(TPSingleton<SoundManager>.Get().MusicVolume * 10f).ToString();
        _sfxVolumeLbl.text = Mathf.RoundToInt(TPSingleton<SoundManager>.Get().SfxVolume * 10f).ToString();
    }

    private void UpdateDisplayModeDisplay()
    {
        _displayModeLbl.text = Localization.Get("DisplayMode_" + TPSingleton<DisplayManager>.Get().DisplayMode.ToString());
        // No resolution choice in letterboxed fullscreen.
        bool isInteractive = (TPSingleton<DisplayManager>.Get().DisplayMode != DisplayManager.E_DisplayMode.FullscreenLetterboxed);
        _resolutionsLeftBtn.isEnabled = isInteractive;
        _resolutionsRightBtn.isEnabled = isInteractive;
        _resolutionsLbl.alpha = isInteractive ? 1f : 0.5f;
    }

    private void UpdateResolutionDisplay()
    {
        _resolutionsLbl.text = string.Format("{0}x{1}", TPSingleton<DisplayManager>.Get()._ChosenResolution.width, TPSingleton<DisplayManager>.Get()._ChosenResolution.height);
    }

    private void UpdateSkipTutoDisplay()
    {
        _skipTutoLbl.text = Localization.Get(PlayerPrefs.GetInt("SkipTuto", 0) == 1 ? "Yes" : "No");
        // Usable only once the "SkipTuto" key exists.
        bool exist = PlayerPrefs.HasKey("SkipTuto");
        _skipTutoLeftBtn.isEnabled = exist;
        _skipTutoRightBtn.isEnabled = exist;
        _skipTutoLbl.alpha = exist ? 1f : 0.5f;
    }

    // NGUI message sent when the language changes.
    void OnLocalize()
    {
        SetContent();
    }
    #endregion

    #region UI callbacks
    public void OnMusicVolumeLeftBtnClicked() { OffsetVolumes(-0.1f, 0f); }
    public void OnMusicVolumeRightBtnClicked() { OffsetVolumes(0.1f, 0f); }
    public void OnSfxVolumeLeftBtnClicked() { OffsetVolumes(0f, -0.1f); }
    public void OnSfxVolumeRightBtnClicked() { OffsetVolumes(0f, 0.1f); }

    private void OffsetVolumes(float music, float sfx)
    {
        TPSingleton<SoundManager>.Get().MusicVolume += music;
        TPSingleton<SoundManager>.Get().SfxVolume += sfx;
        UpdateVolumesDisplay();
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

    public void OnLanguageLeftBtnClicked() { OffsetLanguage(-1); }
    public void OnLanguageRightBtnClicked() { OffsetLanguage(1); }

    /// <summary>
    /// Cycles through the known languages; the change sends OnLocalize, which refreshes the labels.
    /// </summary>
    private void OffsetLanguage(int offset)
    {
        string[] languages = Localization.knownLanguages;
        if (languages == null || languages.Length == 0)
            return;

        int index = System.Array.IndexOf(languages, Localization.language);
        // An unknown language goes to the first (right) or the last (left) one.
        if (index < 0)
            index = offset > 0 ? -1 : 0;
        Localization.language = languages[(index + offset + languages.Length) % languages.Length];
    }

    // Both arrows toggle the same two-value setting.
    public void OnSkipTutoBtnClicked()
    {
        PlayerPrefs.SetInt("SkipTuto", PlayerPrefs.GetInt("SkipTuto", 0) == 0 ? 1 : 0);
        UpdateSkipTutoDisplay();
    }
    #endregion

    #region PopabstractUp
    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();

        SetContent();
        ParallaxScrollingCam.Get(false).EnableManualScrolling(false, false);
    }

    public override void OnPopupHide()
    {
        base.OnPopupHide();

        ParallaxScrollingCam.Get(false).EnableManualScrolling(true, false);
        PlayerPrefs.Save();
    }
    #endregion
}
