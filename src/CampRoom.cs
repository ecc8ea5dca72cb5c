using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Everything that's specific to a camp room.
/// </summary>
public class CampRoom : Room
{
    #region Fields / Properties
    // Name of the GameObject containing the CharacterEntities.
    private const string __CHARACTERS_CONTAINER_NAME = "Characters";

    // Defines a priority (from lowest to highest) in which each camp entities will execute their action.
    // It's important for the campfire to feed **before** we give our food to anyone else ('sharing is caring')
    public CampEntity[] CampEntitiesExecutionOrder;

    [SerializeField]
    protected float[] _AutoScrollSpots;

    public Vector3 LastRecordedMousePosition;

    // Slots in which characters without an assigned slot are placed.
    public CampEntitySlot[] DefaultSlots = new CampEntitySlot[8];

    // Public get/Protected set.
    public bool _ExecutingCampActions { get; protected set; }

    // Public get/Protected set.
    public CampEntity _CurrentlyActingCampEntity { get; protected set; }

    protected int _closestAutoScrollSpot;
    public int ClosestAutoScrollSpot
    {
        get
        {
            return _closestAutoScrollSpot;
        }
    }
    #region Debug
    // METADATA
    // Date: 14/11/2015
    // Description: CustomDebug variable for the Inspector.
    public CampRoomDebug CustomDebug2;

    [Serializable]
    public class CampRoomDebug
    {
        public CampRoomDebug()
        {
        }
    }
    #endregion
    #endregion

    #region UNITY METHODS
    /// <summary>
    /// This function is called when the script instance is being loaded.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Start is called on the frame when a script is enabled just before 
    /// any of the Update methods is called the first time.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        Logic.Get().CampRoom = this;
        Logic.Get().EnableCampHUD(true);

        // We need to compute all the position of our AutoScrollSpots.
        RefreshAutoScrollSpotPositionsForCurrentAspectRatio();
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// This function is called when the object becomes enabled and active.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
    }

    /// <summary>
    /// This function is called when the behaviour becomes disabled () or inactive.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
    }
    #endregion

    #region ROOM MANAGEMENT
    /// <summary>
    /// Functions to execute when the room is opened.
    /// </summary>
    public override void Open()
    {
        // We make sure that we are not in CharactersSlots picking mode (so that naturally, when the window
        // is reopened the UI doesn't show the picking mode anymore.
        CampEntitiesSlotsManager.Get().EnableCharacterSlotPickingMode(null);

        Logic.Get().EnableCampHUD(true);

        // We want to see the 'Advance Time' btn only if the campOutsideBase quest is done!
        Logic.Get().AdvanceTimeBtn.gameObject.SetActive(QuestManager.Get()._ShouldAdvanceTimeBtnBeUnlocked);

        // In the camp, we don't want the user to see the 'BackToCamp' button nor the 'DraggedCharacterPortrait'.
        Logic.Get().BackToCampBtn.gameObject.SetActive(false);
        Logic.Get().DraggedCharacterPortrait.gameObject.SetActive(false);
        Logic.Get().AutoScrollBtnsContainer.SetActive(true);

        base.Open();

        SoundManager.Get().FadeMusicAttenuation(1f, 2f);

        // METADATA
        // Date: 14/10/2015
        // Description: We handle the appearance of the Radio.
        if (GameFlags.Get().GetFlag("Radio").value)
        {
            CampEntity radioCampEntity = GetCampEntity("RadioEntity");
            if (radioCampEntity != null && radioCampEntity.WaitingToAppear)
            {
                // The radio shows up with a camera scroll only once its flag is set and it has not
                // appeared yet.
                StartCoroutine(ExtraordinaryEntityAppear(radioCampEntity));
            }
        }
    }

    /// <summary>
    /// Functions to execute when the room is closed.
    /// </summary>
    public override void Close()
    {
        // We make sure that we are not in CharactersSlots picking mode (so that naturally, when the window
        // is reopened the UI doesn't show the picking mode anymore.
        CampEntitiesSlotsManager.Get().EnableCharacterSlotPickingMode(null);

        Logic.Get().EnableCampHUD(false);

        Logic.Get().AdvanceTimeBtn.gameObject.SetActive(false);

        // Also, we want to DISABLE the 'DraggedCharacterPortrait', cause when the Camp is Out of Battle, we don't want the user to see it!
        Logic.Get().BackToCampBtn.gameObject.SetActive(true); // Since we are leaving the camp, we want to see it...
        Logic.Get().DraggedCharacterPortrait.gameObject.SetActive(false); // But we don't to see the dragged one...
        Logic.Get().AutoScrollBtnsContainer.SetActive(false);

        base.Close();
    }

    /// <summary>
    /// Returns all camp entities waiting to execute their action.
    /// </summary>
    public List<CampEntity> EntitiesNeedingToExecuteAction
    {
        get
        {
            List<CampEntity> entitiesNeedingToExecuteAction = new List<CampEntity>();
            for (int i = 0; i < CampEntitiesExecutionOrder.Length; i++)
            {
                if (CampEntitiesExecutionOrder[i] == null || !CampEntitiesExecutionOrder[i]._NeedsToExecuteAction)
                {
                    continue;
                }

                entitiesNeedingToExecuteAction.Add(CampEntitiesExecutionOrder[i]);
            }

            return entitiesNeedingToExecuteAction;
        }
    }

    /// <summary>
    /// Returns all camp entities waiting to remove their camp action.
    /// </summary>
    public List<CampEntity> EntitiesNeedingToRemoveAction
    {
        get
        {
            List<CampEntity> entitiesNeedingToRemoveAction = new List<CampEntity>();
            for (int i = 0; i < CampEntitiesExecutionOrder.Length; i++)
            {
                if (CampEntitiesExecutionOrder[i] == null || !CampEntitiesExecutionOrder[i].NeedToRemoveCampAction)
                {
                    continue;
                }

                entitiesNeedingToRemoveAction.Add(CampEntitiesExecutionOrder[i]);
            }

            return entitiesNeedingToRemoveAction;
        }
    }

    /// <summary>
    /// Gets the camp entity with the given name.
    /// </summary>
    /// <returns>The camp entity.</returns>
    /// <param name="nameToFind">Name to find.</param>
    public CampEntity GetCampEntity(string nameToFind)
    {
        for (int i = 0; i < _Entities.Count; i++)
        {
            if (_Entities[i].name == nameToFind)
            {
                return _Entities[i] as CampEntity;
            }
        }

        return null;
    }

    /// <summary>
    /// Coroutine that handles the executions of the actions for each camp entities.
    /// </summary>
    /// <param name="durationPerAction">Duration per action.</param>
    public IEnumerator ExecuteCampActions(float durationPerAction)
    {
        DisplayAllEntitiesLabel(false);
        DisplayAllCampEntitiesLabel(false);
        Logic.Get().AutoScrollBtnsContainer.SetActive(false);

        _ExecutingCampActions = true;

        // METADATA
        // Date: 14/10/2015
        // Description: We want the smoke that exist on the lost planet to appear before the actions are computed.
        EffectsLog.Get().FlushDynamicLog();

        // CampEntities are 'ordered' in the same order in which we will compute their action at the day end.
        // EntitiesNeedingToExecuteAction gives us only the CampEntities whose action needs to be computed.
        List<CampEntity> entitiesNeedingToExecuteAction = EntitiesNeedingToExecuteAction;
        // With no entity needing to act, Count is 0 and this float division gives infinity rather
        // than throwing; each acting entity advances the day visuals by an equal share, e.g. 4
        // entities give 0.25 each.
        float dayTimeOffset = 1f / entitiesNeedingToExecuteAction.Count;
        for (int i = 0; i < entitiesNeedingToExecuteAction.Count; i++)
        {
            if (entitiesNeedingToExecuteAction[i] == null)
            {
                continue;
            }

            if (_extendedDebug.Logs)
            {
                TPDebug.Log(String.Format("Waiting for {0}'s action to be executed", entitiesNeedingToExecuteAction[i]._Name), this);
            }

            // Save the currently acting CampEntity (we also unsave it after the loop).
            _CurrentlyActingCampEntity = entitiesNeedingToExecuteAction[i];

            // METADATA
            // Date: 14/10/2015
            // Description: We handle the advancement of the light in the forest depending on the order
            // on the entities action's are executed!
            // We also introduce durationPerAction
            StartCoroutine(DayManager.Get().AdvanceTimeVisuals(dayTimeOffset, durationPerAction));

            // Actions run one after another in CampEntitiesExecutionOrder: each entity's coroutine
            // must finish before the next starts, while the time visuals for that step run
            // alongside it without being awaited.
            yield return StartCoroutine(entitiesNeedingToExecuteAction[i].GoToAndExecuteAction(durationPerAction));
        }

        if (_extendedDebug.Logs)
        {
            TPDebug.Log("All actions executed!", this);
        }

        // Once every camp entity has executed its action, the ones that need it remove their camp action.
        List<CampEntity> entitiesNeedingToRemoveAction = EntitiesNeedingToRemoveAction;
        for (int i = 0; i < entitiesNeedingToRemoveAction.Count; i++)
        {
            if (entitiesNeedingToRemoveAction[i] == null)
            {
                continue;
            }

            entitiesNeedingToRemoveAction[i].RemoveCampAction();
        }

        // No camp entity is acting anymore.
        _CurrentlyActingCampEntity = null;

        // METADATA
        // Date: 14/10/2015
        // Description: We use a bool to keep track of the moment where we are executing CampActions.
        _ExecutingCampActions = false;
        DisplayAllEntitiesLabel(true);
        DisplayAllCampEntitiesLabel(true);
        Logic.Get().AutoScrollBtnsContainer.SetActive(true);
    }
    #endregion

    #region OVERRIDED METHODS
    /// <summary>
    /// Generates the room content (_BgTransform, _BgContainer).
    /// </summary>
    public override void GenerateVisualContent()
    {
        _roomContent = GetComponentInChildren<RoomContent>();
        Debug.Log("after GetComponentInChildren: " + Time.realtimeSinceStartup);

        // LoadDynamicPropsContent() will load the content
        LoadDynamicPropsContent();
    }

    /// <summary>
    /// Generates all the entities content, that will be displayed in the room.
    /// </summary>
    public override void GenerateEntitiesContent()
    {
        // Base.GenerateEntitiesContent() will handle the loading of the content
        // defined by the developper in the Unity's Inspector.
        base.GenerateEntitiesContent();

        // Add the Entities (not CharacterEntities) that were placed in the Scene
        // by the developper for this Room.
        Entity[] entitiesInChildrens = GetComponentsInChildren<Entity>();
        for (int i = 0; i < entitiesInChildrens.Length; i++)
        {
            _Entities.Add(entitiesInChildrens[i]);
        }
        entitiesInChildrens = null;

        // Iterate through __Characters and assign a slot to each one that wasn't yet handled (parent == null).
        for (int i = 0; i < CharacterEntity.__Characters.Count; i++)
        {
            CharacterEntity charEntity = CharacterEntity.__Characters[i];
            // Characters that already have a parent were placed elsewhere and are skipped, so each
            // character is assigned at most once here.
            if (charEntity == null || charEntity.transform.parent != null)
            {
                continue;
            }

            // A null SlotId means the character never had a slot and goes to a default slot; an
            // empty string means it was saved with no slot at all. The null test must come first,
            // since any other value is parsed as an id.
            if (charEntity._SavedData.SlotId == null)
            {
                PlaceCharacterInFirstDefaultSlotAvailable(charEntity);
            }
            // ALWAYS CHECK DEFAULT SLOTS FIRST!
            else if (charEntity._SavedData.SlotId == String.Empty)
            {
                charEntity.CurrentSlot = null;
            }
            else
            {
                // GetSlotById can return null when the entity is unknown or the index is out of
                // range, which leaves the character without a slot.
                charEntity.CurrentSlot = GetSlotById(charEntity._SavedData.SlotId);
            }
        }

        // The loaded plane uses and research need the entities, which exist only from here on.
        #region Plane Camp
        // A value of -1 leaves the plane action as configured; 0 removes it.
        if (Logic.Get().PlaneUsesOnLoad != -1)
        {
            // Entities are found by GameObject name, so renaming these objects in the scene turns
            // these lookups into null.
            CampEntity planeCampEntity = GetCampEntity("PlaneEntity");
            if (planeCampEntity != null)
            {
                // If player has used the plane ALL of its uses, he won't be able to use it here (we remove its CampAction, so that it doesn't show)
                if (Logic.Get().PlaneUsesOnLoad == 0)
                {
                    planeCampEntity.RemoveCampAction(planeCampEntity._Action);
                }
                else
                {
                    // If he still have some uses, update the uses count displayed on it.
                    planeCampEntity._Action.NbUses = Logic.Get().PlaneUsesOnLoad;
                }
            }
        }
        #endregion

        #region Library
        if (Crafting.Get()._IsResearchComplete)
        {
            CampEntity libraryCampEntity = GetCampEntity("LibraryEntity");
            if (libraryCampEntity != null)
            {
                libraryCampEntity.RemoveCampAction(libraryCampEntity._Action);
            }
        }
        #endregion
    }

    /// <summary>
    /// Frees the room content.
    /// </summary>
    public override void FreeContent()
    {
    }

    /// <summary>
    /// Verifies if the given character is currently placed in one of the 'default' slots (i.e its CurrentSlot
    /// variable is equal to a slot located in DefaultSlots)
    /// </summary>
    /// <param name="character">Character to verify.</param>
    public bool IsCharacterInADefaultSlot(CharacterEntity character)
    {
        if (DefaultSlots == null)
        {
            TPDebug.LogError(String.Format("IsCharacterInADefaultSlot() => DefaultSlots is null. Aborting.."),
                this);

            return false;
        }

        // A character with no slot is never in a default slot.
        if (character.CurrentSlot == null)
        {
            return false;
        }

        for (int i = 0; i < DefaultSlots.Length; i++)
        {
            if (DefaultSlots[i] != null && character.CurrentSlot == DefaultSlots[i])
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Makes the given character be placed in the FIRST available DefaultSlot.
    /// </summary>
    /// <param name="character">Character to place.</param>
    public void PlaceCharacterInFirstDefaultSlotAvailable(CharacterEntity character)
    {
        // If the variable isn't initialized.
        if (DefaultSlots == null)
        {
            TPDebug.LogError(String.Format("PlaceCharacterInFirstDefaultSlotAvailable() => DefaultSlots is null. Aborting.."),
                this);

            return;
        }

        // If the param character is already in a Default slot, we quit the function.
        if (IsCharacterInADefaultSlot(character))
        {
            return;
        }

        // Slots are filled in array order, so the lowest-index free slot is taken; when all are
        // taken, only an error is logged and the character's slot stays unchanged.
        for (int i = 0; i < DefaultSlots.Length; i++)
        {
            if (DefaultSlots[i] != null && DefaultSlots[i].AssignedCharacter == null)
            {
                character.CurrentSlot = DefaultSlots[i];

                return;
            }
        }

        TPDebug.LogError("PlaceCharacterInFirstDefaultSlotAvailable() => no empty slot found in DefaultSlots.. Aborting..",
            this);
    }

    /// <summary>
    /// Returns the slot using its id.
    /// </summary>
    /// <returns>The slot by id.</returns>
    /// <param name="id">Id.</param>
    public CampEntitySlot GetSlotById(string id)
    {
        // Id is pretty simple: It contains the name of the entity, and the index of his slot, separated by '|'. 
        // **Just need to split the string**

        string[] strings = id.Split(new char[] { '|' });
        // The id is "entityName|slotIndex", e.g. "LibraryEntity|1" gives slot 1 of LibraryEntity.
        // An id without '|' makes strings[1] throw, and a non-numeric index makes Int32.Parse
        // throw.
        CampEntity entity = GetCampEntity(strings[0]);
        if (entity != null)
        {
            #region Extensive check
            // We assume nobody threw new strings like "blabla|12" or "it's raining|234" in Entrances and StartRoom..
            int slotIndex = Int32.Parse(strings[1]);
            if (slotIndex < 0 || slotIndex >= entity.Slots.Count)
            {
                TPDebug.LogError(String.Format("GetSlotById() => index '{0}' in id '{1}' is out of bounds. Aborting...", slotIndex, id),
                    this);

                return null;
            }
            #endregion

            return entity.Slots[slotIndex];
        }

        return null;
    }
    #endregion

    /// <summary>
    /// Changes the ambient SFX.
    /// </summary>
    /// <param name="clip">Clip.</param>
    public void ChangeAmbientSfx(AudioClip clip = null)
    {
        // METADATA
        // Date: 06/05/2016
        // Description: Addition of a ' true' to tell the system to loop. Before that, 
        // the ambient sound was virtually cut at 10s..
        _roomContent.SetAmbient(clip, true);
    }

    #region ENTITIES SCRIPTED MANAGEMENT
    #region Approach / Move To
    /// <summary>
    /// Coroutine shared by entities that are out of Camp/ and need to move a certain distance 
    /// by auto-scrolling (like SIEGE, KATE..), and then, **approaching** in and going back to their original 
    /// positions.
    /// </summary>
    /// <returns>The entity appear.</returns>
    /// <param name="entity">Entity that has to use the method, KATE, SIEGE (something you can make appear in Camp..)</param>
    public IEnumerator ExtraordinaryEntityAppear(CampEntity entity)
    {
        ParallaxScrollingCam.Get().EnableManualScrolling(false, true);
        Logic.Get().EnableHUD(false);

        SoundManager.Get().PlayCamSwipeInSound();

        yield return EffectsLog.Get().StartCoroutine(ParallaxScrollingCam.Get().AutoScrollTo(entity._transform.position.x, 2f, false, false));

        // Appear should take care of the check if it has already appeared but we do it
        // anyway because the CampEntity must always test if he has appeared or not
        //
        // In normal circonstances, CampEntity is already appeared, here, we need to wait
        // because the room has just been instantiated!
        if (entity.WaitingToAppear)
        {
            yield return EffectsLog.Get().StartCoroutine(entity.Appear(true));
        }

        Logic.Get().EnableHUD(true);
        ParallaxScrollingCam.Get().EnableManualScrolling(true);
    }
    #endregion

    #region Auto Scroll
    /// <summary>
    /// The index is checked again here because the coroutine can be started without going through
    /// the public wrappers.
    /// </summary>
    protected IEnumerator AutoScrollCamToSpotCoroutine(int spotIndex)
    {
        if (spotIndex < 0 || spotIndex >= _AutoScrollSpots.Length)
        {
            TPDebug.LogError("Can't AutoScrollCamToSpot if index is out of bounds! Aborting...", this);
            yield break;
        }

        // METADATA
        // Date: 01/02/2017
        // Description: Make sure we aren't in a popup or just after advancing time to prevent cheese.
        if (ParallaxScrollingCam.Get()._IsAutoScrolling
            || Logic.Get().IsAnyPopupVisible
            || Logic.Get().CurrentRoom != this
            || DayManager.Get()._AdvancingTime)
        {
            yield break;
        }

        // The target becomes the closest spot before scrolling starts, so offsets computed during
        // the scroll are taken from the target.
        _closestAutoScrollSpot = spotIndex;

        Logic.Get().EnableHUD(false);

        SoundManager.Get().PlayCamSwipeInSound();

        yield return StartCoroutine(ParallaxScrollingCam.Get().AutoScrollTo(_AutoScrollSpots[spotIndex], 0.1f, false, true));

        Logic.Get().EnableHUD(true);
    }

    /// <summary>
    /// Makes the camera smoothly scroll to the given spot index.
    /// </summary>
    /// <param name="spotIndex">Spot index.</param>
    public void AutoScrollCamToSpot(int spotIndex)
    {
        if (spotIndex < 0 || spotIndex >= _AutoScrollSpots.Length)
        {
            TPDebug.LogError("Can't AutoScrollCamToSpot if index is out of bounds! Aborting...", this);
            return;
        }

        if (gameObject.activeInHierarchy == false)
        {
            return;
        }

        StartCoroutine(AutoScrollCamToSpotCoroutine(spotIndex));
    }

    /// <summary>
    /// Makes the camera smoothly scroll to the next or previous spot from the currently closest to it.
    /// </summary>
    // Offset can be 1 (next) or -1 (previous)
    public void AutoScrollCamToSpotOffset(int offset = 1)
    {
        if (gameObject.activeInHierarchy == false)
        {
            return;
        }

        // Recomputes the closest spot from the camera position, with the scroll direction deciding
        // which neighbour counts when between spots.
        ComputeClosestAutoScrollSpot(offset);

        // Makes sure we don't go too far (right OR left).
        if (_closestAutoScrollSpot + offset < 0
            || _closestAutoScrollSpot + offset > _AutoScrollSpots.Length - 1)
        {
            return;
        }

        StartCoroutine(AutoScrollCamToSpotCoroutine(_closestAutoScrollSpot + offset));
    }

    /// <summary>
    /// Returns the index of the closest AutoScrollSpot from the current screenPosition.
    /// </summary>
    public int GetClosestAutoScrollSpot()
    {
        // We get the current ScrollOffset.
        float scrollOffest = ParallaxScrollingCam.Get()._posScrollOffset.x;

        // Exact matches at either end are returned directly; positions between two spots go to the
        // nearer one, with ties going to the higher index, and positions outside the range clamp
        // to the nearest end.
        if (_AutoScrollSpots[0] == scrollOffest)
        {
            return 0;
        }

        if (_AutoScrollSpots[_AutoScrollSpots.Length - 1] == scrollOffest)
        {
            return _AutoScrollSpots.Length - 1;
        }

        for (int i = 0; i < _AutoScrollSpots.Length - 1; i++)
        {
            if (_AutoScrollSpots[i] <= scrollOffest
                && scrollOffest <= _AutoScrollSpots[i + 1])
            {
                if (Mathf.Abs(_AutoScrollSpots[i] - scrollOffest) < Mathf.Abs(_AutoScrollSpots[i + 1] - scrollOffest))
                {
                    return i;
                }

                return i + 1;
            }
            else if (scrollOffest <= _AutoScrollSpots[i]
                     && i == 0)
            {
                return 0;
            }
            else if (scrollOffest >= _AutoScrollSpots[i + 1]
                     && i + 1 == _AutoScrollSpots.Length - 1)
            {
                return i + 1;
            }
        }

        // Shouldn't happen but just to stay safe..
        return 0;
    }

    public void ComputeClosestAutoScrollSpot(float offset)
    {
        // We get the current ScrollOffset.
        float scrollOffest = ParallaxScrollingCam.Get()._posScrollOffset.x;

        // Handle extremes.
        if (_AutoScrollSpots[0] == scrollOffest)
        {
            _closestAutoScrollSpot = 0;
            return;
        }

        if (_AutoScrollSpots[_AutoScrollSpots.Length - 1] == scrollOffest)
        {
            _closestAutoScrollSpot = _AutoScrollSpots.Length - 1;
            return;
        }



        // Starts at 1 because index 0 was handled above. Between two spots, the lower one is kept
        // when moving forward and the higher when moving back, so the next offset move lands on
        // the spot ahead. If the position is past every spot, the previous value stays.
        for (int i = 1; i < _AutoScrollSpots.Length; i++)
        {
            // Within 1 unit of a spot counts as standing on it, so small drift does not skip a
            // spot.
            if (TPHelpers.IsApproxEqual(_AutoScrollSpots[i], scrollOffest, 1f))
            {
                _closestAutoScrollSpot = i;
                break;
            }
            else if (_AutoScrollSpots[i] > scrollOffest)
            {
                if (offset < 0)
                {
                    _closestAutoScrollSpot = i;
                }
                else
                {
                    _closestAutoScrollSpot = i - 1;
                }
                break;
            }
        }
    }
    #endregion

    #region OnPress() / OnClick() / DragLogToBG()
    /// <summary>
    /// Handles a click on the background while picking a slot or sharing food.
    /// </summary>
    public void OnBgClicked()
    {
        // METADATA (modified)
        // Date: 21/03/2017
        // We use the same trick as CharacterEntity to make sure the slot correspond, otherwise some guys would try to 
        // cheat by releasing them outside the slot but inside the BG only to expand their slot surface and cheese CharacterSlot..
        if (CampEntitiesSlotsManager.Get()._SlotPickingMode)
        {
            // In picking mode, a simulated drag whose mouse moved since the press is not treated
            // as a click, so releasing off-slot over the background does not enlarge the slot's
            // hit area.
            if (CampEntitiesSlotsManager.Get()._SlotPickingCharacter.SimulateDrag
                && LastRecordedMousePosition != Input.mousePosition)
            {
                return;
            }

            CampEntitiesSlotsManager.Get()._SlotPickingCharacter.SimulateDrag = false;
        }
        else if (DayManager.Get()._SharingTheFood
                 && DayManager.Get().CurrentlyDraggedFoodId != null)
        {
            DayManager.Get().CurrentlyDraggedFoodSlot.SimulateDrag = false;
        }
    }

    public void OnBgPressed()
    {
        LastRecordedMousePosition = Input.mousePosition;

        if (CampEntitiesSlotsManager.Get()._SlotPickingCharacter != null)
        {
            Debug.Log("simulate drag ?: " + CampEntitiesSlotsManager.Get()._SlotPickingCharacter.SimulateDrag);
        }
    }

    public void OnBgDragged()
    {
        if (CampEntitiesSlotsManager.Get()._SlotPickingCharacter != null
            && CampEntitiesSlotsManager.Get()._SlotPickingCharacter.SimulateDrag)
        {
            return;
        }

        // A background drag counts as a click unless the picking character is already in a
        // simulated drag.
        OnBgClicked();
    }
    #endregion
    #endregion

    #region Label Handling
    public void DisplayAllEntitiesLabel(bool mustDisplay)
    {
        foreach (Entity entityInArray in _Entities)
        {
            if (entityInArray.AlwaysDisplayLbl)
            {
                entityInArray.DisplayEntityLbl(mustDisplay);
            }
        }
    }

    public void DisplayAllCampEntitiesLabel(bool mustDisplay)
    {
        foreach (Entity entityInArray in _Entities)
        {
            if (entityInArray is CampEntity)
            {
                if (mustDisplay)
                {
                    // Camp entities that already have assigned characters keep their label hidden.
                    if (!(entityInArray as CampEntity)._HasAssignedCharacters)
                    {
                        (entityInArray as CampEntity).DisplayEntityLbl(mustDisplay);
                    }
                    else
                    {
                        (entityInArray as CampEntity).DisplayEntityLbl(false);
                    }
                }
                else
                {
                    (entityInArray as CampEntity).DisplayEntityLbl(mustDisplay);
                }
            }
        }
    }

    public void RefreshAllEntitiesLabel()
    {
        if (_Entities == null)
        {
            return;
        }

        foreach (Entity entityInArray in _Entities)
        {
            if (entityInArray is CampEntity
                || entityInArray.AlwaysDisplayLbl)
            {
                entityInArray.RefreshEntityLbl();
            }
        }
    }

    /// <summary>
    /// Computes the auto scroll spots position for current aspect ratio.
    /// </summary>
    public void RefreshAutoScrollSpotPositionsForCurrentAspectRatio()
    {
        // We only refresh boundaries if we have the right number of slots.
        if (_AutoScrollSpots != null
           && _AutoScrollSpots.Length == 5)
        {
            // The aspect is compared after rounding to two decimals, so 4:3 (1.333...) matches
            // "1.33". Only the first and last of exactly 5 spots change; other aspects keep spot 0
            // as serialized.
            if (Camera.main.aspect.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) == "1.33")
            {
                _AutoScrollSpots[0] = -34.2f;
                _AutoScrollSpots[4] = 34.2f;
            }
            else if (Camera.main.aspect.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) == "1.60")
            {
                _AutoScrollSpots[0] = -32.43f;
                _AutoScrollSpots[4] = 32.7f;
            }
            else // == 1.77, but for all cases
            {
                _AutoScrollSpots[4] = 31.7f;
            }
        }
    }

    #endregion

    #region DEBUG
    /// <summary>
    /// Intercepts F1-F12 inputs
    /// </summary>
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion
}
