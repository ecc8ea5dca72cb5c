/*
 * Builds the title screen in code: a tagged main camera, the Steam checker and Google Play
 * manager, a blur-switching background animator, a Managers object with MenuLogic, save, display,
 * analytics, music and sound components, then five panels under a "MainMenu" root, each handed to
 * MenuLogic. Every panel comes from Panel<T>, whose animator plays Show, an optional resting
 * state, and Hide, which ends by firing a named event and returning to Hidden. Private fields of
 * the panel and slot components are filled by name through Set, so each string must match a field
 * of that component. RegisterPrefabs registers the checkpoint button under the same path that
 * SavesPanel later loads.
 */
using UnityEngine;

/// <summary>
/// The title screen: MenuLogic and its managers, the blurred background's animator and the five
/// panels (main, profile slots, saves of a profile, confirmation, options), each driven by its
/// animator: Show leads to the visible state, Hide to the state whose end calls the panel's next step.
/// Also the desktop build's Steam check and the Google Play manager, both kept across scenes.
/// </summary>
public static class MainMenuScene
{
	/// <summary>
	/// Shared by RegisterPrefabs and SavesPanel's Resources.Load; the two must stay the same path.
	/// </summary>
	const string __CHECKPOINT_BTN_PREFAB = "Menu/CheckpointBtn";
	/// <summary>
	/// Length given to both the Show and the Hide state of every panel.
	/// </summary>
	const float __ANIM_LENGTH = 0.4f;

	public static void RegisterPrefabs()
	{
		// The factory passes a null parent, so each checkpoint button is built as a root object
		// until the grid takes it.
		Engine.RegisterPrefab(__CHECKPOINT_BTN_PREFAB, () => SaveSlot(null, "CheckpointBtn").gameObject);
	}

	public static void Build()
	{
		// The MainCamera tag is what lets Camera.main find this camera.
		new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
		new GameObject("SteamChecker").AddComponent<SteamChecker>();
		new GameObject("GooglePlayManager").AddComponent<GooglePlayManager>();
		Animator bgCam = new GameObject("BgCam").AddComponent<Animator>();
		// Two states, each reached by a transition from null named after the state it leads to;
		// MenuLogic receives this animator as BgCamAnimator.
		bgCam.runtimeAnimatorController = new RuntimeAnimatorController().AddState("UnBlur").AddState("Blur")
			.AddTransition(null, "Blur", "Blur").AddTransition(null, "UnBlur", "UnBlur");
		// The menu's background follows the mouse, a little.
		bgCam.gameObject.AddComponent<LimitedCam>();

		GameObject managers = new GameObject("Managers");
		MenuLogic menu = managers.AddComponent<MenuLogic>();
		managers.AddComponent<MenuSaveManager>();
		managers.AddComponent<DisplayManager>();
		managers.AddComponent<UnityAnalyticsIntegration>();
		// The music and sound objects share one AudioSource: the picker's _source,
		// SoundManager.MusicAudioSource and the single entry of MusicAudioSources are all the same
		// component.
		BgMusicPicker music = GameScenes.Child(managers, "Music").AddComponent<BgMusicPicker>();
		music.MusicClips = new[] { new AudioClip { name = "MainMenuTheme" } };
		music.Set("_source", music.GetComponent<AudioSource>());
		SoundManager sound = managers.AddComponent<SoundManager>();
		sound.MusicAudioSource = music.GetComponent<AudioSource>();
		sound.MusicAudioSources = new[] { sound.MusicAudioSource };

		GameObject ui = new GameObject("MainMenu");
		menu.BgCamAnimator = bgCam;
		// Each builder gets menu so its buttons can call MenuLogic's handlers by method name.
		menu.MainMenuScreenPanelAnimatorEvents = MainPanel(ui, menu);
		menu.SlotsScreenPanelAnimatorEvents = SlotsPanel(ui, menu);
		menu.SlotsScreenSavesPanelAnimatorEvents = SavesPanel(ui);
		menu.ConfirmationPanelAnimatorEvents = ConfirmationPanel(ui, menu);
		menu.OptionsPanelAnimatorEvents = OptionsPanel(ui, menu);
		menu.GooglePlayAutoConnectPopup = GameScenes.Label(ui, "GooglePlayAutoConnectPopup", "GooglePlayConnecting").gameObject;
	}

	#region Panels
	/// <summary>A panel object with its animator: Hidden at first; Show, then visibleState; Hide ends with hiddenEvent.</summary>
	static T Panel<T>(GameObject parent, string name, string visibleState, string hiddenEvent) where T : Component
	{
		T panel = GameScenes.Child(parent, name).AddComponent<T>();
		// Show runs for __ANIM_LENGTH and then moves to visibleState, or stays in Show when
		// visibleState is "Show". Hide fires hiddenEvent at its end and returns to Hidden. For
		// example, MainPanel passes "Normal", so Show leads to a Normal state added below, while
		// SlotsPanel passes "Show" and gets no extra state.
		RuntimeAnimatorController ctrl = new RuntimeAnimatorController().AddState("Hidden")
			.AddState("Show", __ANIM_LENGTH, null, visibleState == "Show" ? null : visibleState)
			.AddState("Hide", __ANIM_LENGTH, hiddenEvent, "Hidden")
			.AddTransition(null, "Show", "Show").AddTransition(null, "Hide", "Hide")
			.AddCurve("Hidden", go => go.GetComponent<UIWidget>().alpha = 0f).AddCurve("Show", go => go.GetComponent<UIWidget>().alpha = 1f);
		// The alpha curves look up this UIWidget, so it must be added before the controller can
		// play.
		panel.gameObject.AddComponent<UIWidget>();
		if (visibleState != "Show")
		{
			// The resting state is added only when it differs from Show, so the controller never
			// holds two Show states.
			ctrl.AddState(visibleState);
		}
		panel.GetComponent<Animator>().runtimeAnimatorController = ctrl;
		return panel;
	}

	static MainMenuScreenPanelAnimatorEvents MainPanel(GameObject ui, MenuLogic menu)
	{
		// When Hide ends, this panel fires "ShowNextMenuNow".
		MainMenuScreenPanelAnimatorEvents panel = Panel<MainMenuScreenPanelAnimatorEvents>(ui, "MainPanel", "Normal", "ShowNextMenuNow");
		GameObject go = panel.gameObject;
		GameScenes.Button(go, "NewGameBtn", "NewGame_caps", menu, "OnNewGameButtonClicked");
		// Only the continue and quit buttons are kept by reference; the other three exist only
		// through their click delegates.
		panel.Set("_continueBtn", GameScenes.Button(go, "ContinueBtn", "Continue_caps", menu, "OnLoadGameButtonClicked"));
		GameScenes.Button(go, "OptionsBtn", "Options_caps", menu, "OnOptionsButtonClicked");
		GameScenes.Button(go, "CreditsBtn", "Credits_caps", menu, "OnCreditsButtonClicked");
		menu.QuitBtn = GameScenes.Button(go, "QuitBtn", "Quit_caps", menu, "OnQuitButtonClicked");

		GooglePlayBtn login = GameScenes.Child(go, "GooglePlayLoginBtn").AddComponent<GooglePlayBtn>();
		login.btnType = E_GOOGLE_PLAY_BTN.Login;
		// The login button carries two labels, one for logging in and one for logging out.
		login.Lbl = GameScenes.Label(login.gameObject, "LoginLbl", "GooglePlayLogin");
		login.LblLogout = GameScenes.Label(login.gameObject, "LogoutLbl", "GooglePlayLogout");
		GooglePlayBtn achievements = GameScenes.Child(go, "AchievementsBtn").AddComponent<GooglePlayBtn>();
		achievements.btnType = E_GOOGLE_PLAY_BTN.DisplayAchivement;
		achievements.Lbl = GameScenes.Label(achievements.gameObject, "Lbl", "Achievements_caps");
		foreach (GooglePlayBtn btn in new[] { login, achievements })
		{
			// The clickable UIButton is added after the labels, and each button calls its own
			// ClickOnGPBtn.
			btn.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(btn, "ClickOnGPBtn"));
		}
		return panel;
	}

	static SlotsScreenPanelAnimatorEvents SlotsPanel(GameObject ui, MenuLogic menu)
	{
		SlotsScreenPanelAnimatorEvents panel = Panel<SlotsScreenPanelAnimatorEvents>(ui, "SlotsPanel", "Show", "ShowMainMenuNow");
		// Three profile slots, named Slot1Btn to Slot3Btn, with _profileIndex set to 0, 1 and 2.
		ProfileSlotBtn[] slots = new ProfileSlotBtn[3];
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i] = GameScenes.Child(panel.gameObject, "Slot" + (i + 1) + "Btn").AddComponent<ProfileSlotBtn>();
			// Sharing toggle group 1 lets only one slot be checked at a time.
			slots[i].GetComponent<UIToggle>().group = 1;
			slots[i].GetComponent<UIToggle>().onChange.Add(new EventDelegate(slots[i], "OnValueChanged"));
			slots[i].GetComponent<UIButton>().onClick.Add(new EventDelegate(slots[i], "OnClicked"));
			GameObject info = GameScenes.Child(slots[i].gameObject, "InfoContainer");
			slots[i].Set("_profileIndex", i)
				.Set("_gameInfoLbl", GameScenes.Label(info, "GameInfoLbl"))
				.Set("_questLbl", QuestLabel(info))
				.Set("_timeStampLbl", GameScenes.Label(info, "TimeStampLbl"))
				.Set("_infoContainerGO", info)
				.Set("_emptyContainerGO", GameScenes.Label(slots[i].gameObject, "EmptyContainer", "EmptySlot_caps").gameObject)
				.Set("_arrowSprtGO", GameScenes.Child(slots[i].gameObject, "ArrowSprt"))
				.Set("_fireIconSprtGO", GameScenes.Child(slots[i].gameObject, "FireIconSprt"));
		}
		GameScenes.Button(panel.gameObject, "BackBtn", "Back_caps", menu, "OnBackFromSlotsScreenButtonClicked");
		// Set returns the panel, so the fields can be filled in one chain.
		return panel.Set("_profileSlotBtns", slots).Set("_playSoundSwipe", panel.gameObject.AddComponent<UIPlaySound>());
	}

	static SlotsScreenSavesPanelAnimatorEvents SavesPanel(GameObject ui)
	{
		SlotsScreenSavesPanelAnimatorEvents panel = Panel<SlotsScreenSavesPanelAnimatorEvents>(ui, "SavesPanel", "Show", "ShowNow");
		UIScrollView scrollView = GameScenes.Child(panel.gameObject, "CheckpointsScrollView").AddComponent<UIScrollView>();
		UIGrid grid = GameScenes.Child(scrollView.gameObject, "Grid").AddComponent<UIGrid>();
		// The checkpoint prefab is loaded by path; CurrentSaveBtn is built directly with the same
		// SaveSlot builder.
		return panel.Set("_checkpointsBtnsPrefab", Resources.Load<GameObject>(__CHECKPOINT_BTN_PREFAB))
			.Set("_currentSaveBtnb", SaveSlot(panel.gameObject, "CurrentSaveBtn"))
			.Set("_checkpointsBtnsScrollView", scrollView)
			.Set("_checkpointsBtnsGrid", grid)
			.Set("_playSoundSwipe", panel.gameObject.AddComponent<UIPlaySound>());
	}

	static ConfirmationPanelAnimatorEvents ConfirmationPanel(GameObject ui, MenuLogic menu)
	{
		// A null hiddenEvent means the end of this panel's Hide fires no event.
		ConfirmationPanelAnimatorEvents panel = Panel<ConfirmationPanelAnimatorEvents>(ui, "ConfirmationPanel", "Show", null);
		GameScenes.Button(panel.gameObject, "YesBtn", "Yes", menu, "OnOkFromConfirmationScreenButtonClicked");
		GameScenes.Button(panel.gameObject, "NoBtn", "No", menu, "OnBackFromConfirmationScreenButtonClicked");
		return panel.Set("_titleLbl", GameScenes.Label(panel.gameObject, "TitleLbl"))
			.Set("_descLbl", GameScenes.Label(panel.gameObject, "DescLbl"))
			.Set("_playSoundAppear", panel.gameObject.AddComponent<UIPlaySound>())
			.Set("_playSoundSwipe", panel.gameObject.AddComponent<UIPlaySound>());
	}

	/// <summary>One row a setting: its value label and the arrows calling On{Row}LeftBtnClicked / On{Row}RightBtnClicked.</summary>
	static OptionsPanelAnimatorEvents OptionsPanel(GameObject ui, MenuLogic menu)
	{
		OptionsPanelAnimatorEvents panel = Panel<OptionsPanelAnimatorEvents>(ui, "OptionsPanel", "Show", "ShowMainMenuNow");
		OptionsRows(panel);
		GameScenes.Button(panel.gameObject, "BackBtn", "Back_caps", menu, "OnBackFromOptionsScreenButtonClicked");
		return panel;
	}

	/// <summary>The options' rows (a value label between a left and a right button), in the menu and in the game's OptionsPopup.</summary>
	internal static void OptionsRows(OptionsPanelAnimatorEvents panel)
	{
		// The first column names the row object and the handler methods; the second is the field
		// prefix. For example, the "Resolution" row sets _resolutionsLbl and calls
		// OnResolutionLeftBtnClicked and OnResolutionRightBtnClicked.
		string[,] rows = { { "MusicVolume", "_musicVolume" }, { "SfxVolume", "_sfxVolume" }, { "DisplayMode", "_displayMode" }, { "Resolution", "_resolutions" }, { "Language", "_language" }, { "SkipTuto", "_skipTuto" } };
		for (int i = 0; i < rows.GetLength(0); i++)
		{
			GameObject row = GameScenes.Child(panel.gameObject, rows[i, 0]);
			panel.Set(rows[i, 1] + "Lbl", GameScenes.Label(row, "ValueLbl"));
			// A null key gives the arrow buttons no caption label.
			UIButton left = GameScenes.Button(row, "LeftBtn", null, panel, "On" + rows[i, 0] + "LeftBtnClicked");
			UIButton right = GameScenes.Button(row, "RightBtn", null, panel, "On" + rows[i, 0] + "RightBtnClicked");
			// Only the Resolution and SkipTuto rows keep their arrows in fields, as
			// _resolutionsLeftBtn, _skipTutoRightBtn and so on.
			if (rows[i, 0] == "Resolution" || rows[i, 0] == "SkipTuto")
			{
				panel.Set(rows[i, 1] + "LeftBtn", left).Set(rows[i, 1] + "RightBtn", right);
			}
		}
		// A single swipe sound is added per panel, after all rows are built.
		panel.Set("_playSoundSwipe", panel.gameObject.AddComponent<UIPlaySound>());
	}
	#endregion

	#region Slots
	/// <summary>A save's button (the current save, or a checkpoint of the grid's prefab).</summary>
	static SaveSlotBtn SaveSlot(GameObject parent, string name)
	{
		SaveSlotBtn slot = GameScenes.Child(parent, name).AddComponent<SaveSlotBtn>();
		// The click delegate targets the slot's own OnClicked handler.
		slot.GetComponent<UIButton>().onClick.Add(new EventDelegate(slot, "OnClicked"));
		GameObject info = GameScenes.Child(slot.gameObject, "InfoContainer");
		return slot.Set("_dayLbl", GameScenes.Label(info, "DayLbl"))
			.Set("_survivorsLbl", GameScenes.Label(info, "SurvivorsLbl"))
			.Set("_questLbl", QuestLabel(info))
			.Set("_timeStampLbl", GameScenes.Label(info, "TimeStampLbl"))
			.Set("_infoContainerGO", info)
			.Set("_emptyContainerGO", GameScenes.Label(slot.gameObject, "EmptyContainer", "EmptySlot_caps").gameObject);
	}

	/// <summary>The quest line, cut with dots past its width.</summary>
	static UILabel QuestLabel(GameObject parent)
	{
		UILabel label = GameScenes.Label(parent, "QuestLbl");
		// A fixed width of 600 is what the quest line is cut against.
		label.width = 600;
		return label;
	}
	#endregion
}
