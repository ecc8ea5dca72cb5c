/*
 * A UI button that either toggles Google Play sign-in or opens the achievements list, chosen by
 * btnType. Each button adds itself to a shared static list in Awake and removes itself in
 * OnDestroy, so GooglePlayManager can call RefreshBtnsDisplay after a login or logout and every
 * live button redraws from IsLoggedIn. The manager is fetched in Start, so clicks and redraws
 * before then do nothing.
 */
using System.Collections.Generic;
using UnityEngine;



public class GooglePlayBtn : MonoBehaviour
{
    #region Members
    public E_GOOGLE_PLAY_BTN btnType;

    /// <summary>
    /// Shared by all buttons and created by the first Awake; as a static it lasts across scene
    /// loads, so OnDestroy must remove each button.
    /// </summary>
    public static List<GooglePlayBtn> _activeInstances;
    public UILabel Lbl;
    public UILabel LblLogout;

    public Texture TexLogin;
    public Texture TexLogout;

    protected GooglePlayManager _gpm;
    protected UITexture _uiTexture;
    #endregion


    #region Initialization
    private void Awake()
    {
        if(_activeInstances == null)
        {
            _activeInstances = new List<GooglePlayBtn>();
        }

        _activeInstances.Add(this);
        _uiTexture = GetComponent<UITexture>();
    }


    private void Start()
    {
        _gpm = TPSingleton<GooglePlayManager>.Get();
        if (_gpm != null)
        {
            // The display is skipped when there is no manager, as UpdateBtnDisplay does.
            UpdateBtnDisplay();
        }
    }
    #endregion


    public void ClickOnGPBtn()
    {
        if (_gpm == null)
            return;

        switch (btnType)
        {
            case E_GOOGLE_PLAY_BTN.Login:

                // One button does both actions, based on the current sign-in state.
                if (_gpm.IsLoggedIn)
                {
                    _gpm.Logout();
                }
                else
                {
                    _gpm.Login();
                }

                break;
            case E_GOOGLE_PLAY_BTN.DisplayAchivement:

                // Signed out, a click does nothing; this button is normally hidden in that state
                // anyway.
                if (_gpm.IsLoggedIn)
                {
                    _gpm.DisplayAchievementPopup();
                }

                break;
        }
    }

    public void UpdateBtnDisplay()
    {
        // Before Start, or with no manager, there is no sign-in state to show.
        if (_gpm == null)
            return;

        switch (btnType)
        {
            case E_GOOGLE_PLAY_BTN.Login:

                if (_gpm.IsLoggedIn)
                {
                    // Shows only the label for the action a click will perform, and swaps the
                    // texture when both it and a UITexture exist.
                    LblLogout.gameObject.SetActive(true);
                    Lbl.gameObject.SetActive(false);

                    if(TexLogout != null && _uiTexture != null)
                    {
                        _uiTexture.mainTexture = TexLogout;
                    }
                }
                else
                {
                    LblLogout.gameObject.SetActive(false);
                    Lbl.gameObject.SetActive(true);

                    if (TexLogin != null && _uiTexture != null)
                    {
                        _uiTexture.mainTexture = TexLogin;
                    }
                }

                break;
            case E_GOOGLE_PLAY_BTN.DisplayAchivement:

                if (_gpm.IsLoggedIn)
                {
                    // Hiding the whole GameObject keeps the button in _activeInstances, so a later
                    // refresh after login can turn it back on.
                    this.gameObject.SetActive(true);
                    Lbl.gameObject.SetActive(true);
                }
                else
                {
                    this.gameObject.SetActive(false);
                }

                break;
        }
    }

    void OnDestroy()
    {
        if(_activeInstances != null)
        _activeInstances.Remove(this);
    }



    public static void RefreshBtnsDisplay()
    {
        if (_activeInstances == null)
            return;

        foreach (var item in _activeInstances)
        {
            item.UpdateBtnDisplay();
        }
    }
}
