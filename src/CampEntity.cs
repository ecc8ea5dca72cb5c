/*
 * Represents a camp fixture that characters are placed on through its Slots, carrying a
 * CampEntityAction component, a condition and an attrition score (each clamped to 0–100), a
 * floating name label and an optional HUD panel. Awake links slots, action and HUD panel, and Init
 * then loads saved condition and attrition by GameObject name and creates the label.
 * GoToAndExecuteAction scrolls the camera here, runs the action on the assigned characters, then
 * lowers condition and raises attrition. For the one-time fade-in, OnDisable zeroes sprite alphas
 * after backing them up and Appear tweens them back. The label and HUD panel swap depending on
 * whether any character is assigned.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Holoville.HOTween;

public class CampEntity : Entity
{
public bool UsesConditionSystem = true;
public string ConditionAssociatedResourceId = "Wood";
public Vector2 ConvertResourceIntoConditionRange = new Vector2(5, 10);
public bool UsesAttritionSystem = false;
public DataSkill DataSkill;

/// <summary>
/// Parent object searched in Awake; the HUD panel is its child with the same name as this
/// GameObject.
/// </summary>
private const string __HUD_CAMP_ENTITIES_TRANSFORM = "CampEntitiesInfo/CampEntities";
public const float __MAX_CONDITION = 100f;
public const float __MAX_ATTRITION = 100f;

public List<CampEntitySlot> Slots;

public CampEntityAction _Action { get; protected set; }

public bool NeedToRemoveCampAction { get; set; }
public bool WaitingToAppear { get; set; }
public bool FadeInOnEnable = false;
protected Tweener _fadeInTweener;
public float FadeInPercentage01 { get; set; }
/// <summary>
/// One saved alpha per registered sprite renderer, filled by PrepareForFadeIn and read back by
/// SetAlphaToCurrentPercentage.
/// </summary>
protected float[] _alphaBckup;
/// <summary>
/// Set to true only by OnFadeInFinished; Appear polls it each frame.
/// </summary>
protected bool _fadeInFinished = false;

[SerializeField]
protected Vector2 _hudInfoDisplayOffset = new Vector2(0f, 10f);
protected AutoRefreshingHud_CampEntity _hudInfo;

protected float _condition = 0f;
/// <summary>
/// The setter clamps, so 120 is stored as 100 and -5 as 0. It needs _Action to be assigned, and it
/// refreshes the label so the shown percentage follows every change.
/// </summary>
public virtual float Condition
{
    get { return _condition; }
    set
    {
        _condition = Mathf.Clamp(value, 0f, __MAX_CONDITION);

        _Action.UpdateEffectListWithCondition();

        RefreshEntityLbl();
    }
}
protected float _attrition = 0f;
/// <summary>
/// Clamped to 0–100 like Condition; it also needs _Action, but it does not refresh the label
/// because the label shows only condition.
/// </summary>
public virtual float Attrition
{
    get { return _attrition; }
    set
    {
        _attrition = Mathf.Clamp(value, 0f, __MAX_ATTRITION);

        _Action.UpdateEffectListWithAttrition();
    }
}

[System.Serializable]
public class CampEntityDebug
{
    public float Condition = 100f;
    public float Attrition = 50f;
}
public CampEntityDebug CustomDebug2;

protected override void Awake()
{
    base.Awake();

    // The backup array is sized only when the renderers are first registered here, so fading
    // relies on FadeInOnEnable being set before Awake.
    if (FadeInOnEnable && !AreSubComponentsRegistered<SpriteRenderer>())
    {
        RegisterSubComponents<SpriteRenderer>();
        _alphaBckup = new float[AllMySubComponents["spriterenderer"].SubComponents.Length];
    }

    WaitingToAppear = false;

    _Action = GetComponent<CampEntityAction>();
    if (_Action == null && _extendedDebug.Logs)
        TPDebug.LogError("CampEntityAction not found! It can't work that way...", this);

    // Null entries in Slots are allowed and skipped here and in every slot loop below.
    for (int e = 0; e < Slots.Count; e++)
    {
        if (Slots[e] == null)
            continue;

        Slots[e].OwnerEntity = this;
    }

    GameObject hudCampEntitiesTransform = GameObject.Find(__HUD_CAMP_ENTITIES_TRANSFORM);
    if (hudCampEntitiesTransform != null)
    {
        Transform t = hudCampEntitiesTransform.transform.FindChild(this.name);
        if (t != null)
        {
            _hudInfo = t.gameObject.GetComponent<AutoRefreshingHud_CampEntity>();
            _hudInfo.Target = this;
            _hudInfo.GetComponent<FollowEntity>().Target = this;
        }
        else
            TPDebug.LogWarning(string.Format("CampEntity {0} couldn't find its hud_info", this.name));
    }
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
    DisplayEntityLbl(true, true);
}
protected override void OnDisable()
{
    base.OnDisable();

    // Only before the game logic has finished initialising: original alphas are saved and zeroed
    // so a later Appear can fade the sprites in from invisible.
    if (FadeInOnEnable && Logic.Get(true) && !Logic.Get(false)._IsInited)
        DoToAllSubComponents<SpriteRenderer>(PrepareForFadeIn);

    DisplayEntityLbl(false);
}

#region Utils

public override void Init()
{
    base.Init();

    if (UsesConditionSystem)
    {
        float fLoadedCondition = -1f;
        // Saved values are keyed by this GameObject's name; a fresh entity starts at full
        // condition and zero attrition.
        if (Logic.Get(false).LoadedCampEntitiesConditions != null && Logic.Get(false).LoadedCampEntitiesConditions.TryGetValue(this.name, out fLoadedCondition) == true)
            Condition = fLoadedCondition;
        else
            Condition = __MAX_CONDITION;
    }

    if (UsesAttritionSystem)
    {
        float fLoadedAttrition = -1f;
        if (Logic.Get(false).LoadedCampEntitiesAttritions != null && Logic.Get(false).LoadedCampEntitiesAttritions.TryGetValue(this.name, out fLoadedAttrition) == true)
            Attrition = fLoadedAttrition;
        else
            Attrition = 0f;
    }

    InitEntityLbl();
    DisplayEntityLbl(true);
}

/// <summary>
/// Does nothing when appear is false. Otherwise it reapplies the tweened alpha every frame until
/// the tween completes, and then shows the label only if no character is assigned.
/// </summary>
public IEnumerator Appear(bool appear)
{
    if (appear == true)
    {
        // Fade in
        StartFadeIn();
        while (!_fadeInFinished)
        {
            DoToAllSubComponents<SpriteRenderer>(SetAlphaToCurrentPercentage);
            yield return null;
        }

        DisplayEntityLbl(true, true);
    }
}

protected void StartFadeIn()
{
    WaitingToAppear = false;

    // Completing the previous tweener fires its OnComplete, which sets _fadeInFinished to true.
    // That is why it runs before the flag is reset below, and the tweener is created again after.
    if (_fadeInTweener != null)
        _fadeInTweener.Complete();

    FadeInPercentage01 = 0f;
    _fadeInFinished = false;
    // The tween drives FadeInPercentage01 from 0 toward 1.5 over one second. OnFadeInFinished then
    // sets it to exactly 1, so each sprite ends at its saved alpha.
    _fadeInTweener = HOTween.To(this,
        1f,
        new TweenParms().Id(string.Format("{0} FadeIn", _Name))
                        .Prop("FadeInPercentage01", 1.5f)
                        .AutoKill(true)
                        .OnComplete(OnFadeInFinished)
                        );

    TPSingleton<SoundManager>.Get(false).PlayCraftedEntityAppearSfxSound();
}

/// <summary>
/// Skips renderers tagged DontFade, so those keep their alpha and are never faded. The backup slot
/// is the position of the renderer in the current iteration over the registered sprite renderers.
/// </summary>
public void PrepareForFadeIn(SpriteRenderer r)
{
    if (r.tag == "DontFade") return;

    _alphaBckup[AllMySubComponents["spriterenderer"].__IterationIndex] = r.color.a;
    r.color = new Color(r.color.r, r.color.g, r.color.b, 0f);
}
/// <summary>
/// Final alpha is saved alpha times FadeInPercentage01: with a saved alpha of 0.8 and a percentage
/// of 0.5, the sprite gets 0.4.
/// </summary>
protected void SetAlphaToCurrentPercentage(SpriteRenderer r)
{
    if (r.tag == "DontFade") return;

    r.color = new Color(r.color.r, r.color.g, r.color.b, _alphaBckup[AllMySubComponents["spriterenderer"].__IterationIndex] * FadeInPercentage01);
}

/// <summary>
/// The focus animation is started without waiting on it, so it runs alongside the camera scroll.
/// The action only runs once the scroll has finished.
/// </summary>
public IEnumerator GoToAndExecuteAction(float duration)
{
    if (_Action == null)
    {
        if(_extendedDebug.Logs)
            TPDebug.LogError("No action for this CampEntity. Aborting...", this);
        yield break;
    }

    if (_extendedDebug.Logs)
        TPDebug.Log("Waiting for camera travelling.", this);

    StartCoroutine(
        AnimatedEntityfocus(duration, 0.5f)
        );

    // travelling
    yield return StartCoroutine(
        TPSingleton<ParallaxScrollingCam>.Get(false).AutoScrollTo(_transform.position.x, duration, false, false)
        );

    if (_extendedDebug.Logs)
        TPDebug.Log("Executing action", this);

    // execute action
    yield return StartCoroutine(
        ExecuteAction()
        );

    // Wear scales with party size: with a decrease of 5 per actor and 3 assigned characters,
    // condition drops by 15.
    if (UsesConditionSystem)
        AddToCondition(-TPSingleton<DayManager>.Get(false)._CampEntityConditionDecreasePerActor * _AssignedCharacters.Count);
    if (UsesAttritionSystem)
        AddToAttrition(DataLookup.__CAMPENTITY_ATTRITION_INCREASE_PER_USE);

    yield return StartCoroutine(
        TPSingleton<EntityHighligther>.Get(false).AnimatedBlur(null, 0.5f)
        );
}
/// <summary>
/// Blur transitions are capped at half the total so the wait is never negative. For total 2 and
/// transition 0.5, it clears the blur for 0.5 s, waits 1 s, then focuses on this entity for 0.5 s.
/// With total 0.6 the transition becomes 0.3 and the wait 0.
/// </summary>
public IEnumerator AnimatedEntityfocus(float totalDuration, float blurTransitionDuration)
{
    blurTransitionDuration = Mathf.Clamp(blurTransitionDuration, 0f, totalDuration * 0.5f);

    yield return StartCoroutine(
        TPSingleton<EntityHighligther>.Get(false).AnimatedBlur(null, blurTransitionDuration)
        );

    yield return new WaitForSeconds(totalDuration - 2f * blurTransitionDuration);

    yield return StartCoroutine(
        TPSingleton<EntityHighligther>.Get(false).AnimatedBlur(this, blurTransitionDuration)
        );
}

/// <summary>
/// The HUD panel and the label are shown alternately. With display true and characters assigned,
/// the panel is shown and the label hidden. In every other case the panel stays hidden, and on an
/// active entity the label is shown unless display is false while characters are assigned.
/// </summary>
public void DisplayHudInfo(bool display = true)
{
    if (_hudInfo == null) return;

    _hudInfo.gameObject.SetActive(false);
    if(gameObject.activeSelf == true)
    {
        DisplayEntityLbl(true);

        if (display == false)
        {
            if (_HasAssignedCharacters == true)
                DisplayEntityLbl(false);
            else
                DisplayEntityLbl(true);
        }
    }

    if (display == true && _HasAssignedCharacters == true)
    {
        _hudInfo.gameObject.SetActive(true);
        DisplayEntityLbl(false);
    }
}

/// <summary>
/// Unlike DisplayHudInfo, these HUD forwarders do not check for a missing panel.
/// </summary>
public void ForceHUDSlotsActivation(bool active)
{
    _hudInfo.ForceHUDSlotsActivation(active);
}
public void ForceHUDSlotsDraggedCharInfoRefresh()
{
    _hudInfo.ForceHUDSlotsDraggedCharInfoRefresh();
}
public void ForceHUDSlotsDraggedCharInfoRefresh(bool force)
{
    _hudInfo.ForceHUDSlotsDraggedCharInfoRefresh(force);
}

/// <summary>
/// Aims at the top edge of the reference sprite: with a height of 40 and a pivot y of 0.5, it adds
/// 20 world units before converting to NGUI space and adding the display offset.
/// </summary>
public Vector2 GetHudInfoPosition()
{
    Vector2 viewportPos = Camera.main.WorldToViewportPoint(OptionalRefSpriteRenderer.transform.position + new Vector3(0f, OptionalRefSpriteRenderer.bounds.size.y * (1f - TPHelpers.GetSpritePivot(OptionalRefSpriteRenderer.sprite).y), 0f) /* adapt to creature height */);

    return Logic.Get(false).ViewportToNGUISpace(viewportPos) + _hudInfoDisplayOffset;
}

#endregion

#region Slots

/// <summary>
/// Builds a new list in slot order on every read, so changes to the list do not touch the slots.
/// </summary>
public List<CharacterEntity> _AssignedCharacters
{
    get
    {
        List<CharacterEntity> characters = new List<CharacterEntity>();
        for(int i = 0; i < Slots.Count; i++)
        {
            if (Slots[i] != null && Slots[i].AssignedCharacter != null)
                characters.Add(Slots[i].AssignedCharacter);
        }
        return characters;
    }
}
public bool _HasAssignedCharacters
{
    get { return Slots.Any(e => e != null && e.AssignedCharacter != null); }
}

/// <summary>
/// Virtual so subclasses can require more than an occupied slot; here it is true exactly when
/// _HasAssignedCharacters is.
/// </summary>
public virtual bool _NeedsToExecuteAction
{
    get
    {
        for (int i = 0; i < Slots.Count; i++)
        {
            if (Slots[i] == null)
                continue;

            if (Slots[i].AssignedCharacter != null)
                return true;
        }

        return false;
    }
}

/// <summary>
/// Disabling also moves every assigned character to the first free default slot of the camp room,
/// so no character is left on a disabled slot.
/// </summary>
public void EnableSlots(bool enable)
{
    for (int i = 0; i < Slots.Count; i++)
    {
        if (Slots[i] == null) continue;
        
        Slots[i].Enable(enable);

        if (enable == false)
        {
            if (Slots[i].AssignedCharacter != null)
                Logic.Get(false).CampRoom.PlaceCharacterInFirstDefaultSlotAvailable(Slots[i].AssignedCharacter);
        }
    }
}

public void EnableSlotsArrows(bool enable)
{
    for (int i = 0; i < Slots.Count; i++)
    {
        if (Slots[i] == null) continue;

        Slots[i].DisplayArrow(enable);
    }
}

public void PlaceCharacterInFirstSlotAvailable(CharacterEntity character)
{
    if (Slots == null)
    {
        TPDebug.LogError("PlaceCharacterInFirstSlotAvailable() => Slots is null. Aborting..", this);
        return;
    }

    // Assigning a character that is already here is a no-op. Assignment goes through
    // character.CurrentSlot, not through the slot itself.
    if(_AssignedCharacters.Contains(character) == true) return;

    for (int i = 0; i < Slots.Count; i++)
    {
        if (Slots[i] != null && Slots[i].AssignedCharacter == null)
        {
            character.CurrentSlot = Slots[i];
            return;
        }
    }

    TPDebug.LogWarning("PlaceCharacterInFirstSlotAvailable() => no empty slot found in Slots.. Aborting..", this);
}
public void PlaceCharacterInExplicitSlot(CharacterEntity character, int slotIndex)
{
    if (Slots == null)
    {
        TPDebug.LogError("PlaceCharacterInFirstSlotAvailable() => Slots is null. Aborting..", this);
        return;
    }

    if (_AssignedCharacters.Contains(character) == true) return;

    // An occupied or null target slot is not replaced by another slot; the method only logs a
    // warning.
    if (slotIndex < Slots.Count && Slots[slotIndex] != null && Slots[slotIndex].AssignedCharacter == null)
    {
        character.CurrentSlot = Slots[slotIndex];
        return;
    }

    TPDebug.LogWarning("PlaceCharacterInFirstSlotAvailable() => no empty slot found in Slots.. Aborting..", this);
}

#endregion

#region Use of Condition & Attrition

public virtual IEnumerator ExecuteAction()
{
    yield return StartCoroutine(
        _Action.Execute(_AssignedCharacters)
        );
}
/// <summary>
/// Destroys the action component, switches the condition system off so later uses no longer change
/// Condition, and sends assigned characters back through EnableSlots(false).
/// </summary>
public void RemoveCampAction(CampEntityAction action = null)
{
    if (action == null)
        action = _Action;

    if (_extendedDebug.Logs)
        TPDebug.Log(string.Format("Removing CampAction \"{0}\" (type {1})", action.Name, action.GetType()), this);

    Destroy(action);
    _Action = null;

    if (UsesConditionSystem)
        UsesConditionSystem = false;

    EnableSlots(false);

    NeedToRemoveCampAction = false;
}

/// <summary>
/// Returns TPHelpers.__VECTOR2_ERROR without an action; overrideTargets lets the estimate be made
/// for another party.
/// </summary>
public virtual Vector2 GetActionEstimatedResults(int listElemIndex = 0, List<CharacterEntity> overrideTargets = null /* we can use assigned characters or override them with another party*/)
{
    if (_Action == null) return TPHelpers.__VECTOR2_ERROR;

    return _Action.GetEstimatedResults(overrideTargets == null ? _AssignedCharacters : overrideTargets, listElemIndex);
}
public virtual float GetActionPower()
{
    // With no action the power is int.MaxValue, converted to float.
    if (_Action == null) return int.MaxValue;

    return _Action.GetActionPower(_AssignedCharacters);
}
/// <summary>
/// The localisation key is built from the GameObject name, not from _Name.
/// </summary>
public virtual string _ActionName
{
    get { return Localization.Get("CampEntity_Action_Name_" + this.name); }
}
public int _ActionNbUses
{
    get { return _Action.NbUses; }
}

public float _AverageOpinion
{
    get { return CharacterEntity.GetTotalRelationshipScore(_AssignedCharacters); }
}

/// <summary>
/// The sign is added only for non-negative offsets because negative numbers already print with one,
/// e.g. "Condition -15 (85%)".
/// </summary>
public virtual void AddToCondition(float offset)
{
    Condition += offset;

    if(_extendedDebug.Logs)
        TPDebug.Log(string.Format("Condition {0}{1} ({2}%)", (offset < 0f ? string.Empty : "+"), offset, Condition), this);
}
public void AddToAttrition(float offset)
{
    Attrition += offset;

    if (_extendedDebug.Logs)
        TPDebug.Log(string.Format("Attrition {0}{1} ({2}%)", (offset < 0f ? string.Empty: "+"), offset, Attrition), this);
}

#endregion

#region Events

public override void OnHover(bool isOver)
{
}

/// <summary>
/// Flag changes before the game logic is initialised are ignored, and a true flag marks the entity
/// as waiting for Appear, which clears the mark again.
/// </summary>
public override void OnEntityFlagValueChanged(bool flagVal)
{
    base.OnEntityFlagValueChanged(flagVal);

    if (!Logic.Get(false)._IsInited) return;

    if (flagVal == true)
        WaitingToAppear = true;
}
#endregion
/// <summary>
/// Turning FadeInOnEnable off makes the fade a single event: later disables no longer zero the
/// alphas.
/// </summary>
public void OnFadeInFinished()
{
    FadeInPercentage01 = 1f;
    DoToAllSubComponents<SpriteRenderer>(SetAlphaToCurrentPercentage);

    _fadeInFinished = true;

    FadeInOnEnable = false;
}
#region Extern Events (HUD_Slot)
public virtual void OnCharacterAssigned(CharacterEntity character)
{
    DisplayHudInfo(true);
}
#endregion

#region DEBUG

protected override void DebugInputs()
{
    base.DebugInputs();
}

#endregion

#region Lbl
    
/// <summary>
/// Creates the label once under the highlighter's label parent, names it after _Name, and makes it
/// follow this entity; a fire camp gets 17 units of extra height.
/// </summary>
public override void InitEntityLbl()
{
    if (EntityNameLbl == null)
    {
        EntityNameLbl = NGUITools.AddChild(Logic.Get(false).EntityHoverHighlighter.CampEntitiesLblGO, Logic.Get(false).EntityHoverHighlighter.CampEntitiesLblPrefab).GetComponent<UILabel>();
        EntityNameLbl.gameObject.name = _Name + "Lbl";
        EntityNameLbl.GetComponent<FollowEntity>().Target = this;

        if (this is FireCampEntity /*quick fix to compensate fire height*/)
            EntityNameLbl.GetComponent<FollowEntity>().AdditionalOffset = new Vector2(0f, 17f);

        RefreshEntityLbl();
    }
}
/// <summary>
/// A request to show the label on an inactive entity hides it instead; otherwise the text is
/// refreshed before it is toggled.
/// </summary>
public override void DisplayEntityLbl(bool mustDisplay)
{
    if (EntityNameLbl != null)
    {
        if (mustDisplay == true && gameObject.activeSelf == false)
        {
            EntityNameLbl.gameObject.SetActive(false);
            return;
        }

        RefreshEntityLbl();
        EntityNameLbl.gameObject.SetActive(mustDisplay);
    }
}
/// <summary>
/// With displayOnlyIfCharacterNotAssigned, a show request succeeds only when no character is
/// assigned, while a hide request always hides.
/// </summary>
public void DisplayEntityLbl(bool mustDisplay, bool displayOnlyIfCharacterNotAssigned)
{
    if (EntityNameLbl != null)
    {
        if (mustDisplay == true && gameObject.activeSelf == false)
        {
            EntityNameLbl.gameObject.SetActive(false);
            return;
        }

        RefreshEntityLbl();

        if (displayOnlyIfCharacterNotAssigned == true)
        {
            if (mustDisplay == true)
            {
                if(_HasAssignedCharacters == false)
                    EntityNameLbl.gameObject.SetActive(true);
                else
                    EntityNameLbl.gameObject.SetActive(false);
            }
            else
                EntityNameLbl.gameObject.SetActive(mustDisplay);
        }
        else
            EntityNameLbl.gameObject.SetActive(mustDisplay);
    }
}
/// <summary>
/// Text is _Name plus the rounded condition when that system is in use, e.g. a Condition of 84.6
/// gives "Name (85%)".
/// </summary>
public override void RefreshEntityLbl()
{
	if(EntityNameLbl != null)
	{
		EntityNameLbl.text = _Name;

        if (UsesConditionSystem == true)
            EntityNameLbl.text += string.Format(" ({0}%)", Mathf.RoundToInt(Condition));
	}
}

#endregion

}
