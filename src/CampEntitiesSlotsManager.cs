/*
 * Keeps a registry of camp entity slots and drives a "slot picking" mode, which is on whenever a
 * character to place is stored. EnableCharacterSlotPickingMode stores that character and then
 * branches on the stored value. Turning the mode on saves the world camera's event mask and
 * narrows it to camp slots and background. Turning it off restores the saved mask and the
 * camp-entities-only HUD. Either way it updates hover highlighting and slot visibility through the
 * DisplayAllSlots overloads, which walk the shared slot list. DisableCharacterSlotPickingMode
 * simply passes null.
 */
using UnityEngine;

using System.Collections.Generic;

// ---

public class CampEntitiesSlotsManager : TPSingleton<CampEntitiesSlotsManager>
{
    /// <summary>
    /// Filled only through AddSlot; every loop below skips null entries, so destroyed or unset
    /// slots left in the list are tolerated.
    /// </summary>
    protected List<CampEntitySlot>      _slots;

    // -------------------------

    public CharacterEntity  _SlotPickingCharacter { get; protected set; }

    // ---

    protected int               _worldCamMaskBckp = -1;

    // -------------------------

    public CampEntitiesSlotsManagerDebug CustomDebug;

    #region TPSingleton

    protected override void Awake()
    {
        base.Awake();

        // Created here, so AddSlot calls that run before this Awake would find no list.
        _slots = new List<CampEntitySlot>();
    }

    // ---

    protected override void Start()
    {
        base.Start();
    }

    #endregion

    // -----

    #region TPSingleton

    protected override void Update()
    {
        base.Update();
    }

    // ---

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    // ---

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    // ---

    public override void Init()
    {
        base.Init();
    }

    #endregion

    // -----

    public void AddSlot(CampEntitySlot slot)
    {
        _slots.Add(slot);
    }

    // ----

    public void DisplayAllSlots(bool display)
    {
        // Hiding while the drag-and-drop tablet reports its slots as displayed does not hide
        // anything; it switches to showing only unfilled slots and returns.
        if(!display && TPSingleton<CharacterDragAndDropTablet>.Get()._slotDisplayed)
        {
            TPSingleton<CampEntitiesSlotsManager>.Get().DisplayAllSlots(true, true);
            return;
        }

        for(int i = 0; i < _slots.Count; i++)
        {
            if(_slots[i] != null)
            {
                _slots[i].gameObject.SetActive(display);
            }
        }
    }

    // ----

    public void DisplayAllSlots(bool display, bool onlyNotFilledSlots)
    {
        for(int i = 0; i < _slots.Count; i++)
        {
            if(_slots[i] != null)
            {
                // Only when showing with the filter on are filled slots hidden; every other
                // combination sets all slots to the display value.
                if(display && onlyNotFilledSlots)
                {
                    if(_slots[i].AssignedCharacter == null)
                    {
                        _slots[i].gameObject.SetActive(display);
                    }
                    else
                    {
                        _slots[i].gameObject.SetActive(false);
                    }
                }
                else
                {
                    _slots[i].gameObject.SetActive(display);
                }
            }
        }
    }

    // -----

    public void DisplayAllSlotsInfo(bool display)
    {
        for(int i = 0; i < _slots.Count; i++)
        {
            // Slots whose owner object is inactive are neither shown nor hidden here.
            if(_slots[i] != null && _slots[i].OwnerEntity.gameObject.activeSelf)
            {
                // Fire camp slots get their info shown only while empty, whereas slots of other
                // entities show it regardless of assignment.
                if(display && _slots[i].OwnerEntity is FireCampEntity)
                {
                    if(_slots[i].AssignedCharacter == null)
                    {
                        _slots[i].OnHover(true, true);
                    }
                }
                else if(display)
                {
                    _slots[i].OnHover(true, true);
                }
                else
                {
                    _slots[i].OnHover(false, true);
                }
            }
        }
    }

    // ----

    /// <summary>
    /// Enabled the Slot modes by assigning the character that will be 
    /// added to a camp entity's slot.
    /// Enables the world camera as UI camera and disables the free camera
    /// and the HUD
    /// </summary>
    public void EnableCharacterSlotPickingMode(CharacterEntity character)
    {
        // Must be set before the branch, because _SlotPickingMode is computed from this field;
        // passing null is how the mode is turned off.
        _SlotPickingCharacter = character;

        if(_SlotPickingMode)
        {
            // Enable WorldCam as UI Cam

            _worldCamMaskBckp = TPSingleton<Logic>.Get().WorldCamAsUICam.eventReceiverMask.value;

            // Shift binds tighter than |, so the mask holds exactly two bits, one per layer;
            // events then reach only camp slots and the camp background.
            TPSingleton<Logic>.Get().WorldCamAsUICam.eventReceiverMask.value = 1 << Constants.__LAYER_CAMP_SLOTS | 1 << Constants.__LAYER_CAMP_BG;

            TPSingleton<Logic>.Get().EnableCampEntitiesOnlyHUD(false);

            TPSingleton<Logic>.Get().EnableCampHUD(true);
        }
        else
        {
            // Disable WorldCam as UI Cam

            if(_worldCamMaskBckp != -1)
            {
                // Restores the mask saved when picking mode was turned on.
                TPSingleton<Logic>.Get().WorldCamAsUICam.eventReceiverMask.value = _worldCamMaskBckp;
            }

            TPSingleton<Logic>.Get().EnableCampEntitiesOnlyHUD(true);
        }

        // --- Stop big slots jiggling
        TPSingleton<EntityHighligther>.Get().HideHover(_SlotPickingMode, true);

        // --- Display slots
        DisplayAllSlots(_SlotPickingMode);
    }

    // -----

    public void DisableCharacterSlotPickingMode()
    {
        // Null clears _SlotPickingCharacter, so the shared method takes its "off" branch.
        EnableCharacterSlotPickingMode(null);
    }

    // ----- 

    public bool _SlotPickingMode
    {
        // Derived, not stored, so it can never disagree with _SlotPickingCharacter.
        get { return _SlotPickingCharacter != null; }
    }

    // -----

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    // ----

    #region Debug

    [System.Serializable]
    public class CampEntitiesSlotsManagerDebug
    {

    }

    #endregion
}
