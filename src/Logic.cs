/*
 * Runs one game scene: Start launches the LoadGame coroutine, which creates the characters, loads
 * the level, distributes entities for a new game only, opens the start room, initialises the
 * flags, day and quest managers, and then fades the screen in. Two flags control what follows.
 * _IsInited is set once loading ends. _IsStarted is set after the first dialogue for a new game,
 * or right after the fade begins for a loaded one. Update handles no gameplay shortcut until both
 * are true. LoadedDataCharacters, LoadedDialoguesStates and CurrentlyExploredRoomAtStartupPos must
 * be assigned before LoadGame reads them, and every scene exit here goes through a black fade
 * whose callback loads LoadingScreen.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

using TP;
using TP.TPFlags;


/// <summary>
/// Code reaches the single scene instance through Logic.Get( false ), and this class does the same
/// from inside its own methods. It holds the inspector-wired scene references and the loading and
/// game-state flags.
/// </summary>
public class Logic : TPSingleton<Logic> {
    #region Public stuff

    #region Data

    /// <summary>
    /// The room opened when loading ends. LoadGame first makes sure it is explored and generated,
    /// and the back-to-camp button returns here. If it is null, no room is opened at load.
    /// </summary>
    public Room StartRoom;
    /// <summary>
    /// Looked up by FirstDialogue, which only runs for a new game.
    /// </summary>
    public DialoguerDialogues StartDialogue;

    /// <summary>
    /// Passed to LevelData's LoadLevelData during LoadGame.
    /// </summary>
    public TextAsset LevelFile;

    /// <summary>
    /// Localization keys, one shown per loading stage by DisplayNextNewGameLoadingMessage. Null
    /// entries are skipped, and a loaded game never shows them.
    /// </summary>
    [SerializeField] protected string[] _newGameLoadingMessages;

    #endregion

    #region Managers

    #endregion

    #region UI

    public UIRoot UIRoot;
    public Camera UICam;

    public UICamera WorldCamAsUICam;

    public Transform HudPanelTR;

    /// <summary>
    /// Switched by EnableCampHUD only while the camp room is current and loading has finished.
    /// </summary>
    [SerializeField] protected GameObject _campHudGO;
    [SerializeField] protected GameObject _campEntitiesOnlyHudGO;
    [SerializeField] protected GameObject _campEntitiesSlotsOnlyHudGO;

    public Notification MapButtonNotif;
    public Map Map;
    public ActionActorsChoicePopup ActionActorsChoicePopup;
    public CActionsPopup CActionsPopup;
    public InventoryPopup InventoryPopup;
    public CraftingPopup CraftingPopup;
    public CharacterSheetPopup CharacterSheetPopup;
    public UseItemPopup UseItemPopup;
    public ActionResultPopup ActionResultPopup;
    public SequencedActionResultPopup SequencedActionResultPopup;
    public GameOverPopup GameOverPopup;
    public WaterSuppliesPopup WaterSuppliesPopup;
    public DialogPopup DialogPopup;
    public EventPopup EventPopup;
    public ShareTheFoodPopup ShareTheFoodPopup;
    public TraitDiscoveredPopup TraitDiscoveredPopup;
    public TutoPopup TutoPopup;
    public OptionsPopup OptionsPopup;
    public FireCampPopup FireCampPopup;
    public OverviewPopup OverviewPopup;
    public WarningPopup WarningPopup;
    public CampEntityConditionPopup CampEntityConditionPopup;
    public CookWarningPopup CookWarningPopup;

    /// <summary>
    /// EnableHUD sets the enabled state of these buttons, and Update checks that state before
    /// running the matching keyboard shortcuts.
    /// </summary>
    public UIButton AdvanceTimeBtn;
    public UIButton BackToCampBtn;
    public UIButton MapBtn;
    public UIButton OptionsBtn;
    public UIButton OverviewBtn;

    public UISprite DraggedCharacterPortrait;

    public GameObject AutoScrollBtnsContainer;

    public EntityHighligther EntityHoverHighlighter;

    #endregion

    #region Characters

    /// <summary>
    /// LoadCharacters instantiates these prefabs in array order. Each clone keeps its prefab's name
    /// and is matched to saved data by its CharacterEntity Name.
    /// </summary>
    public GameObject[] Characters = new GameObject[5];

    #endregion

    #region Rooms

    public Transform RoomsContainerTR;

    public CampRoom CampRoom { get; set;}

    #endregion

    #region Current Game Execution State

    [SerializeField] protected GameObject _initOverlayGO;
    [SerializeField] protected GameObject _newGameTransitionOverlayGO;

    /// <summary>
    /// Both values are recomputed on every call to ViewportToNGUISpace or GetNGuiRootCurrentBounds,
    /// so they follow the current screen size.
    /// </summary>
    protected float _nguiRootWidth;
    protected float _nguiRootHeight;

    protected Room _currentRoom;
    /// <summary>
    /// Setting a room closes the previous one, hides the map, then opens the new one. Assigning
    /// null or the room already current does nothing, so repeating an assignment never reopens a
    /// room.
    /// </summary>
    public Room CurrentRoom {
        get { return _currentRoom; }
        set {
            if( value == _currentRoom ||
                value == null ) {
                return;
            }

            if( _currentRoom != null ) {
                _currentRoom.Close();
            }

            _currentRoom = value;

            Map.Hide();

            _currentRoom.Open();
        }
    }

    public Room CurrentlyExploredRoom { get; set; }
    /// <summary>
    /// Holds TPHelpers.__VECTOR2_ERROR until something else assigns it. Any other value makes
    /// LoadGame look up the room at that position and store it in CurrentlyExploredRoom.
    /// </summary>
    public Vector2 CurrentlyExploredRoomAtStartupPos { get; set; }

    /// <summary>
    /// Set by GameOver. It blocks most shortcuts in Update and stops Quit from saving.
    /// </summary>
    protected bool _gameIsOver = false;
    public bool GameIsOver {
        get { return _gameIsOver; }
        set { _gameIsOver = value; }
    }

    /// <summary>
    /// ScreenFade sets this and polls it every frame, and OnScreenFadeFinish, the fade's finish
    /// callback, clears it. All fades share this one flag.
    /// </summary>
    protected bool _isScreenFading = false;

    /// <summary>
    /// Turns true near the end of LoadGame. GameOver, GameComplete and both camp HUD toggles do
    /// nothing before then.
    /// </summary>
    protected bool _isInited = false;
    public bool _IsInited {
        get { return _isInited; }
        protected set { _isInited = value; }
    }

    /// <summary>
    /// Turns true when play may begin. Update ignores all shortcuts except Pause until it is set.
    /// </summary>
    public bool _IsStarted { get; protected set; }

    /// <summary>
    /// Set to 100 in Awake, and set back to 100 in LoadGame after the start room opens.
    /// </summary>
    public float FireCampIntensityOnLoad { get; set; }

    public int PlaneUsesOnLoad { get; set; }

    /// <summary>
    /// Keyed by character Name. LoadCharacters reads it, then clears it and sets it to null, so it
    /// serves one load only.
    /// </summary>
    public Dictionary<string, SavedData_Character> LoadedDataCharacters { get; set; }

    /// <summary>
    /// Handed to DataLookup.ResetDialogues near the end of LoadGame.
    /// </summary>
    public Dictionary<int, bool> LoadedDialoguesStates { get; set; }

    public Dictionary<string, float> LoadedCampEntitiesConditions { get; set; }

    public Dictionary<string, float> LoadedCampEntitiesAttritions { get; set; }

    #endregion

    public E_GameMode GameMode { get; set; }

    #endregion 

    #region MonoBehaviour stuff

    /// <summary>
    /// Load defaults are set here, before LoadGame runs from Start. Any value another object
    /// assigns between Awake and Start therefore overrides them.
    /// </summary>
    protected override void Awake() {
        _IsStarted = false;

        FireCampIntensityOnLoad = 100.0f;
        PlaneUsesOnLoad = -1;
        CurrentlyExploredRoomAtStartupPos = TPHelpers.__VECTOR2_ERROR;

        // Clears the inherited _cacheMask flags before base.Awake runs.
        TPFlagsHelper.SetToZero( ref _cacheMask );

        base.Awake();

        // HOTween init
        Holoville.HOTween.HOTween.Init( true, true, true );

        // Dialoguer init
        Dialoguer.Initialize();

        CharacterEntity.CleanLookupRefs();
    }

    /// <summary>
    /// LoadGame runs as a coroutine, so loading is spread over several frames instead of blocking
    /// Start.
    /// </summary>
    protected override void Start() {
        base.Start();

        StartCoroutine( LoadGame() );
    }

    protected override void Update() {
        #region Debug
        base.Update();
        #endregion

        // Checked before the init gate, so Pause toggles debug inputs even while loading.
        if( Input.GetKeyDown( KeyCode.Pause ) ) {
            TPDebug.ToggleAllInputs();
        }

        // Every shortcut below waits until both loading and the opening sequence are done.
        if( !_IsInited ||
            !_IsStarted ) {
            return;
        }

        #region Shortcuts

        if( Input.GetKeyDown( KeyCode.Escape ) &&
            OptionsBtn.isEnabled &&
            !IsAnyPopupVisible ) {
            OnOptionsBtnClicked();
        }

        // Keys 1 to 8 pass zero-based indices 0 to 7 to FocusCharacter; for example, key 3 focuses
        // index 2.
        if( Input.GetKeyDown( KeyCode.Alpha1 ) ) {
            CharacterEntity.FocusCharacter( 0 );
        }
        if( Input.GetKeyDown( KeyCode.Alpha2 ) ) {
            CharacterEntity.FocusCharacter( 1 );
        }
        if( Input.GetKeyDown( KeyCode.Alpha3 ) ) {
            CharacterEntity.FocusCharacter( 2 );
        }
        if( Input.GetKeyDown( KeyCode.Alpha4 ) ) {
            CharacterEntity.FocusCharacter( 3 );
        }
        if( Input.GetKeyDown( KeyCode.Alpha5 ) ) {
            CharacterEntity.FocusCharacter( 4 );
        }
        if( Input.GetKeyDown( KeyCode.Alpha6 ) ) {
            CharacterEntity.FocusCharacter( 5 );
        }
        if( Input.GetKeyDown( KeyCode.Alpha7 ) ) {
            CharacterEntity.FocusCharacter( 6 );
        }
        if( Input.GetKeyDown( KeyCode.Alpha8 ) ) {
            CharacterEntity.FocusCharacter( 7 );
        }

        // With no popup open, left and right scroll the camp camera by one spot. Otherwise they
        // step through characters in the character sheet or the use-item popup, checked in that
        // order.
        if( Input.GetKeyDown( KeyCode.LeftArrow ) ) {
            if( !IsAnyPopupVisible ) {
                CampRoom.AutoScrollCamToSpotOffset( -1 );
            }
            else if( CharacterSheetPopup.Visible ) {
                CharacterSheetPopup.OnPreviousCharacterButtonClicked();
            }
            else if( UseItemPopup.Visible ) {
                UseItemPopup.OnPreviousCharacterButtonClicked();
            }
        }
        // Up and down both scroll to spot 2; they do not move step by step.
        if( Input.GetKeyDown( KeyCode.UpArrow ) ||
            Input.GetKeyDown( KeyCode.DownArrow ) ) {
            if( !IsAnyPopupVisible ) {
                CampRoom.AutoScrollCamToSpot( 2 );
            }
        }
        if( Input.GetKeyDown( KeyCode.RightArrow ) ) {
            if( !IsAnyPopupVisible ) {
                CampRoom.AutoScrollCamToSpotOffset( 1 );
            }
            else if( CharacterSheetPopup.Visible ) {
                CharacterSheetPopup.OnNextCharacterButtonClicked();
            }
            else if( UseItemPopup.Visible ) {
                UseItemPopup.OnNextCharacterButtonClicked();
            }
        }

        // M closes the map if it is shown, otherwise opens standard mode. J opens exploration
        // mode, and only from the camp room.
        if( Input.GetKeyDown( KeyCode.M ) ) {
            if( Map.Visible ) {
                Map.Hide();
            }
            else if( !GameIsOver &&
                     !IsAnyPopupVisible &&
                     MapBtn.isEnabled ) {
                Map.DisplayStandardMode();
            }
        }
        if( Input.GetKeyDown( KeyCode.J ) ) {
            if( Map.Visible ) {
                Map.Hide();
            }
            else if( !GameIsOver &&
                     !IsAnyPopupVisible &&
                     CurrentRoom == CampRoom &&
                     MapBtn.isEnabled ) {
                Map.DisplayExplorationMode();
            }
        }
        // I, F, W and C follow one pattern: close the popup if it is visible, otherwise open it
        // only from the camp with no popup shown. Their gate is OptionsBtn, so EnableHUD( false )
        // also blocks them.
        if( Input.GetKeyDown( KeyCode.I ) ) {
            if( InventoryPopup.Visible ) {
                InventoryPopup.Hide();
            }
            else if( !GameIsOver &&
                     !IsAnyPopupVisible &&
                     CurrentRoom == CampRoom &&
                     OptionsBtn.isEnabled ) {
                InventoryPopup.Display();
            }
        }
        if( Input.GetKeyDown( KeyCode.F ) ) {
            if( FireCampPopup.Visible ) {
                FireCampPopup.Hide();
            }
            else if( !GameIsOver &&
                     !IsAnyPopupVisible &&
                     CurrentRoom == CampRoom &&
                     OptionsBtn.isEnabled ) {
                FireCampPopup.Display();
            }
        }
        if( Input.GetKeyDown( KeyCode.W ) ) {
            if( WaterSuppliesPopup.Visible ) {
                WaterSuppliesPopup.Hide();
            }
            else if( !GameIsOver &&
                     !IsAnyPopupVisible &&
                     CurrentRoom == CampRoom &&
                     OptionsBtn.isEnabled ) {
                WaterSuppliesPopup.Display();
            }
        }
        if( Input.GetKeyDown( KeyCode.C ) ) {
            if( CraftingPopup.Visible ) {
                CraftingPopup.Hide();
            }
            else if( !GameIsOver &&
                     !IsAnyPopupVisible &&
                     CurrentRoom == CampRoom &&
                     OptionsBtn.isEnabled ) {
                CraftingPopup.Display();
            }
        }
        if( Input.GetKeyDown( KeyCode.O ) ) {
            if( OverviewPopup.Visible ) {
                OverviewPopup.Hide();
            }
            else if( !GameIsOver &&
                     !IsAnyPopupVisible &&
                     OverviewBtn.isEnabled ) {
                OverviewPopup.Display( false );
            }
        }
        // Enter does one thing per state. With no popup, it asks WarningPopup to advance time when
        // the button is enabled and active, or else skips the playing dynamic effects log. With
        // food sharing shown, it ends sharing. With a dialog shown, it acts as a click on the
        // dialog's overlay.
        if( Input.GetKeyDown( KeyCode.Return ) ||
            Input.GetKeyDown( KeyCode.KeypadEnter ) ) {
            if( !GameIsOver ) {
                if( !IsAnyPopupVisible ) {
                    if( AdvanceTimeBtn.isEnabled &&
                        AdvanceTimeBtn.gameObject.activeInHierarchy ) {
                        WarningPopup.DisplayIfNeeded();
                    }
                    else if( EffectsLog.Get( false )._IsPlayingDLE ) {
                        EffectsLog.Get( false ).SetDynamicLogToSkipMode();
                    }
                }
                else if( ShareTheFoodPopup.Visible ) {
                    DayManager.Get( false ).EndFoodSharing();
                }
                else if( DialogPopup.Visible ) {
                    DialogPopup.OnClickOverlay();
                }
            }
        }
        // Sends the characters to the fire camp after backing up all slots, but not while
        // DayManager is advancing time.
        if( Input.GetKeyDown( KeyCode.Backspace ) ||
            Input.GetKeyDown( KeyCode.Delete ) ) {
            if( !GameIsOver &&
                !IsAnyPopupVisible &&
                !DayManager.Get( false )._AdvancingTime &&
                CurrentRoom == CampRoom ) {
                CharacterEntity.BackupAllSlotsAndGoToFireCamp( false, false );
            }
        }

        #endregion
    }

    protected override void OnEnable() {
        base.OnEnable();
    }

    protected override void OnDisable() {
        base.OnDisable();
    }

    #endregion 

    #region Core

    /// <summary>
    /// A frame is yielded between stages so the loading message label can redraw. The screen is
    /// kept awake during the load, and the system setting is restored at the end.
    /// </summary>
    protected IEnumerator LoadGame() {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        if( _extendedDebug.Logs ) { TPDebug.LogWarning( "Game loading start", this ); }

        DisplayNextNewGameLoadingMessage();

        yield return null;

        yield return StartCoroutine( LoadCharacters() );
        if( _extendedDebug.Logs ) { TPDebug.LogWarning( "Characters loaded", this ); }

        DisplayNextNewGameLoadingMessage();

        yield return null;

        yield return StartCoroutine( LevelData.Get( false ).LoadLevelData( LevelFile ) );
        if( _extendedDebug.Logs ) { TPDebug.LogWarning( "Level loaded", this ); }

        yield return null;

        // SaveManager decides: entities are distributed only when it reports a new game.
        if( !SaveManager.Get( false )._IsLoadedGame ) {
            if( _extendedDebug.Logs ) { TPDebug.LogWarning( "Entities distribution", this ); }

            yield return StartCoroutine( LevelData.Get( false ).DistributeEntities() );
        }

        if( _extendedDebug.Logs ) { TPDebug.LogWarning( "Entities loaded", this ); }

        DisplayNextNewGameLoadingMessage();

        yield return null;

        // An unexplored start room gets an explored value equal to the amount needed. A room that
        // is explored but not generated is generated. The room is then opened through the
        // CurrentRoom setter.
        if( StartRoom != null ) {
            if( !StartRoom._IsExplored ) {
                if( _extendedDebug.Logs ) {
                    TPDebug.Log( "StartRoom cannot be unexplored! Auto-exploring it.", this );
                }

                StartRoom.ExploredValue = StartRoom._ExplorationNeededValue;
            }
            else if( !StartRoom._IsExploredAndGenerated ) {
                if( _extendedDebug.Logs ) {
                    TPDebug.Log( "StartRoom forced generation upon game load.", this );
                }

                StartRoom.Generate();
            }

            CurrentRoom = StartRoom;
        }

        GameFlags.Get( false ).Init();
        FireCampIntensityOnLoad = 100.0f;

        // Restores the room being explored at startup, but only when a position other than the
        // error marker was assigned.
        if( CurrentlyExploredRoomAtStartupPos != TPHelpers.__VECTOR2_ERROR ) {
            CurrentlyExploredRoom = Room.GetRoomAtPos( CurrentlyExploredRoomAtStartupPos );
        }

        yield return null;

        if( _extendedDebug.Logs ) { TPDebug.LogWarning( "Game Flags inited", this ); }

        DayManager.Get( false ).Init();

        yield return null;

        if( _extendedDebug.Logs ) { TPDebug.LogWarning( "Day Manager inited", this ); }

        QuestManager.Get( false ).Init();

        yield return null;

        if( _extendedDebug.Logs ) { TPDebug.LogWarning( "Quest Manager inited", this ); }

        DataLookup.ResetDialogues( LoadedDialoguesStates );

        if( _extendedDebug.Logs ) { TPDebug.LogWarning( "Game loading done", this ); }

        // Set before the fade-in and before the camp HUD info appears, so calls that check
        // _IsInited work from here on.
        _IsInited = true;

        // CampRoom must be set by now. Every CampEntity in it shows its HUD info, and other
        // entities are skipped.
        foreach( Entity ent in CampRoom._Entities ) {
            CampEntity campEnt = ent as CampEntity;
            if( campEnt != null ) {
                campEnt.DisplayHudInfo( true );
            }
        }

        DisplayManager.Get( false ).DontLetterboxUntilToldTo = false;

        yield return Resources.UnloadUnusedAssets();

        // FADE IN + first dialogue + quest
        if( !SaveManager.Get( false )._IsLoadedGame ) {
            StartCoroutine( ScreenFade( true, 1.0f, () => {
                StartCoroutine( FirstDialogue() );
            } ) );
        }
        else {
            _newGameTransitionOverlayGO.SetActive( false );

            StartCoroutine( ScreenFade( true, 1.0f ) );
            _IsStarted = true;
        }

        // The init overlay is hidden while the fade-in is still running.
        _initOverlayGO.SetActive( false );

        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    /// <summary>
    /// Creates one character per frame. A clone whose CharacterEntity Name has a saved entry loads
    /// that data; the others keep their prefab values. A clone with no CharacterEntity is kept but
    /// never loaded.
    /// </summary>
    public IEnumerator LoadCharacters() {
        for( int i = 0; i < Characters.Length; i++ ) {
            GameObject charGO = Instantiate( Characters[i] ) as GameObject;
            if( charGO != null ) {
                charGO.name = Characters[i].name;

                CharacterEntity character = charGO.GetComponent<CharacterEntity>();

                SavedData_Character loadedDataChar;
                if( character != null &&
                    LoadedDataCharacters != null &&
                    LoadedDataCharacters.TryGetValue( character.Name, out loadedDataChar ) ) {
                        character.Load( loadedDataChar );
                }
            }

            yield return null;
        }

        // CLEAN!
        if( LoadedDataCharacters != null ) {
            LoadedDataCharacters.Clear();
            LoadedDataCharacters = null;
        }

        yield break;
    }

    /// <summary>
    /// Does nothing before loading has finished. Otherwise it marks the game over, calls
    /// SaveManager's Delete with -1, and sends an analytics summary when that integration exists
    /// before showing the game-over popup.
    /// </summary>
    public void GameOver() {
        if( !_IsInited ) {
            return;
        }

        if( _extendedDebug.Logs ) {
            TPDebug.Log( "\\___ GAME OVER ___/", this );
        }

        _gameIsOver = true;

        SaveManager.Get( false ).Delete( -1 );

        if( UnityAnalyticsIntegration.Get( true ) ) {
            // The fire intensity is rounded to the nearest int, so 42.6 is sent as 43. If the camp
            // has no FireCampEntity, -1 is sent.
            FireCampEntity fireCamp = Logic.Get( false ).CampRoom.GetCampEntity( "FireCampEntity" ) as FireCampEntity;
            int campFireIntensity = fireCamp != null ? Mathf.RoundToInt( fireCamp.Intensity ) : -1;

            UnityAnalyticsIntegration.Get( false ).SendGameOverEvent( DayManager.Get( false )._DayNumber,
                                                               WaterSupplies.Get( false ).Value,
                                                               Inventory.Get( false ).GetItemQuantity( "Fruit" ),
                                                               campFireIntensity,
                                                               Inventory.Get( false ).GetItemQuantity( "Wood" ),
                                                               CharacterEntity.__NbCharactersAlive,
                                                               QuestManager.Get( false )._CurrentQuestIndex );
        }

        GameOverPopup.Display();
    }

    /// <summary>
    /// Does nothing before loading has finished. Otherwise it reports completion with the alive
    /// count when achievements exist, writes PlayerPrefs for the next scene, then waits for a
    /// one-second fade to black whose callback loads LoadingScreen.
    /// </summary>
    public IEnumerator GameComplete() {
        if( !_IsInited ) {
            yield break;
        }

        if( _extendedDebug.Logs ) {
            TPDebug.Log( "\\___ GAME COMPLETE! ___/", this );
        }

        if( GooglePlayAchievements.Get( true ) ) {
            GooglePlayAchievements.Get( false ).OnGameCompleted( CharacterEntity.__NbCharactersAlive );
        }

        PlayerPrefs.SetInt( "ComingFromMenu", 0 );

        // This shows our Credits Animations
        PlayerPrefs.SetInt( "CreditsUpg", 1 );

		// HACK! Will only work on Android!
        PlayerPrefs.SetString( "SceneToLoad", "Outro" );

        yield return StartCoroutine( ScreenFade( false, 1.0f, OnFadeOutToChangeSceneFinished ) );
    }

    /// <summary>
    /// The steps must run in order. Manual scrolling is turned off, the transition overlay is
    /// awaited, the dialogue plays, and then the dialog and action-result popups must close before
    /// the music changes and the first quest shows. If StartDialogue has no data, it stops at once.
    /// </summary>
    private IEnumerator FirstDialogue() {
        DataDialogue dialogue = DataLookup.GetDialogue( StartDialogue );

        if( dialogue == null ) {
            yield break;
        }

        ParallaxScrollingCam.Get( false ).EnableManualScrolling( false, true );
        yield return StartCoroutine( WaitForNewGameTransition() );

        dialogue.Play();

        while( Logic.Get( false ).DialogPopup.Visible ) {
            yield return null;
        }

        // Trig some music stuff
        SoundManager.Get( false ).FadeMusicAttenuation( 0.0f, 1.0f );
        // Waits for any action-result popup the dialogue opened, so the next music track and the
        // first quest come after it.
        while( Logic.Get( false ).ActionResultPopup.Visible ) {
            yield return null;
        }
        SoundManager.Get( false ).NextMusic();
        SoundManager.Get( false ).FadeMusicAttenuation( 1.0f, 0.0f );

        QuestManager.Get( false ).DisplayFirstQuest();

        _IsStarted = true;
    }

    /// <summary>
    /// Waits 1.5 seconds, then plays the overlay's TweenAlpha. If the overlay has no tween, the
    /// overlay is switched off at once; the method does not wait for a tween to finish.
    /// </summary>
    private IEnumerator WaitForNewGameTransition() {
        yield return new WaitForSeconds( 1.5f );

        TweenAlpha tweener = _newGameTransitionOverlayGO.GetComponent<TweenAlpha>();
        if( tweener == null ) {
            DeactivateNewGameTransition();
        }
        else {
            tweener.Play( true );
        }
    }

    /// <summary>
    /// Public, so it can be called from outside as well as from WaitForNewGameTransition.
    /// </summary>
    public void DeactivateNewGameTransition() {
        _newGameTransitionOverlayGO.SetActive( false );
    }

    /// <summary>
    /// Starts at -1 so that the first call's pre-increment lands on index 0.
    /// </summary>
    private int _newGameLoadingMessageIndex = -1;
    [SerializeField] protected UILabel _newGameLoadingMessageLbl;
    /// <summary>
    /// Shows the next non-null key. For the entries [a, null, b], the first call shows a, the
    /// second skips index 1 and shows b, and the third runs past the end and only logs. For a
    /// loaded game or a null list, the label is hidden instead.
    /// </summary>
    public void DisplayNextNewGameLoadingMessage() {
        if( _newGameLoadingMessages == null ||
            SaveManager.Get( false )._IsLoadedGame ) {
            _newGameLoadingMessageLbl.gameObject.SetActive( false );
            
            return;
        }

        string newGameLoadingMessage = null;
        do {
            if( ++_newGameLoadingMessageIndex >= _newGameLoadingMessages.Length ) {
                break;
            }

            newGameLoadingMessage = _newGameLoadingMessages[_newGameLoadingMessageIndex];
        } while( newGameLoadingMessage == null );
        // Once the list is used up, the index stays at or past Length, so every later call returns
        // here.
        if( _newGameLoadingMessageIndex >= _newGameLoadingMessages.Length ) {
            if( _extendedDebug.Logs ) {
                Debug.LogWarning( "DisplayNextNewGameLoadingMessage => ALREADY FINISHED", this );
            }

            return;
        }

        _newGameLoadingMessageLbl.text = Localization.Get( newGameLoadingMessage );

        if( _extendedDebug.Logs ) {
            TPDebug.Log( "DisplayNextNewGameLoadingMessage => " + _newGameLoadingMessageLbl.text, this );
        }

        if( !_newGameLoadingMessageLbl.gameObject.activeSelf ) {
            _newGameLoadingMessageLbl.gameObject.SetActive( true );
        }
    }

	/// <summary>
	/// Fades out over 1.5 seconds, runs the callback while the screen is black, then fades back in
	/// over 1.5 seconds. Each fade finishes before the next step starts.
	/// </summary>
	public IEnumerator ScreenFadeOutThenIn( Action OnFadeOutFinish ) {
        yield return StartCoroutine( ScreenFade( false, 1.5f ) );

        if( OnFadeOutFinish != null ) {
            OnFadeOutFinish();
        }

        yield return StartCoroutine( ScreenFade( true, 1.5f ) );
    }
    
    /// <summary>
    /// Waits for the finish callback to clear the flag instead of timing the fade itself, then runs
    /// the optional callback.
    /// </summary>
    public IEnumerator ScreenFade( bool fadeIn, float duration = 1.5f, Action OnFadeFinish = null ) {
        _isScreenFading = true;

        CameraFade.StartAlphaFade( Color.black, fadeIn, duration, 0.0f, OnScreenFadeFinish, true );

        while( _isScreenFading ) {
            yield return null;
        }

        if( OnFadeFinish != null ) {
            OnFadeFinish();
        }
    }

    public void OnScreenFadeFinish() {
        _isScreenFading = false;
    }

    /// <summary>
    /// Hides nine popups including the map. Others that IsAnyPopupVisible checks, such as the
    /// dialog, event and action-result popups, keep their current state.
    /// </summary>
    public void CloseAllPopups() {
        Map.Hide();
        ActionActorsChoicePopup.Hide();
        InventoryPopup.Hide();
        CraftingPopup.Hide();
        CharacterSheetPopup.Hide();
        WaterSuppliesPopup.Hide();
        FireCampPopup.Hide();
        OverviewPopup.Hide();
        CookWarningPopup.Hide();
    }

    /// <summary>
    /// True when any of the 21 listed UI elements is visible, the map included. Update uses it so
    /// shortcuts do not open a popup over another one.
    /// </summary>
    public bool IsAnyPopupVisible {
        get {
            return CActionsPopup.Visible ||
                   Map.Visible ||
                   ActionResultPopup.Visible ||
                   UseItemPopup.Visible ||
                   CraftingPopup.Visible ||
                   CharacterSheetPopup.Visible ||
                   ActionActorsChoicePopup.Visible ||
                   GameOverPopup.Visible ||
                   InventoryPopup.Visible ||
                   WaterSuppliesPopup.Visible ||
                   DialogPopup.Visible ||
                   TraitDiscoveredPopup.Visible ||
                   FireCampPopup.Visible ||
                   OverviewPopup.Visible ||
                   OptionsPopup.Visible ||
                   WarningPopup.Visible ||
                   EventPopup.Visible ||
                   TutoPopup.Visible ||
                   CampEntityConditionPopup.Visible ||
                   CookWarningPopup.Visible ||
                   ShareTheFoodPopup.Visible;
        }
    }

    /// <summary>
    /// Enables or disables the five HUD buttons and the map notification together.
    /// </summary>
    public void EnableHUD( bool doEnable ) {
        MapBtn.isEnabled = doEnable;
        MapButtonNotif._IsEnabled = doEnable;
        AdvanceTimeBtn.isEnabled = doEnable;
        BackToCampBtn.isEnabled = doEnable;
        OptionsBtn.isEnabled = doEnable;
        OverviewBtn.isEnabled = doEnable;
    }

    /// <summary>
    /// Deactivates first, then reactivates when enabling. An object that is already active is
    /// therefore cycled through Unity's OnDisable and OnEnable.
    /// </summary>
    public void EnableCampEntitiesOnlyHUD( bool doEnable ) {
        if( CurrentRoom != CampRoom ||
            !_IsInited ) {
            return;
        }

        _campEntitiesOnlyHudGO.SetActive( false );
        if( doEnable ) {
            _campEntitiesOnlyHudGO.SetActive( true );
        }
    }
    public void EnableCampHUD( bool doEnable ) {
        if( CurrentRoom != CampRoom ||
            !_IsInited ) {
            return;
        }

        _campHudGO.SetActive( false );
        if( doEnable ) {
            _campHudGO.SetActive( true );
        }
    }

    /// <summary>
    /// Maps a viewport point from 0 to 1 into UI-root coordinates centred on the screen, with the
    /// width derived from the active height times the aspect ratio. For a 1920x1080 screen with
    /// activeHeight 720, the width is 1280, so point (1, 0.5) maps to (640, 0).
    /// </summary>
    public Vector2 ViewportToNGUISpace( Vector2 point ) {
        _nguiRootWidth = Screen.width * ( ( float )UIRoot.activeHeight / ( float )Screen.height );
        _nguiRootHeight = UIRoot.activeHeight;

        return new Vector2( ( point.x - 0.5f ) * _nguiRootWidth, ( point.y - 0.5f ) * _nguiRootHeight );
    }

    [SerializeField] protected SaveGameAnim _saveGameFeedbackAnimator;
    /// <summary>
    /// The coroutine runs on the animator's own component, not on this object.
    /// </summary>
    public void PlaySaveGameAnim() {
        _saveGameFeedbackAnimator.StartCoroutine( _saveGameFeedbackAnimator.Play() );
    }

    /// <summary>
    /// Saves and plays the save animation only while the game is not over. It then fades to black,
    /// and the finish callback loads LoadingScreen.
    /// </summary>
    public void Quit() {
        // HACK! Will only work on Android!
        PlayerPrefs.SetString( "SceneToLoad", "MainMenu" );

        if( !_gameIsOver ) {
            PlaySaveGameAnim();
            SaveManager.Get( false ).Save( false );
        }

        CameraFade.StartAlphaFade( Color.black, false, 1.0f, 0.5f, OnFadeOutToChangeSceneFinished, true );
    }

    #endregion

    #region Cheats / Debug

    /// <summary>
    /// Debug settings shown in the inspector through CustomDebug.
    /// </summary>
    [Serializable]
    public class LogicDebug {
        public Color DebugColor;

        public E_GameMode GameMode;

        public bool GraphsOnStart = true;
        public bool InputsOnStart = true;
        public bool FPSOnStart = true;
    }

    public LogicDebug CustomDebug;

    /// <summary>
    /// Sets the cheat flag on every non-null character in CharacterEntity.__Characters.
    /// </summary>
    public void EnableCharactersStatesCantChangeCheats( bool enable ) {
        for( int i = 0; i < CharacterEntity.__Characters.Count; i++ ) {
            if( CharacterEntity.__Characters[i] != null ) {
                CharacterEntity.__Characters[i].Cheat_statesCantChange = enable;
            }
        }
    }

    public void ToggleCharactersStatesCantChangeCheats() {
        // Flips the value from the first character's flag and applies it to all, so mixed states
        // end up the same.
        EnableCharactersStatesCantChangeCheats( !( CharacterEntity.__Characters[0].Cheat_statesCantChange ) );
    }

    public void EnableAllHUD( bool enable ) {
        HudPanelTR.gameObject.SetActive( enable );
    }

    /// <summary>
    /// Uses the same formula as ViewportToNGUISpace; for example, 1920x1080 with activeHeight 720
    /// gives (1280, 720).
    /// </summary>
    public Vector2 GetNGuiRootCurrentBounds() {
        _nguiRootWidth = Screen.width * ( ( float )UIRoot.activeHeight / ( float )Screen.height );
        _nguiRootHeight = UIRoot.activeHeight;

        return new Vector2( _nguiRootWidth, _nguiRootHeight );
    }

    /// <summary>
    /// Starts the unload after half a second and does not wait for it to finish.
    /// </summary>
    public IEnumerator UnloadUnusedAssetsAfterABit() {
        yield return new WaitForSeconds( 0.5f );

        Resources.UnloadUnusedAssets();
    }

    #endregion

    #region UI events

    /// <summary>
    /// Goes back to StartRoom, not CampRoom. The CurrentRoom setter ignores the click if that room
    /// is already current.
    /// </summary>
    public void OnClickBackToCampBtn() {
        Logic.Get( false ).CurrentRoom = Logic.Get( false ).StartRoom;
    }

    public void OnMainMenuBtnClicked() {
        Quit();
    }
    
    public void OnOptionsBtnClicked() {
        OptionsPopup.Display();
    }

    /// <summary>
    /// Shared finish callback for the Quit and GameComplete fades.
    /// </summary>
    public void OnFadeOutToChangeSceneFinished() {
        Application.LoadLevel( "LoadingScreen" );
    }

    #endregion

    #region Dbg

    /// <summary>
    /// F5 unlocks all rooms and F6 toggles the states cheat. Y builds a test beach room at (5, 11)
    /// and keeps it in _dbgRoom. G goes to that room, and H destroys it and clears the reference,
    /// so G and H do nothing until Y is pressed.
    /// </summary>
    protected override void DebugInputs() {
        base.DebugInputs();

        if( Input.GetKeyDown( KeyCode.F7 ) ) {
            TPDebug.ToggleOnscreenDisplay();
        }
        if( Input.GetKeyDown( KeyCode.F10 ) ) {
            TPDebug.ToggleFPS();
        }
        if( Input.GetKeyDown( KeyCode.F11 ) ) {
            TPDebug.ToggleAllLogs();
        }

        if( Input.GetKeyDown( KeyCode.F5 ) ) {
            LevelData.Get( false ).UnlockAllRooms();
        }
        if( Input.GetKeyDown( KeyCode.F6 ) ) {
            ToggleCharactersStatesCantChangeCheats();
        }
        if( Input.GetKeyDown( KeyCode.F7 ) ) {
            EnableAllHUD( !HudPanelTR.gameObject.activeSelf );
        }

        if( Input.GetKeyDown( KeyCode.R ) ) {
            // Fills the action-result popup with fixed test text and shows it.
            ActionResultPopup.PrepareForOther( string.Empty, "Test", "blablabla" );
            ActionResultPopup.Display();
        }

        if( Input.GetKeyDown( KeyCode.U ) ) {
            TPDebug.Log( "UnloadUnusedAssets", this );

            Resources.UnloadUnusedAssets();
        }

        if( Input.GetKeyDown( KeyCode.Y ) ) {
            _dbgRoom = Room.CreateRoom( new Vector2( 5, 11 ), E_RoomType.Beach, 1 );
        }
        if( _dbgRoom != null &&
            Input.GetKeyDown( KeyCode.G ) ) {
            _dbgRoom.GoToThisRoom();
        }
        if( _dbgRoom != null &&
            Input.GetKeyDown( KeyCode.H ) ) {
            Destroy( _dbgRoom.gameObject );
            _dbgRoom = null;
        }
    }

    /// <summary>
    /// Holds the room built with Y; H sets it back to null.
    /// </summary>
    private Room _dbgRoom;

    #endregion
}
