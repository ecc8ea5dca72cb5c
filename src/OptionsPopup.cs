using UnityEngine;

/// <summary>
/// In-game options: the main menu's options content (volumes, display mode, resolution, language,
/// tutorial skipping), an OptionsPanelAnimatorEvents on the popup's object, shown as a popup.
/// </summary>
public class OptionsPopup : ScalingPopup
{
    #region External references
    [SerializeField] protected OptionsPanelAnimatorEvents _options = null;
    #endregion

    #region PopUp
    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();

        _options.SetContent();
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
