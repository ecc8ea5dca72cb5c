/*
 * Persistent singleton that handles Google Play Games sign-in and achievement reporting.
 * IsLoggedIn is set by Login's authentication callback and cleared by Logout. MustAutoLogin
 * mirrors the "GPAutoLogin" PlayerPrefs key: it defaults to on, is set again by a successful login
 * and is cleared by an explicit logout so AutoLogin stops trying. After each change, all buttons
 * redraw through GooglePlayBtn.RefreshBtnsDisplay. The static achievement methods pass empty
 * result callbacks, so failures are not seen here.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

using GooglePlayGames;
using UnityEngine.SocialPlatforms.GameCenter;



public class GooglePlayManager : TPSingleton<GooglePlayManager>
{
    #region Properties
    public bool MustAutoLogin { get; protected set; }
    public bool IsLoggedIn { get; protected set; }
    #endregion


    #region Initialization
    protected override void Awake()
    {
        MustAutoLogin = PlayerPrefs.GetInt("GPAutoLogin", 1) == 1; // auto login by default

        // If instance is null, this is the first instance, so we shouldn't delete it.
        if (TPSingleton<GooglePlayManager>.Get() == this)
        {
            // The registered instance survives scene loads, keeping its sign-in state.
            DontDestroyOnLoad(gameObject);
        }
        else if (TPSingleton<GooglePlayManager>.Get() != null)
        {
            // Any other instance removes its own GameObject, leaving the persisted one.
            Destroy(gameObject);
        }
    }
    #endregion


    #region Login and logout
    public void ToggleLogin()
    {
        if (IsLoggedIn)
            Logout();
        else
            Login();
    }


    public void Login()
    {
        Debug.Log("Test Login");


        // Authenticate
        Social.localUser.Authenticate((bool success) =>
        {
            // Runs when authentication finishes, possibly frames later, so IsLoggedIn stays
            // unchanged until then.
            if (success)
            {
                // If the player successfully logs in, record that they did for next time...
                if (!MustAutoLogin)
                {
                    PlayerPrefs.SetInt("GPAutoLogin", 1);
                    PlayerPrefs.Save();
                    MustAutoLogin = true;
                }

                IsLoggedIn = true;
            }
            else
            {
                IsLoggedIn = false;
            }

            // Hides the auto-connect popup opened by AutoLogin after success or failure alike.
            if (TPSingleton<MenuLogic>.Get() != null)
                TPSingleton<MenuLogic>.Get().GooglePlayAutoConnectPopup.SetActive(false);
            GooglePlayBtn.RefreshBtnsDisplay();
        });
    }

    public void AutoLogin()
    {
        // Tries only when the saved preference allows it and no session is active; the popup stays
        // up until Login's callback hides it.
        if(MustAutoLogin && !IsLoggedIn)
        {
            // popup autologin
            if(TPSingleton<MenuLogic>.Get() != null)
            TPSingleton<MenuLogic>.Get().GooglePlayAutoConnectPopup.SetActive(true);
        

            Login();
        }
    }

    public void Logout()
    {
        Debug.Log("Test Logout");


        // Logout
        GooglePlayGames.PlayGamesPlatform.Instance.SignOut();

        // Register in PlayerPrefs that the player logged out, so it will not auto login at next launch
        PlayerPrefs.SetInt("GPAutoLogin", 0);
        PlayerPrefs.Save();

        MustAutoLogin = false;
        IsLoggedIn = false;


        GooglePlayBtn.RefreshBtnsDisplay();
    }
    #endregion



    #region Achievements
    public static void SetAchievementEarned(string achievementName)
    {
        // 100.0 means fully complete in Social.ReportProgress.
        Social.ReportProgress(achievementName, 100.0, (bool success) => { });
    }

    public static void AddAchievementProgress(string achievementName, int progressValue)
    {
        // Adds progressValue to the current steps, unlike SetAchievementProgress, which only
        // raises the steps to at least that value.
        PlayGamesPlatform.Instance.IncrementAchievement(achievementName, progressValue, (bool success) => {
        });
    }

    public static void SetAchievementProgress(string achievementName, int progressValue)
    {
        PlayGamesPlatform.Instance.SetStepsAtLeast(achievementName, progressValue, (bool success) => {
        });
    }

    public void DisplayAchievementPopup()
    {
        Debug.Log("Test DisplayAchievementPopup");
        Social.ShowAchievementsUI();
    }
    #endregion
}
