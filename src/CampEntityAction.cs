/*
 * Action run on a camp entity. Execute is a coroutine that applies the configured effects list to
 * the chosen characters and plays the dynamic log in two passes, with an opinion change between
 * actors in between. It then counts down uses, and when they run out Kill shows a removal popup,
 * waits for it to close and flags the owner to remove the action. Start sets up the shared effects
 * list, linking it to the owner and applying condition or attrition multipliers when the owner
 * uses those systems. Every lookup goes through EffectsListId, so execution, estimates and action
 * power read the same list data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CampEntityAction : TPBehavior {
#region variables
#region non-serialized
    /// <summary>
    /// Only positive counts are decremented; 0 or below means unlimited uses.
    /// </summary>
    public int NbUses = -1;
    protected bool _dontAddOpinionOnExecution;
    protected DataUIE_AddToOpinionWithPossibleFail _opinionOffsetEffect;
#endregion
	
#region serialized
    public string Name;

    public string TitleOnActionRemoved;
    public string DescriptionOnActionRemoved;
    public string EffectOnActionRemoved;
    public string EffectsListId;

    /// <summary>
    /// Range of the opinion change applied between actors; Start swaps the ends if they are given
    /// in reverse.
    /// </summary>
    [SerializeField] protected Vector2 OpinionOffsetRange = Vector2.zero;
    [SerializeField] protected float OpinionOffsetPositiveChancesBias = 0f;
    
    [SerializeField] protected UIPlaySound _actionSfx;
#endregion
    
#region cached
    public CampEntity _OwnerEntity {
        get;
        protected set;
    }
#endregion
#endregion
    
#region monobehaviour API
	protected override void Awake () {
        TPFlagsHelper.SetToZero(ref _cacheMask);
        base.Awake();

        // The owner is looked up through the parents, so this component can sit below its camp
        // entity.
        _OwnerEntity = TPHelpers.FindInParents<CampEntity>(gameObject);
    }

	protected override void Start () {
        base.Start();

        if (OpinionOffsetRange.x > OpinionOffsetRange.y) {
            // For example, (5, -10) becomes (-10, 5) before the opinion effect is built from it.
            OpinionOffsetRange = new Vector2(OpinionOffsetRange.y, OpinionOffsetRange.x);
        }

        // Built here, so Execute must not run before Start.
        _opinionOffsetEffect = new DataUIE_AddToOpinionWithPossibleFail(OpinionOffsetRange, OpinionOffsetPositiveChancesBias);

        DataUsableItemEffectList effectsList = DataLookup.GetEffectsList(EffectsListId);
        if (effectsList == null) {
            TPDebug.LogError(string.Format("Init() => No effects found for effectsList with id \"{0}\". Aborting...", EffectsListId));
            return;
        }

        // An owner may use both systems; the attrition branch only sets the camp entity if the
        // condition branch didn't.
        if (_OwnerEntity.UsesConditionSystem) {
            effectsList.AssociatedCampEntity = _OwnerEntity;
            UpdateEffectListWithCondition();
        }

        if (_OwnerEntity.UsesAttritionSystem) {
            if (effectsList.AssociatedCampEntity == null) {
                effectsList.AssociatedCampEntity = _OwnerEntity;
            }
            UpdateEffectListWithAttrition();
        }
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
    /// Must be run as a coroutine; each yield waits for the log display to finish.
    /// </summary>
    public virtual IEnumerator Execute(List<CharacterEntity> actors) {
        TPSingleton<EffectsLog>.Get().Flush();
        TPSingleton<EffectsLog>.Get().FlushDynamicLog();
        TPSingleton<EffectsLog>.Get().DisplayDynamicLogCanBeSetToSkipModeFeedback();

        if (_actionSfx != null) {
            _actionSfx.Play();
        }

        CActionEffect.ApplyEffectsList(actors, EffectsListId);
        yield return StartCoroutine(TPSingleton<EffectsLog>.Get().DisplayCurrentDynamicLog(false));

        // An opinion change needs at least two actors, so a single character skips it.
        if (actors.Count > 1) {
            _opinionOffsetEffect.Execute(actors);
        }

        yield return StartCoroutine(TPSingleton<EffectsLog>.Get().DisplayCurrentDynamicLog(true));

        if (NbUses > 0) {
            NbUses--;
            if (NbUses == 0) {
                // Execute finishes only after the removal popup has closed.
                yield return StartCoroutine(Kill());
            }
        }

        
        
    }

    public Vector2 GetEstimatedResults(List<CharacterEntity> targets, int listElemIndex = 0) {
        DataUsableItemEffectList effectsList = DataLookup.GetEffectsList(EffectsListId);
        if (effectsList == null) {
            // An unknown list id returns the error vector instead of an estimate.
            return TPHelpers.__VECTOR2_ERROR;
        }
        return effectsList.GetEstimatedResults(targets, listElemIndex);
    }

    //! 0==good; 1==bad
    public float GetActionPower(List<CharacterEntity> targets) {
        DataUsableItemEffectList effectsList = DataLookup.GetEffectsList(EffectsListId);
        if (effectsList == null) {
            // An unknown list returns int.MaxValue, far past 1, so it reads as the worst possible
            // result.
            return int.MaxValue;
        }
        return effectsList.GetActionPower(targets);
    }

    public virtual IEnumerator Kill() {
        TPSingleton<EffectsLog>.Get().Flush();
        TPSingleton<EffectsLog>.Get().AddEntry(Localization.Get(EffectOnActionRemoved));
        TPSingleton<Logic>.Get().ActionResultPopup.PrepareForEntity(_OwnerEntity, Localization.Get(TitleOnActionRemoved), Localization.Get(DescriptionOnActionRemoved));
        TPSingleton<Logic>.Get().ActionResultPopup.Display();

        while (TPSingleton<Logic>.Get().ActionResultPopup.Visible) {
            yield return null;
        }
        
        // Set only once the popup is no longer visible; the owner carries out the removal.
        _OwnerEntity.NeedToRemoveCampAction = true;
    }
#endregion


#region protected
    public void UpdateEffectListWithCondition() {
        // Looks the list up again by id, so it can be called later on its own, not only from
        // Start.
        DataUsableItemEffectList effectsList = DataLookup.GetEffectsList(EffectsListId);
        if (effectsList == null) {
            Debug.LogError(EffectsListId + " is null! Can't UpdateEffectListWithCondition... Aborting...");
            return;
        }
        effectsList.UpdateEffectsConditionMult(-1f);
    }

    public void UpdateEffectListWithAttrition() {
        DataUsableItemEffectList effectsList = DataLookup.GetEffectsList(EffectsListId);
        if (effectsList == null) {
            Debug.LogError(EffectsListId + " is null! Can't UpdateEffectListWithAttrition... Aborting...");
            return;
        }
        effectsList.UpdateEffectsAttritionMult(-1f);
    }
#endregion
}
