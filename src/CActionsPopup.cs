using UnityEngine;

/// <summary>
/// Popup listing actions in fixed slots beside an entity or a camp entity slot. It keeps at most
/// one button per slot.
/// </summary>
public class CActionsPopup : ScalingPopup
{
    #region Fields & Properties	
    public Transform CActionsContainerTR;
    public GameObject CActionsButtonRightRefGO; // The CActions to the right of the slot
    public GameObject CActionsButtonLeftRefGO; // The CActions to the left of the slot
    public Transform[] CActionsSlots;
    public UISprite BgSprite;
    public Vector2 BgOffsetFromEntityName;
    public GameObject NoCActionDisplayGO;
    Entity _entityTarget;
    public Vector2[] _slotsPosBackup;
    public GameObject _charactersCActionsGO;
    int _nbCActionsDisplayed;
    public CActionsPopupDebug CustomDebug;

    protected FollowEntity _followEntity;
    protected CampEntitySlot _entitySlot;
    #endregion

    #region Monobehaviour
    protected override void Awake()
    {
        base.Awake();

        // Stores the authored slot positions so the left layout can mirror them and the right
        // layout can restore them.
        _slotsPosBackup = new Vector2[CActionsSlots.Length];
        for (int i = 0; i < _slotsPosBackup.Length; ++i)
            if (CActionsSlots[i] != null)
                _slotsPosBackup[i] = CActionsSlots[i].transform.localPosition;
            else
                _slotsPosBackup[i] = Vector2.zero;

        _followEntity = GetComponent<FollowEntity>();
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
    #endregion

    #region Methods

    /// <summary>
    /// Displays the CActions.
    /// </summary>
    /// <param name="actions">Actions.</param>
    /// <param name="toTheRight">If set to <c>true</c> the CActions will be display in the slots to the right relative to the bg center; otherwise, they will be displayed to the left.</param>

    public void Display(CAction[] actions, bool toTheRight)
    {
        ClearCActions();
        GameObject refCActionBtnGO = toTheRight ? CActionsButtonRightRefGO : CActionsButtonLeftRefGO;
        CActionButton clone;

        for (int i = 0; i < actions.Length; ++i)
        {
            // Some tests to make sure we don't mess anything up if there's more CActions than there is slots.
            if (i >= CActionsSlots.Length || CActionsSlots[i] == null)
            {
                TPDebug.LogError("Too many CActions! Can't have more CActions than we have slots to display them in!", this);
                break;
            }
            // We set the slot's pos.
            if (toTheRight) // We just restore the original position of the slots, this will make the CActions pop at the right of the slot.
                CActionsSlots[i].transform.localPosition = _slotsPosBackup[i];
            else // We invert the original x pos. The CActions will pop at the left of the slot.
                CActionsSlots[i].transform.localPosition = new Vector3(-_slotsPosBackup[i].x, _slotsPosBackup[i].y, CActionsSlots[i].transform.localPosition.z);

            // We instantiate a CActionButton.
            clone = NGUITools.AddChild(CActionsSlots[i].gameObject, refCActionBtnGO).GetComponent<CActionButton>();
            clone.CAction = actions[i];
            ++_nbCActionsDisplayed;
        }
        // Let's check if we could find at least one CAction.
        if (NoCActionAvailable())
            NoCActionDisplayGO.SetActive(true);
        else
            NoCActionDisplayGO.SetActive(false);

        Display();
    }

    public void Display(Entity entity)
    {
        // Opening the popup again on the entity it already shows acts as a toggle and closes it.
        if (entity == null || _entityTarget == entity || entity.GetActions() == null)
        {
            _entityTarget = null;
            Hide();
            return;
        }

        _entityTarget = entity;

        EntityHighligther.Get().Select(_entityTarget);

        // We force the refresh so that the CActions popup is placed on the entity.
        if (_followEntity != null) // We let the FollowEntity component do the stuff.
            _followEntity.Target = entity;
        else // No FollowEntity component find. We quickly do the stuff manually.
            transform.localPosition = GetBgCenterPos(entity);

        // Actions open to the right when the popup sits left of center or on it (x <= 0), keeping
        // them on screen.
        Display(_entityTarget.GetActions(), transform.localPosition.x <= 0);
    }

    public void Display(CampEntitySlot entitySlot)
    {
        ClearCActions();

        if (entitySlot != null)
        {
            _entitySlot = entitySlot;
            _entityTarget = null;

            if (_followEntity != null)
                _followEntity.Target = null;

            Vector2 viewportPos = Camera.main.WorldToViewportPoint(entitySlot.transform.position);
            // Places the popup at the slot's screen point in NGUI space, 10 px higher.
            Vector2 nguiPos = Logic.Get().ViewportToNGUISpace(viewportPos) + new Vector2(0, 10); // We add 10 px on Y.
            transform.localPosition = new Vector3(nguiPos.x, nguiPos.y);

            CAction[] characterActions = _charactersCActionsGO.GetComponents<CAction>();
            // Takes a copy of the character list so changes to it during this loop don't affect
            // the iteration.
            CharacterEntity[] clonedCharacters = CharacterEntity.__Characters.ToArray();
            CA_SendCharacterToCampEntitySlot action = null;
            var actionsL = new System.Collections.Generic.List<CAction>();

            CampEntity owner = entitySlot.OwnerEntity;

            // actionIndex counts only the actions actually added, so their Index values stay
            // consecutive when characters are skipped.
            int actionIndex = 0;
            for (int i = 0; i < clonedCharacters.Length; ++i)
                if (i < characterActions.Length && !clonedCharacters[i]._IsDead)
                {
                    if (owner != null && owner._AssignedCharacters.Contains(clonedCharacters[i]))
                        continue; // Skip owner's assigned characters cause they're already assigned!

                    action = characterActions[i] as CA_SendCharacterToCampEntitySlot;
                    action.Index = actionIndex;
                    action.Name = "Send back";
                    action.IconSpriteName = "arrow_bt";
                    action.ComputeName = true;
                    action.TargetEntityId = entitySlot.OwnerEntity.name;
                    action.ChangeOwnerEntity(clonedCharacters[i]);
                    action.CharacterToMove = clonedCharacters[i];
                    action.SlotIndex = entitySlot.OwnerEntity.Slots.IndexOf(entitySlot);
                    action.CampEntityDestination = entitySlot.OwnerEntity;
                    actionsL.Add(action);
                    ++actionIndex;
                }

            Display(actionsL.ToArray(), entitySlot.transform.position.x <= 0);
            // Manual scrolling stays off while the slot popup is open and is turned back on in
            // OnPopupHide.
            ParallaxScrollingCam.Get().EnableManualScrolling(false);
        }
    }

    void ClearCActions()
    {
        _nbCActionsDisplayed = 0;
        for (int i = 0; i < CActionsSlots.Length; ++i)
            if (CActionsSlots[i] != null && CActionsSlots[i].childCount > 0)
                Destroy(CActionsSlots[i].GetChild(0).gameObject);
    }

    bool NoCActionAvailable()
    {
        return _nbCActionsDisplayed == 0;
    }

    public Vector2 GetBgCenterPos(Entity entity)
    {
        return EntityHighligther.Get().EntityNameLbl.transform.localPosition + (Vector3)BgOffsetFromEntityName;
    }

    public override void OnPopupHide()
    {
        base.OnPopupHide();

        if (_entitySlot != null)
        {
            ParallaxScrollingCam.Get().EnableManualScrolling(true);
            _entitySlot = null;
        }

        _entityTarget = null;

        EntityHighligther.Get().Select(null);

        // Force showing the HUD that we kinda hidden in here (OnPopupDisplay).
        Logic.Get().EnableHUD(true);
    }

    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();
        if (UseOverlay)
            TPOverlay.Get().SetOnClickDelegate(Hide, true);

        // The HUD is hidden while the popup is shown and enabled again in OnPopupHide.
        Logic.Get().EnableHUD(false);
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion

    #region Debug
    [System.Serializable]
    public class CActionsPopupDebug
    {

    }
    #endregion
}
