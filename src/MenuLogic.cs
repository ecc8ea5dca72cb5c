using System;
using UnityEngine;

/// <summary>
/// Title-screen controller: drives panel show/hide through MenuState and writes the PlayerPrefs
/// keys the loading screen reads to pick the scene, profile and checkpoint.
/// </summary>
public class MenuLogic : TPSingleton<MenuLogic> 
{
	// Properties..........................................................................
	public enum E_MenuState
	{
		Main = 0,
		NewGame = 1,
		Continue = 2,
		Credits = 3,
		Options = 4,
		/// <summary>
		/// Confirm states have no explicit values, so they follow on as 5 and 6.
		/// </summary>
		ConfirmNewGame,
		ConfirmLoadCheckpoint
	}
	public Animator BgCamAnimator = null;
	public MainMenuScreenPanelAnimatorEvents MainMenuScreenPanelAnimatorEvents = null;
	public SlotsScreenPanelAnimatorEvents SlotsScreenPanelAnimatorEvents = null;
	public SlotsScreenSavesPanelAnimatorEvents SlotsScreenSavesPanelAnimatorEvents = null;
	public ConfirmationPanelAnimatorEvents ConfirmationPanelAnimatorEvents = null;
	public OptionsPanelAnimatorEvents OptionsPanelAnimatorEvents = null;
	public UIButton QuitBtn = null;
	public GameObject GooglePlayAutoConnectPopup = null;

	// menu states
	public E_MenuState MenuState = E_MenuState.Main;
	/// <summary>
	/// -1 means no slot highlighted; set in Awake and whenever the slots screen opens without a
	/// valid saved profile.
	/// </summary>
	public int SelectedProfile { get; set; } // used for the slots list (where a slot is highlighted)
	/// <summary>
	/// Stored by ShowConfirmationPanel so the OK button can pass it to StartGame.
	/// </summary>
	public int CheckpointIndex { get; set; } // used for the confirmation popup

	// DEBUG.........................................................................................
	[Serializable]
	public class MenuLogicDebug
	{
		
	}
	public MenuLogicDebug CustomDebug;
	// DEBUG.........................................................................................
	

	// Methods..............................................................................
	//------------------------------- MonoBehaviour functions ---------------------------------
	protected override void Awake()
	{
		base.Awake();

		// reset runtime infos
		SelectedProfile = -1;

		// Flag indicating we are coming from the menu screen
		PlayerPrefs.SetInt("ComingFromMenu", 1);

		// initialise GooglePlay
		GooglePlayManager googlePlayManager = TPSingleton<GooglePlayManager>.Get(false);
		
		// hide the google play auto connect popup
		GooglePlayAutoConnectPopup.SetActive(false);

		// activate google play system
		GooglePlayGames.PlayGamesPlatform.Activate();
	}

	protected override void Start()
	{
		base.Start();

		CameraFade.StartAlphaFade(Color.black, true, 0.5f, 0f, OnScreenFadeInFinish);
    }

	protected override void Update()
	{
		base.Update();

		// DEBUG delay switch
		if(Input.GetKeyDown(KeyCode.Pause))
		{
			TPDebug.ToggleAllInputs();
		}
		// DEBUG delay switch

		// Back button in menus
		if(Input.GetKeyDown(KeyCode.Escape))        
		{
			// Back is tried innermost first: confirmation, then slots, then options or main; each
			// handled level returns so one press closes only one panel.
			if(MenuState == E_MenuState.ConfirmLoadCheckpoint || MenuState == E_MenuState.ConfirmNewGame)
			{
				// The _IsVisible checks keep Back from acting while a panel is still animating in
				// or already hidden.
				if(ConfirmationPanelAnimatorEvents._IsVisible)
				{
					OnBackFromConfirmationScreenButtonClicked();
					return;
				}
			}
			
			if(MenuState == E_MenuState.Continue || MenuState == E_MenuState.NewGame)
			{
				if(SlotsScreenPanelAnimatorEvents._IsVisible)
				{
					OnBackFromSlotsScreenButtonClicked();
					return;
				}
			}
			
			if(MenuState == E_MenuState.Options)
			{
				if(OptionsPanelAnimatorEvents._IsVisible)
				{
					OnBackFromOptionsScreenButtonClicked();
				}
			}			
			else if(MenuState == E_MenuState.Main)
			{
				if(MainMenuScreenPanelAnimatorEvents._IsVisible)
				{
				    // Back on the visible main menu quits the application.
				    OnQuitButtonClicked();
				}
			}
		}      
	}

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	// Blurs the Background using a new Camera above the othe one which see the background only.
	public void BlurBG()
	{
		// Clearing the opposite trigger first stops a queued Blur/UnBlur firing after the newer
		// request.
		BgCamAnimator.ResetTrigger("UnBlur"); 
		BgCamAnimator.SetTrigger("Blur");
	}

	public void UnBlurBG()
	{
		BgCamAnimator.ResetTrigger("Blur"); 
		BgCamAnimator.SetTrigger("UnBlur");
	}

	/// <summary>
	/// checkpoint -2 starts a new game in the Intro scene; any other value loads the Game scene
	/// with that checkpoint index, and -1 counts as neither a new game nor a loaded checkpoint for
	/// analytics.
	/// </summary>
	public void StartGame(int checkpoint = -2)
	{
		// profile
		TPSingleton<MenuSaveManager>.Get(false).SetProfileId(SelectedProfile);

		// analytics
		if(TPSingleton<UnityAnalyticsIntegration>.Get(true) != null)
		{
			// 'New game'
			if(checkpoint == -2) // new saves
			{
				TPSingleton<UnityAnalyticsIntegration>.Get(false).SendNewGameEvent();
			}
			// 'checkpoint loaded'
			else if(checkpoint != -1 && !TPSingleton<MenuSaveManager>.Get(false).IsLatestSave(checkpoint, -1)) // loaded checkpoint
			{
				TPSingleton<UnityAnalyticsIntegration>.Get(false).SendCheckpointLoadedEvent();
			}
		}

		// delete saves which are superior to the 'checkpoint'
		TPSingleton<MenuSaveManager>.Get(false).DeleteCheckpointsSuperiorTo(checkpoint);
		
		PlayerPrefs.SetInt("LoadProfileIndex", SelectedProfile);
		PlayerPrefs.SetInt("LoadCheckpointIndex", checkpoint);
		PlayerPrefs.SetString("SceneToLoad", (checkpoint == -2) ? "Intro" : "Game");
		// The scene change happens only when this fade ends, in OnFadeOutToChangeSceneFinished.
		CameraFade.StartAlphaFade(Color.black, false, 1f, 0f, OnFadeOutToChangeSceneFinished, true);
	}

	// toggle these two functions to change the UI
	public void HideMainMenu()
    {
        MainMenuScreenPanelAnimatorEvents.Hide();
    }
    public void ShowMainMenu()
    {
        MainMenuScreenPanelAnimatorEvents.Show();
		
		// on show automatic login for google play
		TPSingleton<GooglePlayManager>.Get(false).AutoLogin();
    }

	// toggle these two functions to change the UI
    public void HideSlotsMenu()
    {
        SlotsScreenPanelAnimatorEvents.Hide();
    }
    public void ShowSlotsMenu()
    {		
		// Only Continue reuses the last loaded profile; a stale index pointing at a deleted
		// profile falls back to -1.
		if(MenuState == E_MenuState.Continue)
		{
			// on 'continue' the index of the selected profile is read from playerprefs
			SelectedProfile = PlayerPrefs.GetInt("LoadProfileIndex", 0);

			// if the playerpref is flagged as a 'non existing profile' we changed the 'profile id' to the corresponding one
			if(TPSingleton<MenuSaveManager>.Get(false).ProfileExist(SelectedProfile) == false)
			{
				SelectedProfile = -1;
			}
		}
		else // on 'new game' dont take account of the playerpref anyway
		{
			SelectedProfile = -1;
		}

		SlotsScreenPanelAnimatorEvents.Show();
    }
	
	// toggle these two functions to show / hide the panel displaying the three slots for savefiles
	public void HideSlotsMenuSavesPanel()
    {
        SlotsScreenSavesPanelAnimatorEvents.Hide();
    }
    public void ShowSlotsMenuSavesPanel()
    {
		SlotsScreenSavesPanelAnimatorEvents.Show();
    }

	// toggle these two functions to change the UI
    public void HideOptionsMenuPanel()
    {
        OptionsPanelAnimatorEvents.Hide();
    }
    public void ShowOptionsMenuPanel()
    {
		OptionsPanelAnimatorEvents.Show();
    }
	
	// toggle these two functions to change the UI
    public void HideConfirmationPanel()
    {
    	// Closing the confirmation returns to the slots state it was opened from, so Back keeps
    	// working on the slots screen.
    	if(MenuState == E_MenuState.ConfirmLoadCheckpoint)
		{
			MenuState = E_MenuState.Continue;
		}
		else if(MenuState == E_MenuState.ConfirmNewGame)
		{
			MenuState = E_MenuState.NewGame;
		}

        ConfirmationPanelAnimatorEvents.Hide();
    }
    public void ShowConfirmationPanel(E_MenuState state, int checkpoint)
    {
    	CheckpointIndex = checkpoint;
		ConfirmationPanelAnimatorEvents.SetContent(state);
		ConfirmationPanelAnimatorEvents.Show();
		// State is set last, after the content is built from the requested state.
		MenuState = state;
    }
	

	// events bound to functionnalities
	public void OnScreenFadeInFinish()
	{		
		// Main menu appears only once the initial fade from black completes.
		ShowMainMenu();
	}

	public void OnNewGameButtonClicked()
	{	
		MenuState = E_MenuState.NewGame;

		HideMainMenu();
	}
	public void OnLoadGameButtonClicked()
	{
		MenuState = E_MenuState.Continue;

		HideMainMenu();
	}
	public void OnOptionsButtonClicked()
	{
		MenuState = E_MenuState.Options;

		HideMainMenu();
	}
	public void OnCreditsButtonClicked()
	{	
		PlayerPrefs.SetString("SceneToLoad", "Credits");
		CameraFade.StartAlphaFade(Color.black, false, 1f, 0f, OnFadeOutToChangeSceneFinished, true);
	}
	public void OnQuitButtonClicked()
	{
		Application.Quit();
	}
	
	// events bound to 'back' functionnalities
	public void OnBackFromSlotsScreenButtonClicked()
	{
		MenuState = E_MenuState.Main;

		HideSlotsMenu();
		HideSlotsMenuSavesPanel();
	}
	public void OnBackFromConfirmationScreenButtonClicked()
	{
		HideConfirmationPanel();
	}
	public void OnOkFromConfirmationScreenButtonClicked()
	{
		StartGame(CheckpointIndex);
	}
	public void OnBackFromOptionsScreenButtonClicked()
	{
		MenuState = E_MenuState.Main;
		
		HideOptionsMenuPanel();
	}

	// called at the end of fadeout transition
	public void OnFadeOutToChangeSceneFinished()
	{
		// Always goes through LoadingScreen, which reads SceneToLoad to pick the actual
		// destination.
		Application.LoadLevel("LoadingScreen");
	}



	//------------------------------- from TPBehavior -----------------------------------------
	protected override void DebugInputs()
	{
		base.DebugInputs();
		
		// ctrl + L -> switch language
		if(Input.GetKeyDown(KeyCode.L)) 
		{ 
			Localization.language = (Localization.language == "English") ? "Français" : "English";
        }
    }
}
