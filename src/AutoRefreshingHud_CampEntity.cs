/*
 * Shows a HUD over a camp entity with its action name, an optional condition gauge, one slot HUD
 * per occupied slot and an opinion gauge for the assigned characters. Setting Target casts the
 * entity to CampEntity and hands each entity slot to the slot HUD at the same index, so it has to
 * happen before the HUD is enabled. OnEnable deactivates the object when no camp entity is set or
 * Logic is not initialised. RefreshContent, inherited from AutoRefreshingHud, rereads the entity
 * on each call. The two ForceHUDSlotsDraggedCharInfoRefresh overloads show or hide a second array
 * of slot HUDs based on the hovered slot.
 */
using UnityEngine;

public class AutoRefreshingHud_CampEntity : AutoRefreshingHud
{
    #region Fields & Properties

    protected static readonly Color __ACTION_NAME_LBL_COLOR_WILL_EXECUTE = Color.white;
    protected static readonly Color __ACTION_NAME_LBL_COLOR_WILL_NOT_EXECUTE = Color.black;

    [SerializeField] protected UILabel _actionNameLbl;
    /// <summary>
    /// Matched to the entity's Slots by index, so element i always shows Slots[i].
    /// </summary>
    [SerializeField] protected AutoRefreshingHud_CampEntitySlot[] _slotsHuds;
    [SerializeField] protected GameObject _slotsHudsContainerGO;
    /// <summary>
    /// Indexed like _slotsHuds. These stay hidden until a refresh shows the hovered slot's HUD or
    /// forces them all on.
    /// </summary>
    [SerializeField] protected AutoRefreshingHud_CampEntitySlot[] _slotsDraggedCharInfoHuds;
    [SerializeField] protected UIProgressBar _opinionGauge;
    [SerializeField] protected GenericTweeningGauge _conditionGauge;
    /// <summary>
    /// Assigned only in the Target setter. It is null when the target is not a CampEntity.
    /// </summary>
    protected CampEntity _targetAsCampEntity;
    #endregion

    #region Monobehaviour
    protected override void Awake()
    {
        base.Awake();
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
        // Specific check cause we don't want to call this method at all.
        if (_targetAsCampEntity == null || !Logic.Get()._IsInited)
        {
            // Returning here skips base.OnEnable entirely, so none of the base enable logic runs
            // without a camp entity or before Logic is ready.
            gameObject.SetActive(false);
            return;
        }

        if (_slotsHudsContainerGO != null)
            _slotsHudsContainerGO.SetActive(true);

        base.OnEnable();
    }

    protected override void OnDisable()
    {
        // The container is hidden on disable unless slot picking mode is active, so slot HUDs stay
        // visible while a slot is being picked.
        base.OnDisable();

        // Specific reset stuff!
        if (CampEntitiesSlotsManager.Get(true) != null && !CampEntitiesSlotsManager.Get(false)._SlotPickingMode
            && _slotsHudsContainerGO != null)
            _slotsHudsContainerGO.SetActive(false);
    }
    #endregion

    #region Methods

    public void ForceHUDSlotsActivation(bool active)
    {
        if (_slotsHudsContainerGO == null)
            return;

        // Because it always deactivates first, passing true cycles the container off and on. This
        // re-runs OnDisable and OnEnable on its children even if it was already active.
        _slotsHudsContainerGO.SetActive(false); // Reset
        if (active)
            _slotsHudsContainerGO.SetActive(true);
    }

    public void ForceHUDSlotsDraggedCharInfoRefresh()
    {
        for (int i = 0; i < _slotsDraggedCharInfoHuds.Length; ++i)
        {
            // Each HUD is hidden, and only the one whose slot is the hovered slot is shown again.
            // With no hovered slot, all of them stay hidden.
            if (_slotsDraggedCharInfoHuds[i] == null || _targetAsCampEntity.Slots[i] == null)
                continue;

            _slotsDraggedCharInfoHuds[i].gameObject.SetActive(false);
            // We show the one that is hovered (cause he can be dragged over entities easily).
            if (_targetAsCampEntity.Slots[i] == EntityHighligther.Get()._HoveredCampEntitySlot)
                _slotsDraggedCharInfoHuds[i].gameObject.SetActive(true);
        }
    }
    public void ForceHUDSlotsDraggedCharInfoRefresh(bool force)
    {
        for (int i = 0; i < _slotsDraggedCharInfoHuds.Length; ++i)
        {
            if (_slotsDraggedCharInfoHuds[i] == null || _targetAsCampEntity.Slots[i] == null)
                continue;

            _slotsDraggedCharInfoHuds[i].gameObject.SetActive(false);
            // We show the one that is hovered (cause he can be dragged over entities easily).
            if (_targetAsCampEntity.Slots[i] == EntityHighligther.Get()._HoveredCampEntitySlot || force)
            {
                if (_targetAsCampEntity is FireCampEntity && _targetAsCampEntity.Slots[i].AssignedCharacter != null)
                    continue;

                _slotsDraggedCharInfoHuds[i].gameObject.SetActive(true);
            }
        }
    }

    public override Entity Target
    {
        get { return base.Target; }
        set
        {
            base.Target = value;

            // Read from _target after the base setter has run, so the cast reflects the new value.
            // A target that is not a CampEntity leaves the slot HUDs pointing at their previous
            // slots.
            _targetAsCampEntity = _target as CampEntity;
            if (_targetAsCampEntity != null)
            {
                if (_conditionGauge != null)
                    _conditionGauge.gameObject.SetActive(_targetAsCampEntity.UsesConditionSystem);

                for (int i = 0; i < _slotsHuds.Length; ++i)
                {
                    if (_slotsHuds[i] == null || _targetAsCampEntity.Slots[i] == null)
                        continue;

                    _slotsHuds[i].TargetSlot = _targetAsCampEntity.Slots[i];
                }

                for (int i = 0; i < _slotsDraggedCharInfoHuds.Length; ++i)
                {
                    if (_slotsDraggedCharInfoHuds[i] == null || _targetAsCampEntity.Slots[i] == null)
                        continue;

                    _slotsDraggedCharInfoHuds[i].TargetSlot = _targetAsCampEntity.Slots[i];
                }
            }
        }
    }

    protected override void RefreshContent()
    {
        // Assumes a camp entity is set, which OnEnable ensures before the HUD can be shown.
        _actionNameLbl.text = _targetAsCampEntity._ActionName;
        _actionNameLbl.color = _targetAsCampEntity._NeedsToExecuteAction ? __ACTION_NAME_LBL_COLOR_WILL_EXECUTE : __ACTION_NAME_LBL_COLOR_WILL_NOT_EXECUTE;

        if (_targetAsCampEntity.UsesConditionSystem && _conditionGauge != null)
        {
            _conditionGauge.Init(null, Mathf.RoundToInt(_targetAsCampEntity.Condition), Mathf.RoundToInt(CampEntity.__MAX_CONDITION), 0f);
        }

        for (int i = 0; i < _slotsHuds.Length; ++i)
        {
            if (_slotsHuds[i] == null || _targetAsCampEntity.Slots[i] == null)
                continue;

            // A slot HUD is shown only while its slot has an assigned character, so empty slots
            // show nothing.
            _slotsHuds[i].gameObject.SetActive(false); // Reset
            if (_targetAsCampEntity.Slots[i].AssignedCharacter != null)
                _slotsHuds[i].gameObject.SetActive(true);
        }

        if (_opinionGauge != null)
        {
            // Hidden unless at least two characters are assigned.
            _opinionGauge.gameObject.SetActive(_targetAsCampEntity._AssignedCharacters.Count > 1);
            float opinion = _targetAsCampEntity._AverageOpinion;
            // For example, an average of 50 gives (50 + 100) / 200 = 0.75, while -100 maps to 0
            // and 100 maps to 1.
            _opinionGauge.value = (opinion - -100f) / 200f; // Remap (-100 to 100 scale to 0 to 1)
        }
    }
    #endregion
}
