/*
 * Base component for an action an entity offers. GoToNextStep either runs the action at once or
 * hands it to the popup chosen by IntermediaryPopup. PrepareAndExecute clears the effects log and
 * lets an associated event take over. Otherwise it resolves a possible stealth check and fight,
 * then calls Execute. Execute grants skill xp, shows the result popup and counts down NbUses,
 * which may remove the action from its owner. Awake sets the owner from the parent and overrides
 * the display flags, so those settings depend on SkillToCheck and IntermediaryPopup at that
 * moment.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class CAction : TPBehavior {
	
#region variables
#region non-serialized
	/// <summary>
	/// Appended to the localization keys built by _Name, _Description and _Tooltip.
	/// </summary>
	public int Index = -1;
	public int MaxActors = 3;
    public bool DoDisplayActionResult = true;
    public bool ActionResultIsSequenced = true;
    /// <summary>
    /// Any value of 0 or below means unlimited uses, because Execute only decrements a positive
    /// count and removes the action when it reaches 0.
    /// </summary>
    public int NbUses = -1;
    
    protected bool _dontAddXpToSkillToCheck;
    protected bool _dontAddOpinionOnExecution;
    protected bool _hijackedByEvent;
    protected bool _fightOccurs;
    /// <summary>
    /// Set by FightOccuring and passed by Execute to the sequenced result display.
    /// </summary>
    protected string _monsterId;
    /// <summary>
    /// -1 means no stealth check was made for the current use.
    /// </summary>
    protected float _initialStealthSkillVal = -1f;
#endregion

#region serialized
    public string Name;
    public string Description;
    public string IconSpriteName;
    public bool IfLastOneDestroyEntity;
    public DataSkill SkillToCheck;
    public string OptionalStateDisplayId;
    public List<string> TooltipStates;
    public List<string> TooltipSkills;

    public E_CActionIntermediaryPopup IntermediaryPopup;
    public E_CActionResultDisplayType ResultDisplayType;
    public bool RemoveAllCActionsOnUse;
    
    /// <summary>
    /// Every entry must pass for AreConditionsMet to return true.
    /// </summary>
    public List<CActionsCondition> Conditions;
#endregion

#region cached
    /// <summary>
    /// Set in Awake from the parent object, or by ChangeOwnerEntity while still null. Execute and
    /// the localization properties read it.
    /// </summary>
    public Entity _OwnerEntity {
        get; 
        protected set;
    }
#endregion
#endregion


#region monobehaviour API
	protected override void Awake () {
        TPFlagsHelper.SetToZero(ref _cacheMask);
        base.Awake();

        // An action on a root object keeps a null owner until ChangeOwnerEntity assigns one.
        if (transform.parent != null) {
            _OwnerEntity = transform.parent.GetComponent<Entity>();
        }

        // Without a skill to check there is no result to show, so the display type is forced to
        // Nothing.
        if (SkillToCheck == null) {
            ResultDisplayType = E_CActionResultDisplayType.Nothing;
        }

        // Only actor-choice actions keep the sequenced display, because that path reads actors[0]
        // and the fight data from FightOccuring.
        if (IntermediaryPopup != E_CActionIntermediaryPopup.ActorsChoice) {
            ActionResultIsSequenced = false;
        }
    }

	protected override void Start () {
        base.Start();
    }

	protected override void Update () {
        base.Update();
    }

    protected override void OnEnable() {
        base.OnEnable();
    }

    protected override void OnDisable() {
        base.OnDisable();
    }
    
#endregion


#region public
	/// <summary>
	/// Both logs are flushed first so the result display only shows this use's entries. If an event
	/// takes over, the action is abandoned: no fight check, xp or use count change.
	/// </summary>
	public virtual void PrepareAndExecute(List<CharacterEntity> actors) {
        TPSingleton<EffectsLog>.Get().Flush();
        TPSingleton<EffectsLog>.Get().FlushDynamicLog();

        if (HijackedByEvent(actors)) {
            return;
        }

        FightOccuring(actors);

        Execute(actors);
	}

    /// <summary>
    /// Each non-null actor gains standard xp in SkillToCheck unless a subclass set
    /// _dontAddXpToSkillToCheck. The popup is always prepared before it is displayed.
    /// </summary>
    public virtual void Execute(List<CharacterEntity> actors) {
        for (int i = 0, iend = actors.Count; i < iend; i++) {
            if (actors[i] != null && SkillToCheck != null && !_dontAddXpToSkillToCheck) {
                actors[i].SkillGainStandardXp(SkillToCheck.name);
            }
        }

        if (DoDisplayActionResult) {
            PrepareActionResultPopup();

            if (ActionResultIsSequenced) {
                // The coroutine runs on the EffectsLog singleton, not on this object. It needs at
                // least one actor.
                TPSingleton<EffectsLog>.Get().StartCoroutine(TPSingleton<EffectsLog>.Get().DisplayCActionResultOutsideCamp(actors[0], _fightOccurs, _monsterId, _initialStealthSkillVal));
            } else {
                TPSingleton<Logic>.Get().ActionResultPopup.Display();
            }
        }

        // With NbUses at 2, it drops to 1 and the room's saved data records it. On the next use it
        // drops to 0 and the action is removed instead of saved.
        if (NbUses > 0) {
            NbUses--;
            if (NbUses == 0) {
                _OwnerEntity.RemoveCAction(this);
            } else {
                _OwnerEntity._OwnerRoom._SavedData.UpdateEntityCActionNbUses(this, NbUses);
            }
        }

        // Clears every action on the owner after this one has run.
        if (RemoveAllCActionsOnUse) {
            _OwnerEntity.RemoveAllCActions();
        }
    }
    
    /*! Called by Character before it executes. */
    public virtual float GetValueBeforeAction() {
        // -1 is the base that GetValueAfterAction adds to. With two actors at 40 and 55, the
        // default result is -1 + 40 + 55 = 94.
        return -1f;
    }

    /*! Called by Character during its execution. */
    public virtual float GetValueAfterAction(List<CharacterEntity> actors) {
        float targetVal = GetValueBeforeAction();

        for (int i = 0, iend = actors.Count; i < iend; i++) {
            if (actors[i] != null) {
                // SkillToCheck must be set whenever the list holds a non-null actor.
                targetVal += actors[i].GetSkillFinalValue(SkillToCheck.name);
            }
        }

        return targetVal;
    }

    /*! Called by Character before it executes. */
    public virtual float GetValuePercentageBeforeAction() {
        // By default the percentage variants return the raw values; subclasses may override them
        // separately.
        return GetValueBeforeAction(); 
    }

    /*! Called by Character during its execution. */
    public virtual float GetValuePercentageAfterAction(List<CharacterEntity> actors) {
        return GetValueAfterAction(actors);
    }

    public bool IsConditionMet(CActionsCondition condition) {
        // A null condition or type None passes. Any type not handled below fails.
        if (condition == null || condition.ConditionType == E_CActionConditionType.None)
            return true;

        if (condition.ConditionType == E_CActionConditionType.Flag) {
            GameFlag flag = TPSingleton<GameFlags>.Get().GetFlag(condition.idToCheck);
            // A flag that can't be found counts as unset.
            return flag != null && flag.value == true;
        }

        if (condition.ConditionType == E_CActionConditionType.CharacterStateValue) {
            CharacterEntity targetCharacter = _OwnerEntity as CharacterEntity;
            if (targetCharacter == null) {
                TPDebug.LogError("IsConditionMet() => CActionCondition of type \"CharacterStateValue\" HAVE TO have a CharacterEntity as owner. Abortiing...", this);
                return false;
            }
            // Any positive state value passes; zero or negative fails.
            return targetCharacter.GetStateValueFromId(condition.idToCheck) > 0;
        }

        if (condition.ConditionType == E_CActionConditionType.ItemInInventory) {
            return TPSingleton<Inventory>.Get().IsItemInInventory(condition.idToCheck);
        }

        return false;
    }

    public bool AreConditionsMet() {
        // Stops at the first failing condition; an empty list passes.
        for (int i = 0; i < Conditions.Count; i++) {
            if (IsConditionMet(Conditions[i]) == false)
                return false;
        }
        return true;
    }

    public void GoToNextStep() {
        // None executes at once with an empty actor list, so the xp loop does nothing. Other types
        // hand this action to the matching popup, and an unlisted type does nothing.
        if (IntermediaryPopup == E_CActionIntermediaryPopup.None) {
            PrepareAndExecute(new List<CharacterEntity>());
        } else if (IntermediaryPopup == E_CActionIntermediaryPopup.ActorsChoice) {
            TPSingleton<Logic>.Get().ActionActorsChoicePopup.Display(this);
        } else if (IntermediaryPopup == E_CActionIntermediaryPopup.Crafting) {
            TPSingleton<Logic>.Get().CraftingPopup.Display(this);
        } else if (IntermediaryPopup == E_CActionIntermediaryPopup.ItemSelection) {
            TPSingleton<Logic>.Get().UseItemPopup.Display(this);
        } else if (IntermediaryPopup == E_CActionIntermediaryPopup.CookWarning) {
            TPSingleton<Logic>.Get().CookWarningPopup.DisplayIfNeeded(this);
        }
    }
#endregion


#region protected
	/// <summary>
	/// Prepares the same popup that Execute will display next, using the sequenced flag to choose.
	/// </summary>
	protected virtual void PrepareActionResultPopup() {
        if (ActionResultIsSequenced) {
            TPSingleton<Logic>.Get().SequencedActionResultPopup.Prepare(_Name, _Description);
        } else {
            TPSingleton<Logic>.Get().ActionResultPopup.PrepareForEntity(_OwnerEntity, _Name, _Description);
        }
    }

    protected virtual string GetAssociatedEventId() {
        // Null by default; subclasses return an event id so that HijackedByEvent can replace the
        // action.
        return null;
    }

    protected virtual DataEvent GetAssociatedEvent() {
        return DataLookup.GetEvent(GetAssociatedEventId());
    }

    protected bool HijackedByEvent(List<CharacterEntity> actors) {
        DataEvent associatedEvent = GetAssociatedEvent();

        // When the event exists and reports DoesOccur, a random actor becomes the event's subject.
        // The action then stops, so the list must not be empty in that case.
        if (associatedEvent != null && associatedEvent.DoesOccur) {
            CharacterEntity someCharacter = actors[UnityEngine.Random.Range(0, actors.Count)];
            TPSingleton<Logic>.Get().EventPopup.Display(someCharacter, GetAssociatedEventId());
            return true;
        }
        return false;
    }

	protected void FightOccuring(List<CharacterEntity> actors) {
        // Fight state is reset on every call so an earlier use can't leak into this result.
        _fightOccurs = false;
        _initialStealthSkillVal = -1f;

        DataMonster monster = null;
        if (IntermediaryPopup == E_CActionIntermediaryPopup.ActorsChoice) {
            // Only the first actor is checked. A failed Stealth check starts a fight with the
            // current room's random monster.
            CharacterEntity actor = actors[0];
            _initialStealthSkillVal = actor.GetSkillFinalValue("Stealth");
            _fightOccurs = !actor.SkillCheck("Stealth");
            if (_extendedDebug.Logs) TPDebug.Log(_fightOccurs ? "Fight occurs!" : "Stealth mode succesfully engaged!", this);

            if (_fightOccurs) {
                _monsterId = TPSingleton<Logic>.Get().CurrentRoom._RandomMonster;
                monster = DataLookup.GetDataMonster(_monsterId);

                // Fighting reduces the damage: damage 20 with a modifier of 0.25 gives 20 * 0.75 =
                // 15 injury. A negative modifier raises it.
                float injuryValue = monster.GetDamage() * (1f - actor.GetSkillActionModifier("Fighting"));

                actor.AddToStateValueFromId("Injury", injuryValue, false, true);
                actor.SkillGainStandardXp("Fighting");
            }
            // Stealth xp is gained whether or not the check passed; Fighting xp is gained only
            // when a fight happened.
            actor.SkillGainStandardXp("Stealth");
            TPSingleton<EffectsLog>.Get().BackupDynamicLog(true);
        }
    }
    
    public virtual string _Name {
        get {
            // Every character shares the key family Entity_Character_CAction_Name_<Index>. Other
            // owners use their object name, so owner Well with Index 2 gives
            // Entity_Well_CAction_Name_2.
            return Localization.Get("Entity" + "_" + (((_OwnerEntity as CharacterEntity) == null) ? _OwnerEntity.name : "Character") + "_CAction_Name_" + Index);
        }
    }

    public string _Description {
        get {
            // Unlike _Name, this always uses the owner's object name, even for characters. It
            // returns an empty string when the key is missing.
            string entryName = "Entity_" + _OwnerEntity.name + "_CAction_Desc_" + Index;
            return Localization.Exists(entryName) ? Localization.Get(entryName) : string.Empty;
        }
    }

    public string _Tooltip {
        get {
            string entryName = "Entity_" + _OwnerEntity.name + "_CAction_Tooltip_" + Index;
            return Localization.Exists(entryName) ? Localization.Get(entryName) : string.Empty;
        }
    }
#endregion


#region Arch-specific
	public void ChangeOwnerEntity(Entity newEntity) {
		
        // Assigns only when no owner is known yet, so an owner found in Awake is kept.
        if (_OwnerEntity == null) {
            _OwnerEntity = newEntity;
        }
    }
#endregion
    

#region inner classes
    [Serializable]
    public class CActionsCondition {
        /// <summary>
        /// idToCheck is read as a flag id, a state id or an item id, depending on ConditionType.
        /// </summary>
        public E_CActionConditionType ConditionType;
        public string idToCheck;
    }
#endregion
}
