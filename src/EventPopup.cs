/*
 * Runs a narrative event for one actor as a staged popup: title, description and choice buttons
 * slide in, then an event sprite or the actor's face scales in. Display loads the event, builds
 * the top part, fetches a pooled face and prepares the entity, and OnPopupDisplayed plays the text
 * tween forward. OnTextTweenerFinished chains a forward finish to the entity or the actor, and a
 * reverse finish to a rebuild and replay. A clicked choice calls NextEvent, which swaps
 * _dataEvent, may play a skill check, and reverses the text tween. Effects-list ids gathered per
 * event are applied to the actor on hide.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class EventPopup : ScalingPopup
{
    /// <summary>
    /// Outcome of a choice's skill check, produced by the choice and passed through NextEvent to
    /// the skill-check animation.
    /// </summary>
    public class SkillCheckDisplayData
    {
        public DataSkillCheck DataSkillCheck;
        public bool IsSuccessful;
    }

    //------------------------------------------------------------------
    // MEMBERS
    [UnityEngine.SerializeField]
    protected UILabel _titleLbl;
    [UnityEngine.SerializeField]
    protected UILabel _descLbl;
    [UnityEngine.SerializeField]
    protected UIScrollView _descScrollView;

    [UnityEngine.SerializeField]
    protected List<EventChoiceButton> _choicesBtns;
    [UnityEngine.SerializeField]
    protected EventChoiceButton _bonusChoiceBtn;
    [UnityEngine.SerializeField]
    protected UIGrid _choicesAndBonusBtnsGrid;
    [UnityEngine.SerializeField]
    protected GameObject _okBtn;

    [UnityEngine.SerializeField]
    protected UI2DSprite _entity2DSprt;
    public UISprite _octogonEntitySprite;
    // Tweeners
    [UnityEngine.SerializeField]
    protected TweenPosition _textTweener;
    [UnityEngine.SerializeField]
    protected TweenScale _entityTweener;
    [UnityEngine.SerializeField]
    protected TweenScale _actorTweener;
    

    // Actor Display
    [UnityEngine.SerializeField]
    protected GameObject _actorFaceGO;

    // SkillsCheck
    [UnityEngine.SerializeField]
    protected StealthSkillCheck _skillCheck;

    // Effects
    private List<string> _EffectsListId;

    // SFX event
    [UnityEngine.SerializeField]
    protected UIPlaySound _topPartTransitionSfx;
    [UnityEngine.SerializeField]
    protected UIPlaySound _entitiesTransitionSfx;
    // <= SFX event

    private string _eventId;
    private DataEvent _dataEvent;
    public CharacterEntity _Actor { get; protected set; }
    protected DialogExpressionAnim _actorFace;
    /// <summary>
    /// Set by PrepareEntity. It decides whether the text tween's forward finish shows the entity or
    /// the actor, and it drives the recovery check in Update.
    /// </summary>
    private bool _entityShouldBeDisplayed;

    #region DEBUG
    public EventPopupDebug CustomDebug;
    [System.Serializable]
    public class EventPopupDebug
    {
        public string EventId = "E_0001";
    }
    #endregion

    #region Unity API
    protected override void Awake()
    {
        base.Awake();

        // Holds the effects-list ids of every event shown in this popup run; OnPopupDisplay clears
        // it and OnPopupHide applies it.
        _EffectsListId = new List<string>();
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        // Recovery: once the text is fully shown, an entity that should be visible but still has
        // zero scale is shown directly.
        if (Visible && _IsTextVisible && _entityShouldBeDisplayed && !_IsEntityVisible)
        {
            Debug.LogWarning("SECURITY MEASURE TO PREVENT ENTITY NOT DISPLAYED ENGAGED!");
            ShowEntity();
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
    #endregion

    #region Getters/Setters
    #endregion



    #region Behaviour
    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();

        RefreshPopupForAspectRatioSupport();

        TPSingleton<ParallaxScrollingCam>.Get(false).EnableManualScrolling(false, false);

        // Starts a fresh effects collection for this popup run.
        _EffectsListId.Clear();

        _choicesAndBonusBtnsGrid.Reposition();
        _descScrollView.ResetPosition();
    }

    public override void OnPopupDisplayed()
    {
        base.OnPopupDisplayed();

        ShowTopPart();
    }

    public override void OnPopupHide()
    {
        base.OnPopupHide();

        // Re-enables the manual scrolling that OnPopupDisplay turned off.
        TPSingleton<ParallaxScrollingCam>.Get(false).EnableManualScrolling(true, false);

        // Check for effects
        EffectsLog effectsLog = TPSingleton<EffectsLog>.Get(false);
        // Flushed before the stored effects run, so the emptiness check below concerns what those
        // effects log.
        effectsLog.Flush();

        // Each stored effects list targets only this popup's actor; empty ids are skipped.
        List<CharacterEntity> singleActorList = new List<CharacterEntity>() { _Actor };
        for (int i = 0; i < _EffectsListId.Count; ++i)
        {
            if (!string.IsNullOrEmpty(_EffectsListId[i]))
            {
                CActionEffect.ApplyEffectsList(singleActorList, _EffectsListId[i]);
            }
        }

        // Display Result AP
        if (!effectsLog._IsEmpty)
        {
            TPSingleton<Logic>.Get(false).ActionResultPopup.PrepareForEventResult(Localization.Get("EventResults"));
            TPSingleton<Logic>.Get(false).ActionResultPopup.Display();
        }
        else
        {
            // Signal end of event
            TPSingleton<QuestManager>.Get(false).ExecuteQuestChangeTransition(true);
        }
    }

    public override void OnPopupHidden()
    {
        base.OnPopupHidden();

        // Cleanup (FacesStorage) additional GO
        if (_actorFace != null)
        {
            // The face taken from the pool in Display is handed back once the popup is fully
            // hidden.
            TPSingleton<DialogFacesStorage>.Get(false).ReturnFace(_actorFace);
        }
    }

    /// <summary>
    /// Advances to eventId after a choice. If the lookup gives null, the popup hides. Otherwise the
    /// new event and its effects are stored, any skill-check animation runs to completion, and the
    /// text tween plays in reverse. The reverse finish in OnTextTweenerFinished then rebuilds the
    /// top part from the new event.
    /// </summary>
    public IEnumerator NextEvent(string eventId, SkillCheckDisplayData skillCheckDisplayData = null)
    {
        DataEvent dataEvent = DataLookup.GetEvent(eventId);
        if (dataEvent == null)
        {
            this.Hide();
        }
        else
        {
            _eventId = eventId;
            _dataEvent = dataEvent;

            // Store associated effects
            StoreEffects();

            
            // SkillCheck
            if (skillCheckDisplayData != null)
            {
                // Assign info
                _choicesAndBonusBtnsGrid.gameObject.SetActive(false);
                // The choice grid is hidden first so no choice can be clicked while the check
                // plays; PrepareButtons turns it back on.
                _skillCheck.CurrentActor = _Actor;
                _skillCheck.DataSkillCheck = skillCheckDisplayData.DataSkillCheck;
                _skillCheck.StealthSkillCheckSuccessful = skillCheckDisplayData.IsSuccessful;

                // Play
                yield return StartCoroutine(_skillCheck.Play());
            }

            
            // Refresh display, re-display with new event

            ShowTopPart(false);
        }
    }

    /// <summary>
    /// Forward play slides the title, description and buttons in, and reverse play hides them;
    /// OnTextTweenerFinished branches on this direction.
    /// </summary>
    public void ShowTopPart(bool show = true)
    {
        if (show)
        {
            _textTweener.PlayForward();
        }
        else
        {
            _textTweener.PlayReverse();
        }

        if (_topPartTransitionSfx != null)
        {
            _topPartTransitionSfx.Play();
        }
    }

    public void ShowEntity()
    {
        Debug.Log("== ShowEntity ==");
        // Being already visible is only logged; the tween still restarts from the beginning.
        if (_IsEntityVisible)
        {
            Debug.LogError("ENTITY ALREADY VISIBLE");
        }
        _entityTweener.ResetToBeginning();
        _entityTweener.PlayForward();
        if (_entitiesTransitionSfx != null)
        {
            _entitiesTransitionSfx.Play();
        }
    }

    public void ShowActor()
    {
        // Unlike ShowEntity, an actor that is already visible is left as is and no sound plays.
        if (_IsActorVisible) { return; }

        Debug.Log("== ShowActor ==");
        _actorTweener.ResetToBeginning();
        _actorTweener.PlayForward();
        if (_entitiesTransitionSfx != null)
        {
            _entitiesTransitionSfx.Play();
        }
    }

    public void Display(CharacterEntity actor, string eventId)
    {
        DataEvent dataEvent = DataLookup.GetEvent(eventId);
        // Both the actor and a known event are required; otherwise nothing changes.
        if (actor == null || dataEvent == null)
        {
            if (_extendedDebug.Logs)
            {
                TPDebug.LogError("Can't display because actor or dataEvent is null. Aborting.", this);
            }
            return;
        }

        _eventId = eventId;
        _dataEvent = dataEvent;
        _Actor = actor;

        PrepareTopPart();

        // Setup Actor (has to be done before Entity)
        _actorFace = TPSingleton<DialogFacesStorage>.Get(false).GetFace(_Actor.name + "_Neutral", _actorFaceGO.transform);
        _actorFace.Prepare(true, true);
        _actorFace.transform.localPosition = Vector3.zero;
        // Resetting the actor tween keeps the face hidden until ShowActor plays it.
        _actorTweener.ResetToBeginning();

        // Setup Entity
        PrepareEntity(true);

        // The base popup is shown only after labels, buttons, face and entity are ready.
        Display();

        // Store associated effects
        StoreEffects();
    }

    public void PrepareTopPart()
    {
        PrepareEventInfo();
        PrepareButtons();
    }

    private void PrepareEventInfo()
    {
        _titleLbl.text = _dataEvent._Name;
        // The event description is a format string in which {0} becomes the actor's name.
        _descLbl.text = string.Format(_dataEvent._Desc, _Actor._Name);
        _descScrollView.ResetPosition();

        // A reverse play leaves the direction at Reverse. Toggle flips it back to Forward and
        // ResetToBeginning returns the text to its start, so the next PlayForward slides it in
        // from hidden.
        if (_textTweener.direction != AnimationOrTween.Direction.Forward)
        {
            _textTweener.Toggle();
        }
        _textTweener.ResetToBeginning();
    }

    private void PrepareButtons()
    {
        PrepareChoicesButtons();
        PrepareBonusChoiceButtons();
        _choicesAndBonusBtnsGrid.gameObject.SetActive(true);
        _choicesAndBonusBtnsGrid.Reposition();
    }

    private void PrepareChoicesButtons()
    {
        // An event with no choices hides every choice button and shows only the OK button.
        if (_dataEvent._Choices == null || _dataEvent._Choices.Count == 0)
        {
            for (int i = 0; i < _choicesBtns.Count; ++i)
            {
                _choicesBtns[i].gameObject.SetActive(false);
            }
            _okBtn.SetActive(true);
        }
        else
        {
            for (int i = 0; i < _choicesBtns.Count; ++i)
            {
                // Button i shows choice i, and unused buttons or null entries are hidden; choices
                // beyond the button count never appear. With 4 buttons and 2 choices, buttons 0
                // and 1 show and buttons 2 and 3 hide.
                if (_dataEvent._Choices.Count <= i || _dataEvent._Choices[i] == null)
                {
                    _choicesBtns[i].gameObject.SetActive(false);
                }
                else
                {
                    _choicesBtns[i].SetValue(_dataEvent._Choices[i], _Actor);
                    _choicesBtns[i].gameObject.SetActive(true);
                }
            }
            _okBtn.SetActive(false);
        }
    }

    private void PrepareBonusChoiceButtons()
    {
        // The bonus choice appears only when the event has one and the actor has its trait.
        if (_dataEvent._BonusChoice == null || !_Actor.HasTrait(_dataEvent._BonusChoice._TraitId))
        {
            _bonusChoiceBtn.gameObject.SetActive(false);
        }
        else
        {
            _bonusChoiceBtn.SetValue(_dataEvent._BonusChoice);
            _bonusChoiceBtn.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Decides whether the current event's sprite should appear and sets _entityShouldBeDisplayed;
    /// Display passes true to force a reload and a hidden start.
    /// </summary>
    private void PrepareEntity(bool forceHiddenAtFirst = false)
    {
        if (!string.IsNullOrEmpty(_dataEvent._OptionalEventSprite))
        {
            // Skip if same sprite
            if (forceHiddenAtFirst || _entity2DSprt.sprite2D == null || _dataEvent._OptionalEventSprite != _entity2DSprt.sprite2D.name)
            {
                // The sprite is loaded from Resources under Textures/Events/. It is reloaded only
                // when forced, when no sprite is set, or when the name differs.
                _entity2DSprt.sprite2D = Resources.Load<Sprite>("Textures/Events/" + _dataEvent._OptionalEventSprite);
                if (_entity2DSprt.sprite2D != null)
                {
                    _entity2DSprt.MakePixelPerfect();
                }
                // Restarting the scale tween keeps the new sprite hidden until ShowEntity plays
                // it.
                _entityTweener.ResetToBeginning();
                _entityShouldBeDisplayed = true;
                if (!_entityTweener.gameObject.activeSelf)
                {
                    _entityTweener.gameObject.SetActive(true);
                }
            }
            else if (_IsEntityVisible)
            {
                // The same sprite is already on screen, so the flag is cleared and the actor is
                // shown instead of replaying the entity. If that sprite is not visible, the flag
                // keeps its previous value.
                _entityShouldBeDisplayed = false;
            }
        }
        else
        {
            // An event without a sprite clears it and deactivates the entity object.
            _entity2DSprt.sprite2D = null;
            _entityShouldBeDisplayed = false;
            _entityTweener.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fits the entity, octagon and actor placement to the screen shape using the NGUI root bounds.
    /// </summary>
    protected override void RefreshPopupForAspectRatioSupport()
    {
        if (_entity2DSprt == null) { return; }

        Vector2 nguiBounds = TPSingleton<Logic>.Get(false).GetNGuiRootCurrentBounds();

        // The aspect is compared as text with two decimals in invariant culture, so the separator
        // is always a dot; 1024x768 gives "1.33", which selects the 0.85 scale.
        if (Camera.main.aspect.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) != "1.77")
        {
            if (Camera.main.aspect.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) == "1.33")
            {
                _entity2DSprt.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
                _entityTweener.to = new Vector3(0.85f, 0.85f, 0.85f);
                _actorTweener.to = new Vector3(0.85f, 0.85f, 0.85f);
            } else {
                _entity2DSprt.transform.localScale = new Vector3(1f, 1f, 1f);
                _entityTweener.to = new Vector3(1f, 1f, 1f);
                _actorTweener.to = new Vector3(1f, 1f, 1f);
            }

            // For example, bounds of 1440x1080 place the sprite at (-80, -180).
            _entity2DSprt.transform.localPosition = new Vector3(-nguiBounds.x / 2.0f + 640.0f,
                                                                  -nguiBounds.y / 2.0f + 360.0f,
                                                                  0.0f);
        } else {
            _entity2DSprt.transform.localScale = new Vector3(1f, 1f, 1f);
            _entity2DSprt.transform.localPosition = new Vector3(0f,
                                                                  0f,
                                                                  0.0f);
            _entityTweener.to = new Vector3(1f, 1f, 1f);
            _actorTweener.to = new Vector3(1f, 1f, 1f);
        }
        
        if (_octogonEntitySprite != null)
        {
            Vector3 popupSpriteInitialPosition = new Vector3(640f, 360f, 0f);
            // The octagon is anchored from the bounds, shifted by 10 and 5 units and by half the
            // sprite's width and height.
            _octogonEntitySprite.transform.localPosition = new Vector3(
                popupSpriteInitialPosition.x - nguiBounds.x / 2.0f - 10.0f + _octogonEntitySprite.width / 2,
                popupSpriteInitialPosition.y - nguiBounds.y / 2.0f - 5.0f + _octogonEntitySprite.height / 2,
                                         popupSpriteInitialPosition.z);
        }

        // Places the actor tween's object half the bounds to the right and half the bounds down.
        _actorTweener.gameObject.transform.localPosition =
            new Vector3(nguiBounds.x / 2.0f,
                          -nguiBounds.y / 2.0f,
                          0.0f);
    }

    private void StoreEffects()
    {
        // The list id is derived from the event id, and an id without a matching list is not
        // stored.
        string listId = DataEvent.GetAssociatedEffectsListId(_eventId);

        // Check that the list exists
        DataUsableItemEffectList list = DataLookup.GetEffectsList(listId);
        if (list == null) { return; }

        _EffectsListId.Add(listId);
    }
    #endregion

    #region Getters/Setters
    /// <summary>
    /// Visible means the tweened scale x is above zero, so a partly grown entity already counts.
    /// </summary>
    private bool _IsEntityVisible
    {
        get
        {
            return _entityTweener.cachedTransform.localScale.x > 0.0f;
        }
    }

    private bool _IsActorVisible
    {
        get
        {
            return _actorTweener.cachedTransform.localScale.x > 0.0f;
        }
    }

    /// <summary>
    /// True only when the transform's y exactly equals the tween's end y.
    /// </summary>
    private bool _IsTextVisible
    {
        get
        {
            return _textTweener.cachedTransform.position.y == _textTweener.to.y;
        }
    }
    #endregion
    #region Callbacks
    /// <summary>
    /// After a forward play, prepares the entity without forcing a reload and shows either the
    /// entity or the actor. After a reverse play, rebuilds labels and buttons for the current event
    /// and plays the text forward again.
    /// </summary>
    public void OnTextTweenerFinished()
    {
        if (_textTweener.direction == AnimationOrTween.Direction.Forward)
        {
            // Setup entity
            PrepareEntity();

            // Display entity
            if (_entityShouldBeDisplayed)
            {
                ShowEntity();
            }
            // Or show Actor
            else
            {
                ShowActor();
            }
        }
        else
        {
            // Refresh top part info
            PrepareTopPart();
            
            // Show text
            ShowTopPart();
        }
    }
    #endregion
    #region Utils
    #endregion

    #region Utils Debug
    protected override void DebugInputs()
    {
        base.DebugInputs();

        // E opens the popup with the debug event for a fixed character, or hides it when it is
        // visible.
        if (Input.GetKeyDown(KeyCode.E))
        {
            if (!Visible)
            {
                Display(CharacterEntity.GetCharacter("Alejandro"), CustomDebug.EventId);
            }
            else
            {
                this.Hide();
            }
        }
    }
    #endregion
}
