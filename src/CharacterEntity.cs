/*
 * Models one camp character. It keeps a static registry of all characters and tracks each
 * character's skills, experience and level, five state gauges (hunger, fatigue, sickness, injury,
 * depression), opinions of the others and traits, along with slot placement, drag-and-drop and the
 * death flow. Awake registers the instance in __Characters and clones its pose visuals, and Init
 * then builds the runtime skill, state, level, opinion and trait objects from _SavedData, so Load
 * has to come before Init when a game is restored. Changes to skills, XP, level, states and
 * opinions are written back into _SavedData as they happen. Each night,
 * ComputeAllNightStatesOffsets first collects per-state offsets for every living character, and
 * ApplyAllNightStatesEffects then applies them. Deaths either finalize at once or wait in
 * __justDeceasedCharacters until CheckForRecentlyDeceasedCharacters drains them one per call.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Each instance is also an entry in the static __Characters list. Its position in that list at
/// Awake time is the index used for slot assignment and by the index-based static shortcuts.
/// </summary>
public class CharacterEntity : LivingEntity
{
	#region "debug"
	
	/// <summary>
	/// Inspector-serializable set of debug parameters: a state to edit with a value, skill, trait
	/// and opinion ids, and XP, level and value offsets. It is exposed through CustomDebug.
	/// </summary>
	[Serializable]
	public class CharacterEntityDebug
	{
		/// <summary>
		/// The declared order matches the indices of _SavedData.StatesValues used by InitStates and
		/// the Set*StateValue methods, from Hunger at 0 to Depression at 4.
		/// </summary>
		public enum E_StateDebug
		{
			Hunger = 0,
			Fatigue,
			Sickness,
			Injury,
			Depression,
		}

		/// <summary>
		/// Debug defaults: which state to edit and the value to apply to it.
		/// </summary>
		public E_StateDebug StateToEdit = E_StateDebug.Hunger;	
		public float StateValue = 10f;
	
		public string SkillId = "Strength";
		public float SkillValueOffset = 10f;
		public float SkillXpOffset = 50f;
		
		public float XpOffset = 3f;
		public int LevelOffset = 1;
	
		public float TraitXpOffset = 50f;
		public string TraitId = "Hunger_State_Up_Mult_Down";
		
		public string OpinionOtherCharacterId = "Alejandro";
		public float OpinionOffset = 30f;
	}
	
	#endregion

	/// <summary>
	/// Level cap. AddToXp stops gaining at it, and LevelUp clamps to it and pins the XP there.
	/// </summary>
	protected const int __MAX_LEVEL = 100;
	/// <summary>
	/// _Portrait returns this sprite name while the character is alive and PortraitLockedSpritename
	/// once it is dead.
	/// </summary>
	public string PortraitSpritename = "placeholder";
	public string PortraitLockedSpritename = "placeholder";
	
	public Color Color = Color.white;

	
	#region "skills data"
	
	/// <summary>
	/// Read only by InitSkillsDict. That method copies each entry into _skills and then nulls this
	/// reference, so from then on the per-character dictionary holds the live skill values.
	/// </summary>
	[SerializeField] private DataCharacterSkills _dataCharacterSkills;	// details are write in CharacterSkillsSO
	[SerializeField] private DataSkillValueToValueTable _dataAPsForAgilitySkillValue;	// for agility action points calculations. details are in @this class

	/// <summary>
	/// Maps the Intelligence original value to the number of skill points granted per level.
	/// SkillPointsToDistributePerLevel rounds the result.
	/// </summary>
	[SerializeField] private DataSkillValueToValueTable _dataLevelUpSkillPointsForIntelligenceSkillValue;	// details are in @this class
	
	
	/// <summary>
	/// Keyed by the skill asset's name (skillData.Skill.name). Every skill getter below returns a
	/// sentinel when the key is absent.
	/// </summary>
	protected Dictionary<string, DataCharacterSkill> _skills = new Dictionary<string, DataCharacterSkill>();
	
	#endregion

	#region "opinion data"
	
	/// <summary>
	/// Read only by InitOpinionsDict, which copies it into _opinions and then nulls the reference.
	/// </summary>
	[SerializeField] private DataCharacterOpinions _dataCharacterOpinions;	// details are write in CharacterOpinionsSO
	/// <summary>
	/// GetDepressionCoopActionOpinionFailChancesForValue picks one of these three tables by
	/// comparing the average relationship with the x (lower) and y (upper) values of
	/// __CAMPACTIONBONUS_RELATIONSHIP_THRESHOLD_CHANGE_TABLE. This default table covers the range
	/// in between.
	/// </summary>
	[SerializeField] private DataSkillValueToValueTable _dataOpinionFailOddsForDepressionValue;	// for discussion coop actions. determines how much chances an opinion has to slightly fail when depression is down. details in @this class
	[SerializeField] private DataSkillValueToValueTable _dataOpinionFailOddsForDepressionValueGood;	// same as above but for when avg relationship in the characters involved in the action is above an upper threshold (  ie: they are friend) 
	[SerializeField] private DataSkillValueToValueTable _dataOpinionFailOddsForDepressionValueBad;	// same as above but for when avg relationship in the characters involved in the action is below a lower threshold (  ie: they dislike each others  ) 
	
	/// <summary>
	/// Keyed by the other character's id, which GetCharacter compares against GameObject names.
	/// </summary>
	protected Dictionary<string, DataCharacterOpinion> _opinions = new Dictionary<string, DataCharacterOpinion>();
	
	#endregion
	
	#region "traits data"
	
	/// <summary>
	/// Unlike the skill and opinion assets, this one is kept after Init and queried at runtime by
	/// HasTrait, _TraitsIds and the unlock methods.
	/// </summary>
	[SerializeField] private DataCharacterTraits _dataCharacterTraits;	// details are write in CharacterTraitsSO

	/// <summary>
	/// Exposed read-only through NbUnlockedTraitsOnStart.
	/// </summary>
	[SerializeField] private	int	_nbUnlockedTraitsOnStart = 2;
	
	#endregion
	
	#region "tooltips data"
	
	/// <summary>
	/// Value-to-colour tables whose colours are encoded as NGUI colour tags in tooltips and
	/// coloured value strings, one for skill values and one for state values.
	/// </summary>
	[SerializeField] private DataValueToColorTable _dataTooltipsSkillValueToColor;	// details are write in UIConfigSO
	[SerializeField] private DataValueToColorTable _dataTooltipsStateValueToColor;	// details are write in UIConfigSO

	#endregion
	
	/// <summary>
	/// Backing fields for _Xp, _Level and _SkillPointsToDistribute. Their setters mirror every
	/// write into _SavedData.
	/// </summary>
	private float _xp;
	private int _level;
	private int _skillPointsToDistribute;
	
	/// <summary>
	/// Created by InitStates from _SavedData.StatesValues. Read through the *StateValue getters and
	/// written through the Set*StateValue methods, which also persist the result.
	/// </summary>
	protected KillingState _hungerState;
	protected KillingState _fatigueState;
	protected KillingState _sicknessState;
	protected KillingState _injuryState;
	protected KillingState _depressionState;

	
	#region "state recaps"
	
	/// <summary>
	/// Each table maps a state value to a localization key or an empty string. GetStateTextRecap
	/// uses them for the short status sentence.
	/// </summary>
	[SerializeField] private DataValueToStringTable _dataHungerTextRecap;
	[SerializeField] private DataValueToStringTable _dataFatigueTextRecap;
	[SerializeField] private DataValueToStringTable _dataSicknessTextRecap;
	[SerializeField] private DataValueToStringTable _dataInjuryTextRecap;
	[SerializeField] private DataValueToStringTable _dataDepressionTextRecap;

	#endregion
	
	/// <summary>
	/// Only assigned through the CurrentSlot setter, which keeps the slot's AssignedCharacter in
	/// sync with this field.
	/// </summary>
	protected CampEntitySlot _currentSlot;	// we DO NOT want to delete the CampEntitySlot component as is (see CampEntitySlot.OnDestroy)
	/// <summary>
	/// Filled by BackupCampEntitySlot(false) and consumed, then cleared, by
	/// BackupCampEntitySlot(true).
	/// </summary>
	protected CampEntitySlot _slotBackup;	// used to recover position outside @fireCamp mode

	
	/// <summary>
	/// When the character leaves a slot, the CurrentSlot setter stores in TargetEntityId the id of
	/// the entity being left, or "FireCampEntity" for an owner with no action.
	/// </summary>
	public CA_SendToCampEntity	SendToLastEntityAction;	// say the name to another @this and the character will go to it
	
	
	#region "Visuals parts"
	
	/*
	 * one instantiated child per character pose, each holding its pose-dedicated animations.
	 * only the current pose child is active.
	 * 
	 * when drag N droping, a ghost copy of the standing pose is instantiated on 'start drag'
	 * and destroyed on 'end drag'.
	 */	
	[SerializeField] public GameObject[]		PosesGOs;
	
	/// <summary>
	/// Parent of the cloned pose objects and of the action-result animator. InitGraphs logs an
	/// error and stops if it is not assigned.
	/// </summary>
	[SerializeField] protected Transform VisualsContainerTR;
	
	/// <summary>
	/// Converted to an index into PosesGOs by TPHelpers.EnumAsIndex wherever the active pose object
	/// is needed.
	/// </summary>
	protected E_CharacterPose	_currentPose;
	
	/// <summary>
	/// Starts as a reference to a prefab-like object. InitGraphs replaces it with a fresh instance
	/// parented under VisualsContainerTR.
	/// </summary>
	public Animator	CActionResultAnimator;
	
	#endregion
	
	#region "Transparency Fade In/Out"
	
	/// <summary>
	/// Shared by every fade coroutine. Each step writes it and uses it at once, before yielding, so
	/// two fades running at the same time don't read each other's value.
	/// </summary>
	protected static float _uni2DSprtFadePercentage01 = 0;	// property for fade effect (can not use a local variable declaration)

	#endregion

	/// <summary>
	/// Written by BackupTint and read by RestoreTint. Both act on the sprite of whichever pose is
	/// active at the time of the call.
	/// </summary>
	protected Color _tintBackup;	// use for F.Swipe and drag N dropping visuals
	
	/// <summary>
	/// Created by StartDrag only in non-simulated drags, moved by UpdateDrag, and destroyed and
	/// nulled by EndDrag.
	/// </summary>
	protected GameObject _dragNDropGhostGO;	// use for drag N dropping on camp slots
	
	
	#region "Lookup lists"
	
	/// <summary>
	/// Created by the first Awake and appended to by each later one, so list order is creation
	/// order. CleanLookupRefs empties it but keeps the same list object.
	/// </summary>
	public static List<CharacterEntity> __Characters;
	
	#endregion
	
	/// <summary>
	/// Characters whose death still awaits its popup. OnDeath(false) adds them, and FinalizeDeath
	/// removes them.
	/// </summary>
	public static List<CharacterEntity> __justDeceasedCharacters {
		get;
		protected set;
	}
	
	/// <summary>
	/// Persistent mirror of this character. Awake creates an empty one if none exists, and Load
	/// swaps in a loaded one.
	/// </summary>
	public SavedData_Character	_SavedData {
		get;
		protected set;
	}

	/// <summary>
	/// While true, every Set*StateValue returns before writing, so neither direct changes nor
	/// overnight application alter any state.
	/// </summary>
	public bool Cheat_statesCantChange {
		get;
		set;
	}
	
	/// <summary>
	/// Set when the character is picked by click rather than dragged. LateUpdate and OnClick use it
	/// to keep moving the ghost and to drop on the next click.
	/// </summary>
	protected bool	_simulateDrag = false;

	
	public CharacterEntityDebug	CustomDebug;

	
	// states thing intended for @FoodSharingPopup
	public float _HungerPostNightOffset {
		// Each of the five post-night offsets is built up with += by ComputeNightStatesOffsets (or
		// set by another character's contamination), then consumed and reset to 0 by
		// ApplyNightStatesEffects.
		get;
		protected set;
	}
	public float _FatiguePostNightOffset {
		get;
		protected set;
	}
	public float _SicknessPostNightOffset {
		get;
		protected set;
	}
	public float _InjuryPostNightOffset {
		get;
		protected set;
	}
	public float _DepressionPostNightOffset {
		get;
		protected set;
	}
	
	/// <summary>
	/// Set by PrepareForFoodSharing and SetCantEat. While false, the food-sharing hover and
	/// drag-over handlers ignore this character.
	/// </summary>
	public bool _CanEat {
		get;
		protected set;
	}
	
	/// <summary>
	/// Assigned from outside. Feed tweens it to the new floored hunger value.
	/// </summary>
	public CharacterStateGauge	ShareTheFoodHungerGauge {
		get;
		set;
	}
	/// <summary>
	/// Created by Feed only when the floored sickness value changes, and flagged to destroy itself
	/// when its tween ends.
	/// </summary>
	public CharacterStateGauge	ShareTheFoodSicknessGauge {
		get;
		set;
	}


	/// <summary>
	/// Registration order matters: the list has to exist before Add, and the slot assignment below
	/// uses this character's index in it.
	/// </summary>
	protected override void Awake()
	{
		base.Awake ();
		
		Cheat_statesCantChange = false;// isn't supposed to stay in released builds, but teh kids still cheat..
		
		// Lazily created by the first character to wake, so the static list survives for all later
		// instances.
		if (__Characters == null)
		{
			__Characters = new List<CharacterEntity>();		
		}
		
		__Characters.Add(this);

		// Keeps a _SavedData that was assigned earlier and only creates a blank one when none
		// exists.
		if (_SavedData == null) {
			_SavedData = new SavedData_Character();
		}
		
		// Count-1 is the index just appended. For example, the third character to wake passes 2.
		CharSlot.AssignCharacterToNonNullableSlots(this, __Characters.Count-1);

		if (__justDeceasedCharacters == null)
		{
			__justDeceasedCharacters = new List<CharacterEntity>();		
		}
		
		// Pose clones and their input hooks are built here, before Init, so the CurrentSlot setter
		// can already switch poses.
		InitGraphs();
		
		_simulateDrag = false;
	}
	
	protected override void Start()
	{
		base.Start ();
	}

	protected override void Update()
	{
		base.Update ();
	}

	// use for dynamic fixes
	protected void LateUpdate ()
	{
		// Keeps the ghost following the pointer in two cases: during a click-picked drag, or while
		// this character is the one being slot-picked and the camera scrolls.
		if (_simulateDrag || (TPSingleton<CampEntitiesSlotsManager>.Get()._SlotPickingMode  && TPSingleton<CampEntitiesSlotsManager>.Get()._SlotPickingCharacter == this && TPSingleton<ParallaxScrollingCam>.Get()._IsScrolling))
		{
			UpdateDrag();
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
	
	// use thos methods for various objects instantiations/init
	// don't forget to call InitSkillsDict and InitStates at the top !
	public override void Init()
	{
		// Load must come before this, since every step reads _SavedData. States are created before
		// levels and traits, and InitStates may already mark the character dead.
		base.Init();

		// Reset here, but InitStates sets it again through DisableEntity when a saved state sits
		// at its maximum.
		_IsDeathFinalized = false;
		
		InitSkillsDict();
		
		InitStates();
		
		InitLevels();

		InitOpinionsDict();
		
		InitTraits();
	}

	/// <summary>
	/// Only swaps the reference. The values reach the skill, state and opinion objects when Init
	/// runs.
	/// </summary>
	public void Load(SavedData_Character loadedData)
	{
		_SavedData = loadedData;
	}

	
	/// <summary>
	/// Left empty here; input is hooked per pose object by the overload below, called from
	/// InitGraphs.
	/// </summary>
	protected override void SetupEventsTriggers()
	{
		// override
	}
	
	/// <summary>
	/// Hooks click, hover and drag callbacks on the target's UIEventTrigger, which the target must
	/// carry. A delegate is added only when an equal one isn't already listed, so calling this
	/// again does not register callbacks twice.
	/// </summary>
	protected void SetupEventsTriggers(Transform target)
	{
		UIEventTrigger uiEventTrigger = target.GetComponent<UIEventTrigger>();

		EventDelegate onClick = new EventDelegate(OnClick);
		if (!uiEventTrigger.onClick.Contains(onClick)) {
			uiEventTrigger.onClick.Add (onClick);
		}
		EventDelegate onHoverOver = new EventDelegate(OnHoverOver);
		if (!uiEventTrigger.onHoverOver.Contains(onHoverOver)) {
			uiEventTrigger.onHoverOver.Add (onHoverOver);
		}
		EventDelegate onHoverOut = new EventDelegate(OnHoverOut);
		if (!uiEventTrigger.onHoverOut.Contains(onHoverOut)) {
			uiEventTrigger.onHoverOut.Add (onHoverOut);
		}

		EventDelegate onDragOut = new EventDelegate(OnDragOut);
		if (!uiEventTrigger.onDragOut.Contains(onDragOut)) {
			uiEventTrigger.onDragOut.Add (onDragOut);
		}
		EventDelegate onDragOver = new EventDelegate(OnDragOver);
		if (!uiEventTrigger.onDragOver.Contains(onDragOver)) {
			uiEventTrigger.onDragOver.Add (onDragOver);
		}
		

		EventDelegate onDragStart = new EventDelegate(OnDragStart);
		if (!uiEventTrigger.onDragStart.Contains(onDragStart)) {
			uiEventTrigger.onDragStart.Add (onDragStart);
		}
		EventDelegate onDrag = new EventDelegate(OnDrag);
		if (!uiEventTrigger.onDrag.Contains(onDrag)) {
			uiEventTrigger.onDrag.Add (onDrag);
		}
		EventDelegate onDragEnd = new EventDelegate(OnDragEnd);
		if (!uiEventTrigger.onDragEnd.Contains(onDragEnd)) {
			uiEventTrigger.onDragEnd.Add (onDragEnd);
		}
	}

	#region "public methods"

	/// <summary>
	/// Empties both static lists without replacing them. Characters that wake later append to the
	/// same list objects.
	/// </summary>
	public static void CleanLookupRefs()
	{		
		if (__Characters != null) {
			__Characters.Clear();
		}

		if (__justDeceasedCharacters != null) {
			__justDeceasedCharacters.Clear();
		}
	}

	
	/// <summary>
	/// Matches on the GameObject name. With onlyIfAlive set, both a missing and a dead character
	/// give null; otherwise the match is returned even if dead.
	/// </summary>
	public static CharacterEntity GetCharacter(string id, bool onlyIfAlive = false)
	{
		if (__Characters == null) {
			return null;
		}
		
		CharacterEntity found = __Characters.Find ((character) => {
			return character.name == id;
		});
		// Nested ternary: when onlyIfAlive is false this is simply found. When it is true, the
		// result is null for a missing or dead match and found otherwise.
		return onlyIfAlive? found == null || found._IsDead? null : found : found;
	}

	/// <summary>
	/// Steps backwards through __Characters with wrap-around, skipping dead entries, and expects at
	/// least one living character. If current is the only living one it is returned itself; if
	/// current isn't found, the index -1 steps to -2 and wraps to the last entry.
	/// </summary>
	public static CharacterEntity GetPreviousLivingCharacter(CharacterEntity current)
	{
		if (__Characters == null) {
			return null;
		}

		CharacterEntity found;
		int index = __Characters.FindIndex ((character) => {
			return current == character;
		});

		// Example with 4 characters: current at index 0 goes to index 3. If index 3 is dead, it
		// goes on to 2, and so on.
		do {
			// looping list
			if (--index < 0) {
				index = __Characters.Count - 1;
			}

			found = __Characters[index];	

		} while (found._IsDead);
		
		return found;
	}
	
	/// <summary>
	/// Mirror of GetPreviousLivingCharacter going forwards. Index Count-1 wraps to 0, and a current
	/// that isn't found (index -1) starts at 0.
	/// </summary>
	public static CharacterEntity GetNextLivingCharacter(CharacterEntity current)
	{
		if (__Characters == null) {
			return null;
		}
		
		CharacterEntity found;
		int index = __Characters.FindIndex ((character) => {
			return current == character;
		});
		
		do {
			// looping list
			if (++index > __Characters.Count - 1) {
				index = 0;
			}
			
			found = __Characters[index];	
			
		} while (found._IsDead);
		
		return found;
	}

	#endregion
	
	public override void	LoadPotentialSavedCActionsInfo()
	{
		
	}

	/// <summary>
	/// The localization key is "CharacterBio_" followed by the GameObject name.
	/// </summary>
	public string		_Biography {
		get {
			return Localization.Get("CharacterBio_" + name);
		}
	}
	
	
	#region auto camera scrolling
	
	/// <summary>
	/// Does nothing while the camera is already auto-scrolling, a popup is shown, the character is
	/// dead or time is advancing. Otherwise it hides the HUD, waits for the camera coroutine to
	/// finish on this character's x, then shows the HUD again.
	/// </summary>
	protected IEnumerator	AutoScrollCamTo()
	{
		if (TPSingleton<ParallaxScrollingCam>.Get()._IsAutoScrolling ||
		    TPSingleton<Logic>.Get().IsAnyPopupVisible ||
		    _IsDead ||
		    TPSingleton<DayManager>.Get()._AdvancingTime)
		{
			yield break;
		}
		
		// The HUD stays hidden until the yielded scroll coroutine completes.
		TPSingleton<Logic>.Get().EnableHUD(false);

		TPSingleton<SoundManager>.Get().PlayCamSwipeInSound();
		yield return StartCoroutine(TPSingleton<ParallaxScrollingCam>.Get().AutoScrollTo(_transform.position.x, 0.3f, false, true));

		TPSingleton<Logic>.Get().EnableHUD(true);
	}
	

	/// <summary>
	/// Entry point that runs the scroll coroutine on the target character itself.
	/// </summary>
	public static void AutoScrollCamToCharacter(CharacterEntity character)
	{
		if (character == null) {
			TPDebug.LogError("Can't AutoScrollCamToCharacter if target is null! Aborting...", null);
			return;
		}

		// Inactive GameObjects cannot start coroutines in Unity, so an inactive character is
		// skipped silently.
		if (!character.gameObject.activeInHierarchy) {
			return;
		}
		
		character.StartCoroutine(character.AutoScrollCamTo());
	}
	
	/// <summary>
	/// Index-based shortcut. Indices outside __Characters are logged and ignored.
	/// </summary>
	public static void AutoScrollCamToCharacter(int index)
	{
		if (index < 0 || index >= __Characters.Count) {
			TPDebug.LogError("Can't AutoScrollCamToCharacter if index is out of bounds! Aborting...", null);
			return;
		}
		
		AutoScrollCamToCharacter(__Characters[index]);
	}

	#endregion
	
	#region "ring toggle shortcuts"
	
	/// <summary>
	/// One index shortcut with three outcomes: re-targets an open character sheet, re-targets an
	/// open use-item popup with the character's second action, or otherwise scrolls the camera to
	/// the character. Null or dead entries are ignored.
	/// </summary>
	public static void FocusCharacter(int index)
	{
		if (index < 0 || index >= __Characters.Count) {
			TPDebug.LogError("Can't FocusCharacter if index is out of bounds! Aborting...", null);
			return;
		}
		
		if (__Characters[index] == null || __Characters[index]._IsDead) {
			return;
		}
		
		// The character sheet is checked before the use-item popup, so when both are visible only
		// the sheet is re-targeted.
		if (TPSingleton<Logic>.Get().CharacterSheetPopup.Visible) {
			TPSingleton<Logic>.Get().CharacterSheetPopup.SetContent(__Characters[index]);
		}
		else if (TPSingleton<Logic>.Get().UseItemPopup.Visible) {
			// Index 1 of GetActions() is passed as the item-use action.
			TPSingleton<Logic>.Get().UseItemPopup.SetContent(__Characters[index].GetActions()[1]);
		}
		else {
			AutoScrollCamToCharacter(__Characters[index]);
		}
	}
	
	#endregion
	
	#region "tooltips"
	
	public override string	_Name {
		get {
			return Name;
		}
	}
	
	#endregion
	

	#region death

	#region enable/disable
	
	/// <summary>
	/// Marks the character dead and finalized and hides its colliders. It then detaches from its
	/// slot through the CurrentSlot setter, so the slot's AssignedCharacter is cleared too, and
	/// finally deactivates the GameObject.
	/// </summary>
	protected void DisableEntity()
	{
		_IsDead = true;
		_IsDeathFinalized = true;
		_collidersContainerTR.gameObject.SetActive(false);
		
		// detach from CharSlot
		CurrentSlot = null;
		
		// Deactivation comes last so the slot setter above still runs with the character's own
		// transform active.
		gameObject.SetActive(false);
	}
	
	#endregion

	#region on death

	/// <summary>
	/// During camp action execution the death is finalized at once. Otherwise it is queued for
	/// CheckForRecentlyDeceasedCharacters.
	/// </summary>
	protected override void OnDeath() 
	{
		OnDeath(TPSingleton<DayManager>.Get()._ExecutingCampActions);
	}

	/// <summary>
	/// false queues the character in __justDeceasedCharacters for later finalization; true
	/// finalizes immediately.
	/// </summary>
	public void OnDeath(bool instantaneous)
	{		
		if (!instantaneous) {
			__justDeceasedCharacters.Add(this);
		}
		else {
			// special case: no act result to display!
			FinalizeDeath();
		}
	}

	// essential finalization
	public void FinalizeDeath()
	{
		// Idempotent: the flag check makes later calls no-ops. It removes the character from the
		// pending list, disables it, writes the death to the effects log, prepares and shows the
		// death popup, plays the sound and notifies achievements and analytics.
		if (_IsDeathFinalized) {
			return;
		}
		
		// Removal keeps CheckForRecentlyDeceasedCharacters from finding this character again at
		// index 0.
		if (__justDeceasedCharacters.Contains(this)) {
			__justDeceasedCharacters.Remove(this);
		}
		
		DisableEntity();
		
		// The log is flushed before the death line is added, so the entry starts a fresh batch.
		TPSingleton<EffectsLog>.Get().Flush();
		TPSingleton<EffectsLog>.Get().AddEntry(_Name + " " + Localization.Get("IsDead") + ".");
		
		// The description is built from the localization key "State_Kill_Desc_" followed by
		// _DeathCause, prefixed by the character's name.
		TPSingleton<Logic>.Get().ActionResultPopup.PrepareForCharacter(
			this,
			Localization.Get("DeathIsUnavoidable_caps"),
			_Name + " " + Localization.Get("State_Kill_Desc_" + _DeathCause) + "\n\n" + Localization.Get("DeathCharacterDesc")
			);
		
		
		TPSingleton<Logic>.Get().ActionResultPopup.Display();
		TPSingleton<SoundManager>.Get().PlayCharacterDeadSound();
		
		_IsDeathFinalized = true;

		// Achievements and analytics are notified only when their singleton lookup yields a live
		// instance. The analytics event carries each state value rounded to an int.
		if (TPSingleton<GooglePlayAchievements>.Get(true)) {
			TPSingleton<GooglePlayAchievements>.Get().OnCharacterDied(_DeathCause);
		}

		if (TPSingleton<UnityAnalyticsIntegration>.Get(true)) {
			TPSingleton<UnityAnalyticsIntegration>.Get().SendCharacterDeadEvent(	_Name,
			                                                                    TPSingleton<DayManager>.Get()._DayNumber, 
			                                                                    Mathf.RoundToInt(HungerStateValue), 
			                                                                    Mathf.RoundToInt(FatigueStateValue), 
			                                                                    Mathf.RoundToInt(SicknessStateValue), 
			                                                                    Mathf.RoundToInt(InjuryStateValue), 
			                                                                    Mathf.RoundToInt(DepressionStateValue)
			                                                                    );
		}
	}
	
	/// <summary>
	/// Finalizes at once, then yields until the action-result popup is hidden, so a caller that
	/// yields on this waits for the player to dismiss the death popup.
	/// </summary>
	public IEnumerator	OnDeathCoroutine()
	{
		OnDeath(true);

		while (TPSingleton<Logic>.Get().ActionResultPopup.Visible)
		{
			yield return null;
		}
	}
	
	#endregion

	/// <summary>
	/// Finalizes at most one pending death per call, the oldest first. The game-over check runs
	/// only on a call that finds the queue empty, so every pending death shows its popup first.
	/// </summary>
	public static void	CheckForRecentlyDeceasedCharacters()
	{
		// The pending list must have been created by some Awake before this runs.
		if (__justDeceasedCharacters.Count > 0)
		{
			// discard them asap
			__justDeceasedCharacters[0].FinalizeDeath();
		}
		else {
			// just a gameover check
			CheckIfAllDead();
		}
	}
	
	// check if team is wiped
	public static bool	CheckIfAllDead()
	{
		// Returns false as soon as one character is alive or not yet finalized. Otherwise it sets
		// GameIsOver; an empty list also counts as a wiped team.
		for (int i = 0; i < __Characters.Count; i++) {						
			// play safe
			if (!__Characters[i]._IsDead || !__Characters[i]._IsDeathFinalized) {
				return false;
			}
		}
		
		// Reached only when every listed character is both dead and finalized.
		TPSingleton<Logic>.Get().GameIsOver = true;
		return true;
	}
	
	#endregion

	#region slots system

	/// <summary>
	/// Single entry point for slot changes. Assigning the same slot does nothing; leaving a slot
	/// clears that slot's occupant and may record it in SendToLastEntityAction; entering a slot
	/// re-parents, positions and restyles the character and saves the slot id.
	/// </summary>
	public CampEntitySlot		CurrentSlot {
		get {
			return _currentSlot;
		}
		set {
			// This early return also makes re-assigning null while already detached a no-op, so
			// DisableEntity can be called repeatedly.
			if (_currentSlot == value) {
				return;
			}

			// detach from old one
			if (_currentSlot != null) {
				// The old slot is cleared before _currentSlot changes, so the slot never points at
				// a character that has moved on.
				_currentSlot.AssignedCharacter = null;
				
				// don't update last action destination in these cases:
				if (SendToLastEntityAction != null && !TPSingleton<DayManager>.Get()._AdvancingTime && _currentSlot.OwnerEntity.gameObject.activeInHierarchy) {
					// on a standard entity or the fire camp?
					if (_currentSlot.OwnerEntity._Action != null) {
						SendToLastEntityAction.TargetEntityId = _currentSlot.OwnerEntity.name;
					}
					else {
						// A slot owner without an _Action is treated as the fire camp, and the
						// fixed id "FireCampEntity" is stored.
						SendToLastEntityAction.TargetEntityId = "FireCampEntity";
					}
				}
			}
			
			// From here on _currentSlot is the new slot, or null.
			_currentSlot = value;
			
			// attach to new one
			if (_currentSlot != null) {
				// Both sides of the link are set, and the slot id is saved so a reload can put the
				// character back.
				_currentSlot.AssignedCharacter = this;
				_SavedData.SlotId = _currentSlot._Id;
				transform.parent = _currentSlot.OwnerEntity.transform;
				
				// possible late init problem, so we set attributes right when a slotted assignment is made only
				transform.position = new Vector3(
					_currentSlot.transform.position.x,
					_currentSlot.transform.position.y,
					_currentSlot._CharacterZPos
				);
				CurrentPose = _currentSlot._CharacterPose;
				CurrentDirection = _currentSlot._CharacterDirection;
				_CharacterSprite.SortingOrder = _currentSlot.ContentDisplayLayer;
				_CharacterSprite.transform.localScale = _currentSlot._CharacterScale;
			}
			else {
				// Detached characters save an empty slot id and snap to local zero under their
				// current parent.
				_SavedData.SlotId = string.Empty;
				transform.localPosition = Vector3.zero;
			}
		}
	}
	
	
	// for restoration any time of the current slot
	public void BackupCampEntitySlot(bool restore)
	{
		// Dead characters are skipped in both directions.
		if (_IsDead) {
			return;
		}

		// Restoring assigns the backup through the setter and then forgets it. With no backup
		// stored, this detaches the character (CurrentSlot becomes null).
		if (restore) {
			CurrentSlot = _slotBackup;
			_slotBackup = null;
		}
		else {
			_slotBackup = CurrentSlot;
		}
	}
	
	// manage snapshot slots filling (on start/ on stop sequence, and placing them in their firecamp slots
	public static void BackupAllSlotsAndGoToFireCamp(bool restore, bool enableNightFx = true)
	{
		// Going to the fire camp (restore false) rebuilds the flicker target list from scratch.
		// Restoring leaves the list as it is.
		if (!restore && enableNightFx) {
			TPSingleton<DayManager>.Get().FireCampFlickerAnim._targetRenderers.Clear();
		}
		
		// Dead characters keep their slot and layer.
		for (int i = 0; i < __Characters.Count; i++) {
			
			if (__Characters[i]._IsDead) {
				continue;
			}

			if (restore) {
				__Characters[i].BackupCampEntitySlot(true);

				if (enableNightFx) {
					// set render layer back to default
					TPHelpers.SetLayerRecursively(__Characters[i].gameObject, Constants.__LAYER_DEFAULT);
				}
			}
			else {				
				__Characters[i].BackupCampEntitySlot(false);
				// The backup has to be taken before this placement, which overwrites CurrentSlot.
				TPSingleton<Logic>.Get().CampRoom.PlaceCharacterInFirstDefaultSlotAvailable(__Characters[i]);
				
				// change render layer for better fx (use the next render layer available)
				if (enableNightFx) {
					// The new slot's masking layer is applied to the whole hierarchy unless it is
					// -1. Only full-mask slots add the active pose renderer to the fire flicker
					// animation.
					int newLayer = __Characters[i].CurrentSlot._MaskingLayer;
					
					if (newLayer != -1) {
						TPHelpers.SetLayerRecursively(__Characters[i].gameObject, newLayer);
					}
					
					if (TPSingleton<DayManager>.Get().FireCampFlickerAnim != null && __Characters[i].CurrentSlot._MaskingType == E_MaskingType.FullMask) {
						TPSingleton<DayManager>.Get().FireCampFlickerAnim._targetRenderers.Add(__Characters[i].CurrentPoseRenderer);
					}
				}
			}
		}
	}
	
	#endregion


	
	#region drag N drop support
	
	/// <summary>
	/// Begins a slot-picking drag. Unless forceDrag is set, it refuses while time advances, an
	/// out-of-camp action result shows, a slot pick is already running or any popup is visible.
	/// Requires CurrentSlot to be set, since its owner's HUD slots are forced on.
	/// </summary>
	public void		StartDrag(bool forceDrag = false)
	{
		// disable when not appropriate
		if (!forceDrag) {
			// These guards only apply to user-started drags; PickCharacter passes forceDrag to
			// skip them.
			if (TPSingleton<DayManager>.Get()._AdvancingTime ||
			    TPSingleton<EffectsLog>.Get()._DisplayingActionResultOutsideCamp ||
			    TPSingleton<EffectsLog>.Get()._DisplayingActionResultOutsideCamp ||
			    TPSingleton<CampEntitiesSlotsManager>.Get()._SlotPickingMode ||
			    TPSingleton<Logic>.Get().IsAnyPopupVisible) {
				return;
			}
		}
		
		if (_extendedDebug.Logs) {
			TPDebug.Log("StartDrag", this);
		}

		TPSingleton<SoundManager>.Get().PlayDragSound();
		
		// Puts the slot manager into picking mode with this character as the one being placed.
		// EndDrag clears it with null.
		TPSingleton<CampEntitiesSlotsManager>.Get().EnableCharacterSlotPickingMode(this);
		CurrentSlot.OwnerEntity.ForceHUDSlotsActivation(true);
		
		// _simulateDrag is already true here on both click paths: the SimulateDrag setter and
		// PickCharacter set it before calling, so those paths dim the character instead of
		// spawning a ghost.
		if (! SimulateDrag) {
			// use the standard clone thing as a ghost
			int index = TPHelpers.EnumAsIndex(E_CharacterPose.Standing);
			
			// The standing pose must exist in PosesGOs; if it does not, no ghost is created and
			// UpdateDrag moves nothing.
			if (PosesGOs.Length > index && PosesGOs[index] != null) {				
				// instantiate as drag N droping ghost
				_dragNDropGhostGO = Instantiate(PosesGOs[index]) as GameObject;
				_dragNDropGhostGO.transform.localScale = new Vector3(1, 1, 1);
				// The ghost's collider is disabled so the ghost under the pointer is not hit
				// instead of the slot beneath it when EndDrag reads the last touched object.
				_dragNDropGhostGO.GetComponent<Collider2D>().enabled = false;
				
				// sorting layer in foreground
				Uni2DSprite sprt = _dragNDropGhostGO.GetComponent<Uni2DSprite>();
				sprt.VertexColor = new Color(1f, 1f, 1f, 0.6f);
				sprt.SortingLayerName = "Camp_Slots";
				sprt.SortingOrder = 1;
				_dragNDropGhostGO.SetActive(true);
			}
		}
		else {
			// Click-picked mode: the character itself turns 60% opaque and the dragged portrait
			// plus every slot's info are shown.
			_CharacterSprite.VertexColor = new Color(1f, 1f, 1f, 0.6f);
			
			if (TPSingleton<CampEntitiesSlotsManager>.Get()._SlotPickingCharacter != null) {
				TPSingleton<Logic>.Get().DraggedCharacterPortrait.spriteName = TPSingleton<CampEntitiesSlotsManager>.Get()._SlotPickingCharacter._Portrait;
			}

			TPSingleton<Logic>.Get().DraggedCharacterPortrait.gameObject.SetActive(true);
			TPSingleton<CampEntitiesSlotsManager>.Get().DisplayAllSlotsInfo(true);
		}
		
		TPSingleton<Logic>.Get().EnableHUD(false);

		// Marks a forced drag as simulated. This matters for forced calls that did not set the
		// flag themselves.
		if (forceDrag) {
			_simulateDrag = true;
		}
	}

	/// <summary>
	/// Moves only the ghost, if there is one, to the pointer's world position while keeping the
	/// character sprite's z. Does nothing while time advances or an out-of-camp result shows.
	/// </summary>
	public void		UpdateDrag()
	{
		// Same blocking conditions as EndDrag, so the ghost freezes while those screens are up.
		if (TPSingleton<DayManager>.Get()._AdvancingTime ||
		    TPSingleton<EffectsLog>.Get()._DisplayingActionResultOutsideCamp) {
			return;
		}

		// note : assume there's only one camera here
		Vector3 pointerPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z));
		// The screen point is projected at a depth of -camera.z, which is the world z = 0 plane
		// for a camera on the negative z axis looking forwards.
		if (_dragNDropGhostGO != null) {
			_dragNDropGhostGO.transform.position = new Vector3(pointerPos.x, pointerPos.y, _CharacterSprite.transform.position.z);
		}		
	}
	
	/// <summary>
	/// Ends a drag. It drops the character on the slot under the last touch, swapping occupants
	/// when needed, or plays a fail sound, then leaves picking mode and restores opacity, hover,
	/// HUD and portrait.
	/// </summary>
	public void		EndDrag()
	{
		if (TPSingleton<DayManager>.Get()._AdvancingTime ||
		    TPSingleton<EffectsLog>.Get()._DisplayingActionResultOutsideCamp) {
			return;
		}
		
		// required here to always be called, regardless of the new attachment
		TPSingleton<CampEntitiesSlotsManager>.Get().DisplayAllSlotsInfo(false);

		if (_extendedDebug.Logs) {
			TPDebug.Log("EndDrag", this);
		}
		
		// The drop target is whatever object the current touch last hit, if that object has a
		// CampEntitySlot component.
		CampEntitySlot newSlot = null;
		if (UICamera.currentTouch != null && UICamera.currentTouch.last != null) {
			newSlot = UICamera.currentTouch.last.GetComponent<CampEntitySlot>();
		}
		
		// The ghost goes before the slot change so the new placement is drawn without it.
		Destroy(_dragNDropGhostGO);
		_dragNDropGhostGO = null;
		
		// Passing null leaves slot-picking mode.
		TPSingleton<CampEntitiesSlotsManager>.Get().EnableCharacterSlotPickingMode(null);
		
		_CharacterSprite.VertexColor = new Color(1f, 1f, 1f, 1f);

		// Swap trace: A sits in s1 and B in s2, and A is dropped on s2. A.CurrentSlot becomes null
		// (freeing s1), then B.CurrentSlot becomes s1 (freeing s2), then A.CurrentSlot becomes s2.
		if (newSlot != null) {
			TPSingleton<SoundManager>.Get().PlayDropSound();
			
			// swap occupants if someone's in the slot dropped on
			// CurrentSlot != newSlot -> dont worry, this case is not taken into account here (see @OnDragOutFn)
			if (newSlot.AssignedCharacter != null && newSlot.AssignedCharacter != this) {
				
				// cache this one before deleting it (see incoming @AssignedCharacter setter), 
				// otherwise the backup char will be lost for the rest ot the drag session
				CampEntitySlot oldCharSlot = CurrentSlot;
				// Detaching first frees the old slot so the other character can take it.
				// oldCharSlot keeps the reference the setter would otherwise lose.
				CurrentSlot = null;
				
				newSlot.AssignedCharacter.CurrentSlot = oldCharSlot;
			}
			
			// Dropping on one's own slot reaches here with newSlot equal to CurrentSlot, and the
			// setter's equality check makes it a no-op.
			CurrentSlot = newSlot;
		}
		else {
			TPSingleton<SoundManager>.Get().PlayDropFailSound();
		}

		// Clears any hover highlight left by the drag.
		OnHoverOut();
		
		TPSingleton<Logic>.Get().EnableHUD(true);
		
		TPSingleton<Logic>.Get().DraggedCharacterPortrait.gameObject.SetActive(false);

		// While the drag-and-drop tablet shows slots, they are redisplayed after the drop.
		if (TPSingleton<CharacterDragAndDropTablet>.Get()._slotDisplayed) {
			// simplified for none NPCs entities:
			TPSingleton<CampEntitiesSlotsManager>.Get().DisplayAllSlots(true, true);
		}
	}

	
	/// <summary>
	/// Toggling this starts or ends a click-picked drag.
	/// </summary>
	public bool	SimulateDrag {

		get {
			return _simulateDrag;
		}
		set {
			// Setting the current value again, or any value while a popup is visible, is ignored,
			// so the flag and the drag state cannot be toggled behind an open popup.
			if (_simulateDrag == value || TPSingleton<Logic>.Get().IsAnyPopupVisible) {
				return;
			}

			_simulateDrag = value;
			
			if (_simulateDrag) {
				StartDrag();
			}
			else {
				EndDrag();
			}
		}	
	}

	#endregion
	
	#region campaction stuff

	/// <summary>
	/// Looks the target up by id in the camp room. A missing or inactive target leaves the
	/// character where it is; otherwise the target picks its first free slot.
	/// </summary>
	public void		SendToCampEntity(string targetEntityId)
	{
		CampEntity target = TPSingleton<Logic>.Get().CampRoom.GetCampEntity(targetEntityId);
		if (target == null || !target.gameObject.activeInHierarchy) {
			return;
		}
		
		target.PlaceCharacterInFirstSlotAvailable(this);
	}
	/// <summary>
	/// Same lookup, but the target places the character in the slot at slotIndex.
	/// </summary>
	public void		SendToCampEntity(string targetEntityId, int slotIndex)
	{
		CampEntity target = TPSingleton<Logic>.Get().CampRoom.GetCampEntity(targetEntityId);
		if (target == null || !target.gameObject.activeInHierarchy) {
			return;
		}
		
		target.PlaceCharacterInExplicitSlot(this, slotIndex);
	}

	#endregion
	
	#region visuals pose-GOs handling
	
	/// <summary>
	/// Turns each non-null entry of PosesGOs from a template into an owned instance under
	/// VisualsContainerTR, with unit scale, zero local position, input hooks and the object
	/// inactive. The CurrentPose setter activates one of them later.
	/// </summary>
	private void	InitGraphs()
	{
		if (VisualsContainerTR == null)
		{
			TPDebug.LogError("InitGraphs() problem => VisualsContainerTR is null. Aborting..", this);
			return;
		}
		
		// Entries are replaced in place, so after this PosesGOs refers to the clones, not the
		// templates.
		int max = PosesGOs.Length;
		for (int i = 0; i < max; i++) {
			if (PosesGOs[i] != null) {
				// clone and setparent
				PosesGOs[i] = Instantiate(PosesGOs[i]) as GameObject;
				PosesGOs[i].transform.parent = VisualsContainerTR;
				PosesGOs[i].transform.localScale = new Vector3(1, 1, 1);
				PosesGOs[i].transform.localPosition = Vector3.zero;
				
				SetupEventsTriggers(PosesGOs[i].transform);
				
				// Every pose starts hidden, so exactly one becomes visible once CurrentPose is
				// set.
				PosesGOs[i].SetActive(false);
			}
		}
		
		// fx for action results
		CActionResultAnimator = (Instantiate(CActionResultAnimator.gameObject) as GameObject).GetComponent<Animator>();
		// The animator was just replaced by a clone, and this parents it under the visuals
		// container and hides it.
		SetupCActionResultAnimator();
	}
	
	/// <summary>
	/// Re-parents the action-result animator under VisualsContainerTR, resets its scale and
	/// position, and deactivates it.
	/// </summary>
	public void		SetupCActionResultAnimator()
	{
		CActionResultAnimator.transform.parent = VisualsContainerTR;
		CActionResultAnimator.transform.localScale = new Vector3(1, 1, 1);
		CActionResultAnimator.transform.localPosition = Vector3.zero;
		
		CActionResultAnimator.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Switches to the locked sprite name once the character is dead.
	/// </summary>
	public string	_Portrait {
		get {
			return _IsDead? PortraitLockedSpritename : PortraitSpritename;
		}
	}
	
	/// <summary>
	/// Error values are ignored. Otherwise the object of the old pose is deactivated and the new
	/// one activated, so one pose object is shown at a time.
	/// </summary>
	public E_CharacterPose		CurrentPose {
		get {
			return _currentPose;
		}
		set {
			if (value == E_CharacterPose.Error) {
				return;
			}
			
			// Skips deactivation when the old pose has no index (-1) or no object, as for the very
			// first assignment.
			int index = TPHelpers.EnumAsIndex(_currentPose);
			
			if (index != -1 && PosesGOs.Length > index && PosesGOs[index] != null) {
				PosesGOs[index].SetActive(false);
			}
			
			_currentPose = value;
			
			// The new index has no -1 check; the Error value, the one excluded, is rejected above.
			index = TPHelpers.EnumAsIndex(_currentPose);
			if (PosesGOs.Length > index && PosesGOs[index] != null) {
				PosesGOs[index].SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Returns null when the pose index lies beyond PosesGOs. Otherwise it returns the Renderer on
	/// the active pose object.
	/// </summary>
	public Renderer	CurrentPoseRenderer {
		get {
			int index = TPHelpers.EnumAsIndex(_currentPose);
			
			return PosesGOs.Length > index ? PosesGOs[index].GetComponent<Renderer>() : null;
		}
	}

	/// <summary>
	/// Write-only. Left makes the x scale negative and every other direction makes it positive,
	/// with the magnitude kept; for example 1.2 becomes -1.2 for Left and stays 1.2 otherwise.
	/// </summary>
	public E_CharacterDirection		CurrentDirection {
		
		set
		{
			// positive left scale = left facing
			if (value == E_CharacterDirection.Left) {
				
				// Mathf.Abs keeps the flip independent of the current sign, so setting the same
				// direction twice changes nothing.
				transform.localScale = new Vector3(-Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
			}
			// negative left scale = right facing
			else {
				transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y, transform.localScale.z);
			}				
		}
	}
	
	/// <summary>
	/// Sprite on the active pose object. Tint, sorting order, drag opacity and tooltip anchoring
	/// all go through it.
	/// </summary>
	public Uni2DSprite	_CharacterSprite {
		get {
			return PosesGOs[TPHelpers.EnumAsIndex(CurrentPose)].GetComponent<Uni2DSprite>();
		}
	}
	
	/// <summary>
	/// The index is clamped, so out-of-range requests get the nearest end. With 5 poses, -1 gives 0
	/// and 7 gives 4.
	/// </summary>
	public Uni2DSprite	GetCharacterSpriteForPose(int index)
	{
		index = Mathf.Clamp(index, 0, PosesGOs.Length - 1);
		
		return PosesGOs[index].GetComponent<Uni2DSprite>();
	}
	public Uni2DSprite	GetCharacterSpriteForPose(E_CharacterPose	pose)
	{
		return GetCharacterSpriteForPose(TPHelpers.EnumAsIndex(pose));
	}
	
	// we wanna draw the tooltips above the head shouldersdadad please
	// bounds.max.y is the top pixel (head is cropped out whereas name it is)
	public override Vector2		GetTop(bool nguiSpace = false, bool addDisplayOffset = false)
	{
		// The tooltip anchor sits above the sprite's position, raised by the skinned mesh bounds
		// height minus the pivot's y times the y scale. For example, height 3, pivot y 0.5 and
		// scale 2 give an offset of 2.
		Uni2DSprite charSprt = _CharacterSprite;
		SkinnedMeshRenderer render = charSprt.GetComponent<SkinnedMeshRenderer>();
		// The world point is converted to viewport coordinates of the main camera. It can then be
		// mapped to NGUI space and shifted by NameDisplayOffset.
		Vector2 res = Camera.main.WorldToViewportPoint(charSprt.transform.position + new Vector3(0f, render.bounds.size.y - charSprt.SpriteData.ScaledPivotCoords.y * charSprt.transform.localScale.y, 0f));

		if (nguiSpace) {
			res = TPSingleton<Logic>.Get().ViewportToNGUISpace(res);
		}
		
		if (addDisplayOffset) {
			res += NameDisplayOffset;
		}
		
		return res;
	}
	/// <summary>
	/// Static variant of GetTop for any sprite, without the name display offset.
	/// </summary>
	public static Vector2		GetUniSpriteTop(Uni2DSprite uniSprite, bool nguiSpace = false)
	{
		SkinnedMeshRenderer render = uniSprite.GetComponent<SkinnedMeshRenderer>();
		Vector2 res = Camera.main.WorldToViewportPoint(uniSprite.transform.position + new Vector3(0f, render.bounds.size.y - uniSprite.SpriteData.ScaledPivotCoords.y * uniSprite.transform.localScale.y, 0f));
		
		if (nguiSpace) {
			res = TPSingleton<Logic>.Get().ViewportToNGUISpace(res);
		}
		
		return res;
	}
	
	#endregion
	
	#region tint backup
	
	/// <summary>
	/// Stores the active pose sprite's vertex colour. PrepareForFoodSharing takes it before dimming
	/// so RestoreTint can undo the dim.
	/// </summary>
	public void	BackupTint()
	{
		_tintBackup = _CharacterSprite.VertexColor;
	}
	
	public void Tint(Color tint)
	{
		_CharacterSprite.VertexColor = tint;
	}
	
	/// <summary>
	/// Restores the colour stored by BackupTint onto the pose sprite that is active now.
	/// </summary>
	public void	RestoreTint()
	{
		_CharacterSprite.VertexColor = _tintBackup;
	}
	
	#endregion
	
	#region fade tweening
	
	/// <summary>
	/// Static coroutine: sets alpha to 1, then lowers it linearly to 0 over __FADE_DURATION, one
	/// step per frame. Optionally it destroys the sprite's GameObject after the last step. RGB is
	/// kept.
	/// </summary>
	public static IEnumerator	FadeOutUni2DSprite(Uni2DSprite sprt, bool destroyAfter = false)
	{
		float timer = 0f;
		_uni2DSprtFadePercentage01 = 1f;
		sprt.VertexColor = new Color(sprt.VertexColor.r, sprt.VertexColor.g, sprt.VertexColor.b, _uni2DSprtFadePercentage01);
		
		while (timer < __FADE_DURATION) {
			timer += Time.deltaTime;
			// Example: halfway through the duration, alpha is 0.5. Clamp01 keeps the last frame at
			// 0 when timer overshoots.
			_uni2DSprtFadePercentage01 = Mathf.Clamp01(1f - timer/__FADE_DURATION);
			sprt.VertexColor = new Color(sprt.VertexColor.r, sprt.VertexColor.g, sprt.VertexColor.b, _uni2DSprtFadePercentage01);
			yield return null;
		}
		
		// Destruction happens only after the loop, so the object is fully transparent first.
		if (destroyAfter) {
			Destroy(sprt.gameObject);
		}
		
		yield break;
	}
	
	/// <summary>
	/// Static coroutine that puts the sprite in sorting order 1 and raises its alpha from 0 to 1
	/// over __FADE_DURATION.
	/// </summary>
	public static IEnumerator	ActivateAndFadeInUni2DSprite(Uni2DSprite sprt)
	{
		float timer = 0f;
		_uni2DSprtFadePercentage01 = 0f;
		
		sprt.SortingOrder = 1;
		// Alpha is zeroed before SetActive(true), so the sprite does not show at full opacity for
		// a frame.
		sprt.VertexColor = new Color(sprt.VertexColor.r, sprt.VertexColor.g, sprt.VertexColor.b, _uni2DSprtFadePercentage01);
		sprt.gameObject.SetActive(true);
		
		while (timer < __FADE_DURATION) {
			timer += Time.deltaTime;
			_uni2DSprtFadePercentage01 = Mathf.Clamp01(timer/__FADE_DURATION);
			sprt.VertexColor = new Color(sprt.VertexColor.r, sprt.VertexColor.g, sprt.VertexColor.b, _uni2DSprtFadePercentage01);
			yield return null;
		}
		
		yield break;
	}
	
	#endregion
	
	#region skills
	
	/// <summary>
	/// Builds _skills from the skill asset. A saved pair (x = value, y = XP) restores a skill.
	/// Otherwise the skill is created from data, randomized by InitSkill and saved at once, so a
	/// later reload sees the same roll.
	/// </summary>
	private void	InitSkillsDict()
	{
		foreach (DataCharacterSkill skillData in _dataCharacterSkills.Skills) {

			string key = skillData.Skill.name;
			// A skill listed twice in the asset keeps its first entry.
			if (_skills.ContainsKey(key)) {
				continue;
			}
			
			DataCharacterSkill skill;
			Vector2 skillValXp;
			
			// saved data (not null when loading a game)
			if (_SavedData.Skills.TryGetValue(key, out skillValXp)) {
				// Loaded games come through here, with value and XP taken straight from the save.
				skill = new DataCharacterSkill(skillData.Skill, skillValXp.x, skillValXp.y);
			}
			// init new skill from data with a random offset for learnable skills
			else {
				// New skill: the random offset applied next is saved immediately below.
				skill = new DataCharacterSkill(skillData);

				// init them
				InitSkill (skill);
				
				// save init procedure result values
				_SavedData.UpdateSkill(key, skill.GetOriginalValue(), skill.GetXp());
			}
			
			_skills.Add(key, skill);
		}

		// The asset is dropped after use, and _skills is the only source from here on.
		_dataCharacterSkills = null;
	}
	
	/// <summary>
	/// Only Learnable skills get a random offset, drawn between -__MAX_SKILL_RANDOM_VARIATION and
	/// __MAX_SKILL_RANDOM_VARIATION + 1. With integer bounds Random.Range excludes the upper end,
	/// so the +1 makes the positive maximum reachable.
	/// </summary>
	private void	InitSkill(DataCharacterSkill skill)
	{
		if (skill.Skill._Type == E_SkillType.Learnable) {
			skill.AddToValue(UnityEngine.Random.Range(-DataLookup.__MAX_SKILL_RANDOM_VARIATION, DataLookup.__MAX_SKILL_RANDOM_VARIATION + 1));
		}
	}
	
	/// <summary>
	/// Unknown skill ids return -1. The getters below follow the same pattern and pass this
	/// character to the skill so modifiers can use its states.
	/// </summary>
	public float GetSkillOriginalValue(string skillId, bool roundValue = false)
	{
		DataCharacterSkill skill;
		if (! _skills.TryGetValue(skillId, out skill)) {
			return -1f;
		}

		return skill.GetOriginalValue(roundValue);
	}
	
	/// <summary>
	/// Unknown ids give -1; otherwise this is the modifier the skill computes for this character.
	/// </summary>
	public float GetSkillModifierValue(string skillId, bool roundValue = false)
	{
		DataCharacterSkill skill;
		if (! _skills.TryGetValue(skillId, out skill)) {
			return -1f;
		}

		return skill.GetModifier(this, roundValue);
	}
	
	/// <summary>
	/// Unknown ids give -1; otherwise this is the skill value after the modifier.
	/// </summary>
	public float GetSkillModifiedValue(string skillId, bool roundValue = false)
	{
		DataCharacterSkill skill;
		if (! _skills.TryGetValue(skillId, out skill)) {
			return -1f;
		}
		
		return skill.GetModifiedValue(this, roundValue);
	}

	/// <summary>
	/// Unknown ids give -1. Constitution's final value also scales positive sickness and injury
	/// gains.
	/// </summary>
	public float GetSkillFinalValue(string skillId)
	{
		DataCharacterSkill skill;
		if (! _skills.TryGetValue(skillId, out skill)) {
			return -1f;
		}
		
		return skill.GetFinalValue(this);
	}
	
	/// <summary>
	/// Unknown ids give -1; otherwise this is the action modifier the skill computes for this
	/// character.
	/// </summary>
	public float GetSkillActionModifier(string skillId)
	{
		DataCharacterSkill skill;
		if (! _skills.TryGetValue(skillId, out skill)) {
			return -1f;
		}
		
		return skill.GetActionModifier(this);
	}
	
	/// <summary>
	/// Unknown ids give -1; the tooltips print this value as the skill-based efficiency.
	/// </summary>
	public float GetSkillDisplayActionModifier(string skillId)
	{
		DataCharacterSkill skill;
		if (! _skills.TryGetValue(skillId, out skill)) {
			return -1f;
		}
		
		return skill.GetDisplayActionModifier(this);
	}
	
	/// <summary>
	/// Unknown ids are ignored. Otherwise it adds the offset, saves the new value and XP, and logs
	/// the change both as a floored delta (42 to 45 gives 3) and as text with both values.
	/// </summary>
	public void AddToSkillValue(string skillId, float offset)
	{
		DataCharacterSkill skill;
		if (! _skills.TryGetValue(skillId, out skill)) {
			return;
		}
		
		// log
		float formerValue = skill.GetOriginalValue();
		skill.AddToValue(offset);
		
		// save incoming result
		_SavedData.UpdateSkill(skillId, skill.GetOriginalValue(), skill.GetXp());		
		
		// The delta is measured from the stored former value, so whatever AddToValue does with the
		// offset, the log shows the real change.
		TPSingleton<EffectsLog>.Get().AddDynamicLogEntry(new DLE_SkillOffset(this, skill.Skill.name, Mathf.FloorToInt(skill.GetOriginalValue() - formerValue)));
		TPSingleton<EffectsLog>.Get().AddEntry(Localization.Format("LOG_SkillOffset", _Name, skill.Skill._Name, formerValue, skill.GetOriginalValue()));
		
	}

	public string GetSkillName(string skillId)
	{
		DataCharacterSkill skill;
		if (! _skills.TryGetValue(skillId, out skill)) {
			return "Error";
		}

		return skill.Skill._Name;
	}

	public string GetSkillColorFromValue(float skillValue)
	{
		return NGUIText.EncodeColor(_dataTooltipsSkillValueToColor.GetColorForValue(skillValue));
	}
	
	/// <summary>
	/// Rolls a float from 0 to 100 against the modified skill value; a roll equal to the value
	/// succeeds. With value 65, a roll of 40 succeeds and 70 fails. Unknown ids are logged and
	/// fail.
	/// </summary>
	public bool SkillCheck(string skillId)
	{
		DataCharacterSkill	skill;
		if (! _skills.TryGetValue(skillId, out skill)) {
			TPDebug.LogError(string.Format("Can't SkillCheck() for skillId \"{0}\" because this id doesn't exist! Aborting..", skillId), this);
			return false;
		}

		// -1 is the sentinel for a missing skill, so it is checked again on the modified value.
		float val = skill.GetModifiedValue(this);
		if (val == -1f) {
			TPDebug.LogError(string.Format("Can't SkillCheck() for skillId \"{0}\" because this id doesn't exist! Aborting..", skillId), this);
			return false;
		}
		Debug.Log("skillVal " + val);
		
		// throw the dice against this skill threshold !
		float rdm = UnityEngine.Random.value * 100f;
		Debug.Log("rdm " + rdm);
		
		// Success chance is therefore about the modified value in percent; a value of 100 or more
		// always succeeds.
		bool succ = rdm <= val;
		TPSingleton<EffectsLog>.Get().AddEntry(string.Format("{0} {1}", Localization.Format("LOG_SkillCheck", _Name, skill.Skill._Name), Localization.Get(succ ? "Success_caps" : "Fail_caps")));
		return succ;
	}
	
	/// <summary>
	/// Delegates receive a new single-element list holding only this character.
	/// </summary>
	public void SkillCheckWithEffects(string skillId, Constants.CharacterTargetsDelegate onSuccess, Constants.CharacterTargetsDelegate onFail)
	{
		if (SkillCheck(skillId)) {
			onSuccess(new List<CharacterEntity>() {this});
		}
		else {
			onFail(new List<CharacterEntity>() {this});
		}
	}
	
	/// <summary>
	/// Group check: averages the modified skill value over the non-null targets and rolls once
	/// against that average. For example, 40 and 80 give 60. Any target missing the skill aborts
	/// the whole check with false, and a list with no non-null target also gives false.
	/// </summary>
	public static bool	CommonSkillCheck(List<CharacterEntity> targets, string skillId)
	{
		float val = 0f;
		
		DataCharacterSkill skill;
		float targetVal;
		int realTargetCount = 0;
		
		string skillName = string.Empty;
		
		int count = targets.Count;
		for (int i = 0; i < count; i++) {
			// Null entries are skipped and not counted; all others, dead or alive, count towards
			// the average.
			if (targets[i] == null) {
				continue;
			}
			
			// A single target without the skill makes the whole group check fail.
			if (! targets[i]._skills.TryGetValue(skillId, out skill)) {
				TPDebug.LogError(string.Format("Can't CommonSkillCheck() for skillId \"{0}\" on character \"{1}\" because this id doesn't exist! Aborting..", skillId, targets[i]._Name), targets[i]);
				return false;
			}
			
			targetVal = skill.GetModifiedValue(targets[i]);
			if (targetVal == -1f) {
				TPDebug.LogError(string.Format("Can't CommonSkillCheck() for skillId \"{0}\" on character \"{1}\" because this id doesn't exist! Aborting..", skillId, targets[i]._Name), targets[i]);
				return false;
			}

			if (string.IsNullOrEmpty(skillName)) {
				skillName = skill.Skill._Name;
			}
			
			val += targetVal;
			realTargetCount++;
		}
		
		// Guards the division below when every entry was null.
		if (realTargetCount == 0) {
			return false;
		}
		
		// The average is the success threshold in percent, like the single check's modified value.
		val /= realTargetCount;
		
		// throw the dice against this skill threshold !
		float rdm = UnityEngine.Random.value * 100f;

		bool succ = rdm <= val;
		TPSingleton<EffectsLog>.Get().AddEntry(string.Format("{0} {1}", Localization.Format("LOG_GroupSkillCheck", skillName), Localization.Get(succ ? "Success_caps" : "Fail_caps")));
		return succ;
	}
	
	/// <summary>
	/// The original targets list, null entries included, is passed on to whichever delegate runs.
	/// </summary>
	public static void CommonSkillCheckWithEffects(List<CharacterEntity> targets, string skillId,
	                                               Constants.CharacterTargetsDelegate onSuccess, Constants.CharacterTargetsDelegate onFail)
	{
		if (CommonSkillCheck(targets, skillId)) {
			onSuccess(targets);
		}
		else {
			onFail(targets);
		}
	}

	
	/// <summary>
	/// Unknown ids are ignored. The skill returns how many levels the XP crossed; those levels are
	/// added to its value, and one standard character XP gain follows for the whole event.
	/// </summary>
	public void AddToSkillXp(string skillId, float offset)
	{
		DataCharacterSkill skill;
		if (! _skills.TryGetValue(skillId, out skill)) {
			return;
		}

		
		// The returned level count becomes the value increase below. For example, 2 levels add 2
		// to the skill value.
		int levelOffset = skill.AddToXp(this, offset);
		
		// level up for real!
		if (levelOffset > 0) {
			
			// AddToSkillValue also logs the gain and saves once. The save at the end then stores
			// the final XP as well.
			AddToSkillValue(skillId, levelOffset);
			
			// if skill level up, chars can gain level up
			GainStandardXp();
			
		}
		
		// Saved even when no level was gained, so XP progress persists.
		_SavedData.UpdateSkill(skillId, skill.GetOriginalValue(), skill.GetXp());
	}	
	
	/// <summary>
	/// Id-based wrapper; unknown ids are ignored.
	/// </summary>
	public void SkillGainStandardXp(string skillId)
	{
		DataCharacterSkill skill;
		if (! _skills.TryGetValue(skillId, out skill)) {
			return;
		}
		
		SkillGainStandardXp(skill);
	}

	/// <summary>
	/// Null skills are ignored. The skill decides its own standard XP gain, and any levels crossed
	/// raise the value and give the character standard XP, as in AddToSkillXp.
	/// </summary>
	public void SkillGainStandardXp(DataCharacterSkill dataCharacterSkill)
	{
		if (dataCharacterSkill == null) {
			return;
		}
		
		if (_extendedDebug.Logs) {
			TPDebug.Log(string.Format("{0}'s {1} skill gained standard Xp for being used.", _Name, dataCharacterSkill.Skill._Name));
		}
		// Returns the number of skill levels crossed, or 0.
		int levelOffset = dataCharacterSkill.GainStandardXp(this);

		if (levelOffset > 0) {
			
			AddToSkillValue(dataCharacterSkill.Skill.name, levelOffset);
			
			// if skill level up, chars can gain level up
			GainStandardXp();
		}
		
		_SavedData.UpdateSkill(dataCharacterSkill.Skill.name, dataCharacterSkill.GetOriginalValue(), dataCharacterSkill.GetXp());
	}
	
	/// <summary>
	/// Unknown ids give 0, unlike the -1 sentinel of the value getters.
	/// </summary>
	public float GetSkillXpAsPercentage01(string skillId)
	{
		DataCharacterSkill skill;
		if (! _skills.TryGetValue(skillId, out skill)) {
			return 0f;
		}
		
		return skill.GetXpAsPercentage01();
	}
	
	/// <summary>
	/// Adds exactly one point to the skill and decrements the pool through the property, so the
	/// saved count follows.
	/// </summary>
	public void	DistributeSkillPoint(string skillId)
	{
		AddToSkillValue(skillId, 1f);
		_SkillPointsToDistribute--;
	}

	/// <summary>
	/// Builds the NGUI-formatted tooltip: a header with the coloured original value, the modified
	/// value, then a per-skill section naming the two states that lower the skill and the skill's
	/// effects. Ids unknown to the character give null; known ids without a branch give an error
	/// string.
	/// </summary>
	public string	GetSkillTooltipText(string id)
	{
		string name = GetSkillName(id);

		// GetSkillName returns the literal "Error" for unknown ids, so that literal doubles as the
		// not-found test.
		if (name == "Error") {
			TPDebug.LogError(string.Format("GetSkillTooltipText() => id \"{0}\" not found! Aborting..", id), this);
			return null;
		}
		
		float original = GetSkillOriginalValue(id, true);
		// Header format: bold upper-case name, three spaces, then the rounded original value in
		// its table colour.
		string str = string.Format("[b]{0}   [{1}]{2}[-][/b]", name.ToUpper(), NGUIText.EncodeColor(_dataTooltipsSkillValueToColor.GetColorForValue(original)), original);
		
		// The rounded modified value. The Stealth branch reuses it for its colour.
		float modified = GetSkillModifiedValue(id, true);
		str = string.Format("{0}\n{3} [b][{1}]{2}[-][/b]", str, NGUIText.EncodeColor(_dataTooltipsSkillValueToColor.GetColorForValue(modified)), modified, Localization.Get("ModifiedValueColon"));
		
		// Efficiency line reused by most branches below; it shows the skill-based action modifier
		// signed and coloured.
		string info = Localization.Format("TOOLTIP_Skill_SkillBasedEfficiency", TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(GetSkillDisplayActionModifier(id)), name);
		
		// Each branch adds the rounded modifier and the two state names it is due to, then the
		// efficiency line and the camp-action effect. The effect shows the negated display
		// modifier applied to the state named for that skill.
		if (id == "Agility") {
			str = string.Format("{0} ([b]{1}[/b] {4} [b]{2}[/b] {5} [b]{3}[/b])", 
			                    str,
			                    TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(GetSkillModifierValue(id, true), false, true, false),
			                    DataLookup.GetStateName("Injury"),
			                    DataLookup.GetStateName("Fatigue"),
			                    Localization.Get("DueTo"),
			                    Localization.Get("And")
			                   );

			str = string.Format("{0}\n\n• {1}", str, info);
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format	("TOOLTIP_Skill_CampActionStateChange_Agility",
			                                         TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(-GetSkillDisplayActionModifier(id), true),
			                                         DataLookup.GetStateName("Fatigue")
			                                        )
			                   );
		}
		else if (id == "Strength") {
			str = string.Format("{0} ([b]{1}[/b] {4} [b]{2}[/b] {5} [b]{3}[/b])", 
			                    str,
			                    TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(GetSkillModifierValue(id, true), false, true, false),
			                    DataLookup.GetStateName("Injury"),
			                    DataLookup.GetStateName("Fatigue"),
			                    Localization.Get("DueTo"),
			                    Localization.Get("And")
			                   );
			str = string.Format("{0}\n\n• {1}", str, info);
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format	("TOOLTIP_Skill_CampActionStateChange_Strength",
			                                         TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(-GetSkillDisplayActionModifier(id), true),
			                                         DataLookup.GetStateName("Fatigue")
			                                        )
			                   );
		}
		else if (id == "Constitution") {
			str = string.Format("{0} ([b]{1}[/b] {4} [b]{2}[/b] {5} [b]{3}[/b])", 
			                    str,
			                    TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(GetSkillModifierValue(id, true), false, true, false),
			                    DataLookup.GetStateName("Injury"),
			                    DataLookup.GetStateName("Fatigue"),
			                    Localization.Get("DueTo"),
			                    Localization.Get("And")
			                   );
			
			// Constitution shows minus a third of its final value as the sickness and injury
			// increase modifier. For example, final 60 shows -20, while AddToSicknessStateValue
			// scales positive gains by 1 - 60 * 0.33 / 100 = 0.802.
			int res = Mathf.RoundToInt(-GetSkillFinalValue(id) * 0.33f);
			str = string.Format("{0}\n\n• {1}", str,
			                    Localization.Format("TOOLTIP_Generic_State_Increase_Modifier",
			                                        TPHelpers.NguiFormattedSignedAndColoredIntDisplay(res, true, true, true),
			                                        DataLookup.GetStateName("Sickness")
			                                        )
			                   );
			str = string.Format("{0}\n• {1}", str,
			                    Localization.Format("TOOLTIP_Generic_State_Increase_Modifier",
			                                        TPHelpers.NguiFormattedSignedAndColoredIntDisplay(res, true, true, true),
			                                        DataLookup.GetStateName("Injury")
			                                        )
			                   );
			
			// Estimate of the sleeping area's action 0 for this character alone. Both components
			// are shown as rounded absolute values.
			Vector2 restRes = TPSingleton<Logic>.Get().CampRoom.GetCampEntity("SleepingAreaEntity").GetActionEstimatedResults(0, new List<CharacterEntity>() {this});
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format	("TOOLTIP_Skill_CampActionStateChange2_Constitution",
			                                          DataLookup.GetStateName("Fatigue"),
			                                          TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(Mathf.Abs(restRes.y)), false), //has sickness,
			                                          TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(Mathf.Abs(restRes.x)), false) // no sickness
			                                          )
			                   );
			
			str = string.Format("{0}\n\n• {1}", str, info);
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format	("TOOLTIP_Skill_CampActionStateChange_Constitution",
			                                         TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(-GetSkillDisplayActionModifier(id), true),
			                                         DataLookup.GetStateName("Fatigue")
			                                        )
			                   );
		}
		else if (id == "Fighting") {
			str = string.Format("{0} ([b]{1}[/b] {4} [b]{2}[/b] {5} [b]{3}[/b])", 
			                    str,
			                    TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(GetSkillModifierValue(id, true), false, true, false),
			                    DataLookup.GetStateName("Injury"),
			                    DataLookup.GetStateName("Fatigue"),
			                    Localization.Get("DueTo"),
			                    Localization.Get("And")
			                   );
			str = string.Format("{0}\n\n• {1}", str, info);
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format	("TOOLTIP_Skill_CampActionStateChange_Fighting",
			                                         TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(-GetSkillDisplayActionModifier(id), true),
			                                         DataLookup.GetStateName("Injury")
			                                        )
			                   );
		}
		else if (id == "Intelligence") {
			str = string.Format("{0} ([b]{1}[/b] {4} [b]{2}[/b] {5} [b]{3}[/b])", 
			                    str,
			                    TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(GetSkillModifierValue(id, true), false, true, false),
			                    DataLookup.GetStateName("Depression"),
			                    DataLookup.GetStateName("Fatigue"),
			                    Localization.Get("DueTo"),
			                    Localization.Get("And")
			                   );
			// Lists the number of skill points per level that the current Intelligence grants.
			str = string.Format("{0}\n\n• {1}", str,
			                    Localization.Format("TOOLTIP_Skill_Intelligence_Bonus_Skillpoints",
			                                        TPHelpers.NguiFormattedColoredIntDisplay(SkillPointsToDistributePerLevel(), false, false)
			                                        )
			                   );
			
			str = string.Format("{0}\n\n• {1}", str, info);
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format	("TOOLTIP_Skill_CampActionStateChange_Intelligence",
			                                         TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(-GetSkillDisplayActionModifier(id), true),
			                                         DataLookup.GetStateName("Fatigue")
			                                        )
			                   );
		}

		else if (id == "Discussion") {
			str = string.Format("{0} ([b]{1}[/b] {4} [b]{2}[/b] {5} [b]{3}[/b])", 
			                    str,
			                    TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(GetSkillModifierValue(id, true), false, true, false),
			                    DataLookup.GetStateName("Depression"),
			                    DataLookup.GetStateName("Fatigue"),
			                    Localization.Get("DueTo"),
			                    Localization.Get("And")
			                   );
			str = string.Format("{0}\n\n• {1}", str, info);
			
			// Estimate of the fire camp's action 0 for this character alone, shown as rounded
			// absolute values for the depression change.
			Vector2 actionRes = TPSingleton<Logic>.Get().CampRoom.GetCampEntity("FireCampEntity").GetActionEstimatedResults(0, new List<CharacterEntity>() {this});
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format	("TOOLTIP_Skill_CampActionStateChange_Discussion",
			                                          DataLookup.GetStateName("Depression"),
			                                          TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(Mathf.Abs(actionRes.y)), false), // has depression
			                                          TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(Mathf.Abs(actionRes.x)), false) // no depression
			                                          )
			                   );
		}
		
		else if (id == "Medecine") {
			str = string.Format("{0} ([b]{1}[/b] {4} [b]{2}[/b] {5} [b]{3}[/b])", 
			                    str,
			                    TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(GetSkillModifierValue(id, true), false, true, false),
			                    DataLookup.GetStateName("Depression"),
			                    DataLookup.GetStateName("Fatigue"),
			                    Localization.Get("DueTo"),
			                    Localization.Get("And")
			                   );
			str = string.Format("{0}\n\n• {1}", str, info);
			
			
			// One infirmary estimate for this character feeds both the sickness and the injury
			// lines, with the same two numbers in each.
			Vector2 actionRes = TPSingleton<Logic>.Get().CampRoom.GetCampEntity("InfirmaryEntity").GetActionEstimatedResults(0, new List<CharacterEntity>() {this});
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format	("TOOLTIP_Skill_CampActionStateChange_Medecine",
			                                          DataLookup.GetStateName("Sickness"),
			                                          TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(Mathf.Abs(actionRes.y)), false), // has sickness
			                                          TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(Mathf.Abs(actionRes.x)), false) // no sickness
			                                         )
			                   );

			// Same template and numbers as the sickness line, with Injury as the state name.
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format	("TOOLTIP_Skill_CampActionStateChange_Medecine",
			                                          DataLookup.GetStateName("Injury"),
			                                          TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(Mathf.Abs(actionRes.y)), false), // has Injury
			                                          TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(Mathf.Abs(actionRes.x)), false) // no Injury
			                                          )
			                   );
		}
		
		else if (id == "Knowledge") {
			str = string.Format("{0} ([b]{1}[/b] {4} [b]{2}[/b] {5} [b]{3}[/b])", 
			                    str,
			                    TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(GetSkillModifierValue(id, true), false, true, false),
			                    DataLookup.GetStateName("Depression"),
			                    DataLookup.GetStateName("Fatigue"),
			                    Localization.Get("DueTo"),
			                    Localization.Get("And")
			                   );
			str = string.Format("{0}\n\n• {1}", str, info);
		}
		
		else if (id == "Stealth") {
			str = string.Format("{0} ([b]{1}[/b] {4} [b]{2}[/b] {5} [b]{3}[/b])", 
			                    str,
			                    TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(GetSkillModifierValue(id, true), false, true, false),
			                    DataLookup.GetStateName("Hunger"),
			                    DataLookup.GetStateName("Fatigue"),
			                    Localization.Get("DueTo"),
			                    Localization.Get("And")
			                   );
			
			// The monster attack chance is the complement of a stealth check at today's attack
			// difficulty. For example, 70% success odds show a 30% attack chance.
			DataSkillCheck skCh = new DataSkillCheck(id, TPSingleton<DayManager>.Get()._MonsterAttackDifficulty, DataLookup.__MONSTERATTACK_STEALTHCHECK_DIFFICULTY_SUCCESS_ODDS_BOUNDARIES);
			// GetSuccessOdds is read as a percentage, so 100 minus it is the attack chance.
			float chances = 100 - skCh.GetSuccessOdds(this);
			str = string.Format("{0}\n\n• [b][{1}]{2}%[-][/b] {3}", str, NGUIText.EncodeColor(_dataTooltipsSkillValueToColor.GetColorForValue(modified)), chances, Localization.Get("TOOLTIP_Skill_Stealth_AttackChances"));

			str = string.Format("{0}\n\n• {1}", str, info);
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format	("TOOLTIP_Skill_CampActionStateChange_Stealth",
			                                         TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(-GetSkillDisplayActionModifier(id), true),
			                                         DataLookup.GetStateName("Injury")
			                                        )
			                   );
		}
		
		else if (id == "Crafting") {
			str = string.Format("{0} ([b]{1}[/b] {4} [b]{2}[/b] {5} [b]{3}[/b])", 
			                    str,
			                    TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(GetSkillModifierValue(id, true), false, true, false),
			                    DataLookup.GetStateName("Hunger"),
			                    DataLookup.GetStateName("Fatigue"),
			                    Localization.Get("DueTo"),
			                    Localization.Get("And")
			                   );
			str = string.Format("{0}\n\n• {1}", str, info);
		}
		
		else if (id == "Exploration") {
			str = string.Format("{0} ([b]{1}[/b] {4} [b]{2}[/b] {5} [b]{3}[/b])", 
			                    str,
			                    TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(GetSkillModifierValue(id, true), false, true, false),
			                    DataLookup.GetStateName("Hunger"),
			                    DataLookup.GetStateName("Fatigue"),
			                    Localization.Get("DueTo"),
			                    Localization.Get("And")
			                   );
			str = string.Format("{0}\n\n• {1}", str, info);
		}
		
		else if (id == "Scavenging") {
			str = string.Format("{0} ([b]{1}[/b] {4} [b]{2}[/b] {5} [b]{3}[/b])", 
			                    str,
			                    TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(GetSkillModifierValue(id, true), false, true, false),
			                    DataLookup.GetStateName("Hunger"),
			                    DataLookup.GetStateName("Fatigue"),
			                    Localization.Get("DueTo"),
			                    Localization.Get("And")
			                   );
			str = string.Format("{0}\n\n• {1}", str, info);
		}
		
		else if (id == "Hunting") {
			str = string.Format("{0} ([b]{1}[/b] {4} [b]{2}[/b] {5} [b]{3}[/b])", 
			                    str,
			                    TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(GetSkillModifierValue(id, true), false, true, false),
			                    DataLookup.GetStateName("Sickness"),
			                    DataLookup.GetStateName("Fatigue"),
			                    Localization.Get("DueTo"),
			                    Localization.Get("And")
			                   );
			str = string.Format("{0}\n\n• {1}", str, info);
		}
		
		else if (id == "Fishing") {
			str = string.Format("{0} ([b]{1}[/b] {4} [b]{2}[/b] {5} [b]{3}[/b])", 
			                    str,
			                    TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(GetSkillModifierValue(id, true), false, true, false),
			                    DataLookup.GetStateName("Sickness"),
			                    DataLookup.GetStateName("Fatigue"),
			                    Localization.Get("DueTo"),
			                    Localization.Get("And")
			                   );
			str = string.Format("{0}\n\n• {1}", str, info);
		}
		
		else if (id == "Harvesting") {
			str = string.Format("{0} ([b]{1}[/b] {4} [b]{2}[/b] {5} [b]{3}[/b])", 
			                    str,
			                    TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(GetSkillModifierValue(id, true), false, true, false),
			                    DataLookup.GetStateName("Sickness"),
			                    DataLookup.GetStateName("Fatigue"),
			                    Localization.Get("DueTo"),
			                    Localization.Get("And")
			                   );
			str = string.Format("{0}\n\n• {1}", str, info);
		}

		else if (id == "Cooking") {
			str = string.Format("{0} ([b]{1}[/b] {4} [b]{2}[/b] {5} [b]{3}[/b])", 
			                    str,
			                    TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(GetSkillModifierValue(id, true), false, true, false),
			                    DataLookup.GetStateName("Sickness"),
			                    DataLookup.GetStateName("Fatigue"),
			                    Localization.Get("DueTo"),
			                    Localization.Get("And")
			                   );
			str = string.Format("{0}\n\n• {1}", str, info);
		}

		else {
			// Reached for ids that have a skill entry but no tooltip branch.
			TPDebug.LogError(string.Format("GetSkillTooltipText() => id \"{0}\" not found! Aborting..", id), this);
			str = "[i][b]" + "ERR. 404: Skill not found" + "[/b][/i]";
		}

		return str;
	}
	
	/// <summary>
	/// Rounded modified value wrapped in its colour tag, with optional bold tags, for example
	/// "[b][hex]55[-][/b]".
	/// </summary>
	public string	GetColoredSkillValue(string skillId, bool bold = true)
	{
		float val = GetSkillModifiedValue(skillId, true);
		return string.Format("{0}[{1}]{2}[-]{3}", bold? "[b]" : string.Empty, NGUIText.EncodeColor(_dataTooltipsSkillValueToColor.GetColorForValue(val)), val, bold? "[/b]" : string.Empty);
	}
	
	/// <summary>
	/// Returns the skill's data asset, or null for unknown ids or null entries.
	/// </summary>
	public DataSkill	GetDataSkill(string skillId)
	{
		DataCharacterSkill skill;
		if (! _skills.TryGetValue(skillId, out skill)) {
			return null;
		}

		if (skill == null) {
			return null;
		}

		return skill.Skill;
	}
	
	#endregion
	
	#region levelings
	
	/// <summary>
	/// Copies level, XP and skill points from _SavedData through the properties, which write the
	/// same values straight back.
	/// </summary>
	public void InitLevels()
	{
		_Level = _SavedData.CharLvl;
		_Xp = _SavedData.CharXp;
		
		_SkillPointsToDistribute = _SavedData.SkillPointsToDistribute;
	}

	/// <summary>
	/// Adds XP and applies any levels crossed in one call.
	/// </summary>
	public void AddToXpAndLevelUp(float offset)
	{
		int levelOffset = AddToXp(offset);
		if (levelOffset > 0) {
			LevelUp(levelOffset);
		}
	}
	
	/// <summary>
	/// Adds XP and returns the number of levels crossed, without changing _Level; LevelUp applies
	/// them. levelOffset counts levels already crossed in the recursion. Example with a base
	/// threshold of 10: level 5, XP 14, offset 5 gives 19 ≥ 15, carries 4 with offset 1, then 4
	/// &lt; 16 returns 1.
	/// </summary>
	public int AddToXp(float offset, int levelOffset = 0)
	{
		// At the cap no XP is added and 0 is returned.
		if (_Level == __MAX_LEVEL) {
			return 0;
		}
		
		// Reaching the cap within a chain pins XP at the cap threshold and stops the recursion
		// there.
		if (_Level + levelOffset == __MAX_LEVEL) {
			_Xp = GetXpThresholdForLevel(__MAX_LEVEL);
			return levelOffset;
		}
		
		// NB: leveloffset should always be 0 for all other skill lvlup except base character
		if (levelOffset == 0) {
			// Trait multipliers apply only on the outer call, so XP carried into recursive calls
			// is not multiplied twice. Both traits can apply and multiply together.
			if (HasTrait("Character_Xp_Up")) {
				offset *= DataLookup.__TRAITS_CHARACTERS_XP_POSITIVE_MULTIPLIER;
			}
			if (HasTrait("Character_Xp_Down")) {
				offset *= DataLookup.__TRAITS_CHARACTERS_XP_NEGATIVE_MULTIPLIER;
			}
		}
		
		// XP never goes below 0, so negative offsets cannot take away a level.
		_Xp = Mathf.Max(0f, _Xp + offset);
		
		// when added value + current xp leads to upper lvl --> loops recursively
		// allows to gain several level in one time
		float threshold = GetXpThresholdForLevel(_Level + levelOffset);
		// Threshold for the level being reached is base + current level + levels already crossed.
		// The excess is carried into the recursive call.
		if (_Xp >= threshold) {
			offset = _Xp - threshold;
			_Xp = 0;
			levelOffset = AddToXp(offset, ++levelOffset);
		}

		return levelOffset;
	}

	/// <summary>
	/// Linear threshold: level 5 needs __CHARACTER_XP_BASE_THRESHOLD + 5 XP.
	/// </summary>
	public float GetXpThresholdForLevel(int level)
	{
		return DataLookup.__CHARACTER_XP_BASE_THRESHOLD + level;
	}

	/// <summary>
	/// Progress towards the next level as a ratio of the current level's threshold.
	/// </summary>
	public float GetXpAsPercentage01()
	{
		return _Xp / GetXpThresholdForLevel(_Level);
	}
	
	/// <summary>
	/// Grants the standard amount through the same multiplier and level-up path as
	/// AddToXpAndLevelUp.
	/// </summary>
	public void	GainStandardXp()
	{
		int levelOffset = AddToXp(DataLookup.__CHARACTER_XP_STANDARD);
		if (levelOffset > 0) {
			LevelUp (levelOffset);
		}
	}
	
	/// <summary>
	/// Applies levels gained: clamps to the cap, logs the real change, and grants skill points. The
	/// points use nbLevels as passed, times the Intelligence-based per-level amount.
	/// </summary>
	public void	LevelUp(int nbLevels)
	{		
		int	oldLvl = _Level;
		// Example: level 98 plus 5 gives 100, and the log shows +2.
		_Level = Mathf.Min(_Level + nbLevels, __MAX_LEVEL);
		
		TPSingleton<EffectsLog>.Get().AddDynamicLogEntry(new DLE_CharacterLevelOffset(this, _Level - oldLvl));
		TPSingleton<EffectsLog>.Get().AddEntry(Localization.Format("LOG_LevelUp", _Name, oldLvl, _Level));
		
		// Example: 3 points per level and 2 levels add 6 points.
		_SkillPointsToDistribute += SkillPointsToDistributePerLevel() * nbLevels;

		if (_Level == __MAX_LEVEL) {
			// whatever new xp is applied --> sits on the threshold and adding if max reached returns directly
			_Xp = GetXpThresholdForLevel(__MAX_LEVEL);
		}
	}
	
	/// <summary>
	/// Uses the original Intelligence value, without state modifiers, so tiredness or depression do
	/// not change points granted per level.
	/// </summary>
	public int		SkillPointsToDistributePerLevel()
	{
		return Mathf.RoundToInt(_dataLevelUpSkillPointsForIntelligenceSkillValue.GetValueForSkillValue(GetSkillOriginalValue("Intelligence")));
	}
	
	/// <summary>
	/// Setter writes through to _SavedData.CharXp so the saved game follows every change.
	/// </summary>
	public float _Xp {
		get {
			return _xp;
		}
		protected set {
			_xp = value;
			_SavedData.CharXp = _xp;
		}
	}
	public int _Level {
		get {
			return _level;
		}
		protected set {
			_level = value;
			_SavedData.CharLvl = _level;
		}
	}
	public int _SkillPointsToDistribute {
		get {
			return _skillPointsToDistribute;
		}
		protected set {
			_skillPointsToDistribute = value;
			_SavedData.SkillPointsToDistribute = _skillPointsToDistribute;
		}
	}
	
	#endregion
	
	#region states
	
	/// <summary>
	/// Recounts on every read by scanning __Characters for entries that are not dead.
	/// </summary>
	public static int	__NbCharactersAlive {
		get {
			int res = 0;
			
			for (int i = 0; i < __Characters.Count; i++) {
				if (! __Characters[i]._IsDead) {
					res++;
				}
			}
			
			return res;
		}
	}
	
	/// <summary>
	/// Name of the last character this one infected during ComputeNightStatesOffsets, or null when
	/// nobody was infected that night.
	/// </summary>
	public string _ContaminatedCharacter {
		get;
		protected set;
	}
	
	/// <summary>
	/// Creates the five states from the saved values in index order. A saved value at
	/// KillingState.__MAX_VALUE marks a character that died earlier, so DisableEntity runs for it.
	/// The pending post-night offsets are cleared.
	/// </summary>
	public void InitStates()
	{
		float stateVal = _SavedData.StatesValues[0];
		// Comparison is exact equality with the maximum, so only a state that reached the maximum
		// marks the character as dead.
		if (stateVal == KillingState.__MAX_VALUE)
		{
			DisableEntity();
		}
		_hungerState = new KillingState(stateVal, this, "Hunger");
		
		stateVal = _SavedData.StatesValues[1];
		if (stateVal == KillingState.__MAX_VALUE)
		{
			DisableEntity();
		}
		_fatigueState = new KillingState(stateVal, this, "Fatigue");
		
		stateVal = _SavedData.StatesValues[2];
		if (stateVal == KillingState.__MAX_VALUE)
		{
			DisableEntity();
		}
		_sicknessState = new KillingState(stateVal, this, "Sickness");
		
		stateVal = _SavedData.StatesValues[3];
		if (stateVal == KillingState.__MAX_VALUE)
		{
			DisableEntity();
		}
		_injuryState = new KillingState(stateVal, this, "Injury");
		
		stateVal = _SavedData.StatesValues[4];
		if (stateVal == KillingState.__MAX_VALUE)
		{
			DisableEntity();
		}
		_depressionState = new KillingState(stateVal, this, "Depression");

		// Offsets start at 0 so the first night's accumulation starts clean.
		_HungerPostNightOffset = 0f;		
		_SicknessPostNightOffset = 0f;
		_FatiguePostNightOffset = 0f;
		_InjuryPostNightOffset = 0f;
		_DepressionPostNightOffset = 0f;
	}

	
	/// <summary>
	/// Adds tonight's offsets to the pending post-night fields without touching states. Hunger and
	/// depression always rise; sickness, sickness-driven fatigue and contamination apply only while
	/// sick; overnight traits adjust the values; and a fire-camp flag that is off adds fixed
	/// penalties.
	/// </summary>
	public void ComputeNightStatesOffsets()
	{
		// Random.Range with float bounds is inclusive on both ends, and the result is rounded to a
		// whole number.
		_HungerPostNightOffset += Mathf.Round(UnityEngine.Random.Range(_OvernightHungerIncreaseRange.x, _OvernightHungerIncreaseRange.y));
		
		// All sickness-related effects, including contaminating others, require a current sickness
		// above 0.
		if (SicknessStateValue > 0) {			
			
			_SicknessPostNightOffset += Mathf.Round(UnityEngine.Random.Range(_OvernightSicknessIncreaseRange.x, _OvernightSicknessIncreaseRange.y));
			Debug.Log(string.Format("SICKNESS RANGE FOR {0} is [{1}-{2}]", _Name, _OvernightSicknessIncreaseRange.x, _OvernightSicknessIncreaseRange.y));
			_FatiguePostNightOffset += _OvernightFatigueIncreaseDueToSickness;

			// Each overnight trait pair is exclusive here: the Down trait wins when a character
			// has both.
			if (HasTrait ("Sickness_State_Down_Overnight")) {
				_SicknessPostNightOffset += Mathf.Round(UnityEngine.Random.Range(DataLookup.__TRAITS_OVERNIGHT_DECREASE_RANGE.x, DataLookup.__TRAITS_OVERNIGHT_DECREASE_RANGE.y));
			}
			else if (HasTrait ("Sickness_State_Up_Overnight")) {
				_SicknessPostNightOffset += Mathf.Round(UnityEngine.Random.Range(DataLookup.__TRAITS_OVERNIGHT_INCREASE_RANGE.x, DataLookup.__TRAITS_OVERNIGHT_INCREASE_RANGE.y));
			}
			
			// Reset so a night without infection leaves null and no empty log line is added.
			_ContaminatedCharacter = null;
			
			for (int i = 0; i < __Characters.Count; i++) {
				
				if (__Characters[i]._IsDead) {
					continue;
				}

				// Only living, currently healthy characters with no pending sickness offset can be
				// infected. The pending-offset test keeps two sick characters from infecting the
				// same person in one night. The chance is a percentage, so 25 means a 25% roll.
				if (__Characters[i]._sicknessState.Value == 0 && __Characters[i]._SicknessPostNightOffset == 0 && UnityEngine.Random.value <= _OvernightSicknessContaminationChance/100) {
					_ContaminatedCharacter = __Characters[i].name;
					
					// Assigns rather than adds; the guard above ensures the target's pending
					// offset was 0.
					__Characters[i]._SicknessPostNightOffset = _OvernightSicknessContaminationValue;

					TPSingleton<EffectsLog>.Get().AddEntry(Localization.Format("LOG_Contamination", _Name, __Characters[i]._Name));
					TPSingleton<EffectsLog>.Get().AddDynamicLogEntry(new DLE_CharacterContamination(this, __Characters[i]));
					
					if (_extendedDebug.Logs) {
						TPDebug.Log (string.Format("{0} contaminates {1} with his illness!", _Name, __Characters[i]._Name), this);
					}
				}
			}
			
			// no nv entry if no target affected
			if (_ContaminatedCharacter != null) {
				TPSingleton<EffectsLog>.Get().AddEmptyLine();
			}
		}
		
		// Fatigue and injury get no base overnight increase here, only trait adjustments and the
		// no-fire penalty.
		if (HasTrait ("Fatigue_State_Down_Overnight")) {
			_FatiguePostNightOffset += Mathf.Round(UnityEngine.Random.Range(DataLookup.__TRAITS_OVERNIGHT_DECREASE_RANGE.x, DataLookup.__TRAITS_OVERNIGHT_DECREASE_RANGE.y));
		}
		else if (HasTrait ("Fatigue_State_Up_Overnight")) {
			_FatiguePostNightOffset += Mathf.Round(UnityEngine.Random.Range(DataLookup.__TRAITS_OVERNIGHT_INCREASE_RANGE.x, DataLookup.__TRAITS_OVERNIGHT_INCREASE_RANGE.y));
		}
		
		if (HasTrait ("Injury_State_Down_Overnight")) {
			_InjuryPostNightOffset += Mathf.Round(UnityEngine.Random.Range(DataLookup.__TRAITS_OVERNIGHT_DECREASE_RANGE.x, DataLookup.__TRAITS_OVERNIGHT_DECREASE_RANGE.y));
		}
		else if (HasTrait ("Injury_State_Up_Overnight")) {
			_InjuryPostNightOffset += Mathf.Round(UnityEngine.Random.Range(DataLookup.__TRAITS_OVERNIGHT_INCREASE_RANGE.x, DataLookup.__TRAITS_OVERNIGHT_INCREASE_RANGE.y));
		}
		
		
		// The base depression rise draws from the combined range of all five contributions.
		_DepressionPostNightOffset += Mathf.Round(UnityEngine.Random.Range(_OvernightDepressionIncreaseRange.x, _OvernightDepressionIncreaseRange.y));

		if (HasTrait ("Depression_State_Down_Overnight")) {
			_DepressionPostNightOffset += Mathf.Round(UnityEngine.Random.Range(DataLookup.__TRAITS_OVERNIGHT_DECREASE_RANGE.x, DataLookup.__TRAITS_OVERNIGHT_DECREASE_RANGE.y));
		}
		else if (HasTrait ("Depression_State_Up_Overnight")) {
			_DepressionPostNightOffset += Mathf.Round(UnityEngine.Random.Range(DataLookup.__TRAITS_OVERNIGHT_INCREASE_RANGE.x, DataLookup.__TRAITS_OVERNIGHT_INCREASE_RANGE.y));
		}


		// punishment for leaving mission zone whereas fire camp is off
		if (!TPSingleton<GameFlags>.Get().GetFlag("FireCamp").value) {

			// Flat penalties for a night spent with the fire camp flag off, added to all five
			// pending offsets.
			_HungerPostNightOffset += DataLookup.__NIGHT_STATE_INCREASE_HUNGER_DUE_TO_NO_FIRE;
			_SicknessPostNightOffset += DataLookup.__NIGHT_STATE_INCREASE_SICKNESS_DUE_TO_NO_FIRE;
			_FatiguePostNightOffset += DataLookup.__NIGHT_STATE_INCREASE_FATIGUE_DUE_TO_NO_FIRE;
			_InjuryPostNightOffset += DataLookup.__NIGHT_STATE_INCREASE_INJURY_DUE_TO_NO_FIRE;
			_DepressionPostNightOffset += DataLookup.__NIGHT_STATE_INCREASE_DEPRESSION_DUE_TO_NO_FIRE;
		}
	}
	
	/// <summary>
	/// Constant range from DataLookup, used for the draw and for the tooltip.
	/// </summary>
	public Vector2	_OvernightHungerIncreaseRange {
		get {
			return DataLookup.__NIGHT_STATE_INCREASE_HUNGER_RANGE;
		}
	}
	/// <summary>
	/// Zero range when healthy. Otherwise current = sickness × multiplier + 1, and the range runs
	/// from round(current × min multiplier) to round(current). Example with multiplier 0.1 and min
	/// 0.5: sickness 50 gives current 6 and range [3, 6].
	/// </summary>
	public Vector2	_OvernightSicknessIncreaseRange {
		get {
			
			// The exact-zero test keeps healthy characters at a zero range instead of the +1
			// floor.
			if (SicknessStateValue == 0) {
				return new Vector2(0, 0);
			}
			
			// alternative fix: rounding + min(0f) within addtosickstatevalue()
			float currentSickVal = (SicknessStateValue * DataLookup.__NIGHT_STATE_INCREASE_SICKNESS_VALUE_MULTIPLIER) + 1;
			// Mathf.Round rounds .5 to the even neighbour, so a bound of 2.5 becomes 2.
			return new Vector2(Mathf.Round(currentSickVal * DataLookup.__NIGHT_STATE_INCREASE_SICKNESS_VALUE_MULTIPLIER_MIN_RANGE),
			                   Mathf.Round(currentSickVal)
			                   );
		}
	}
	/// <summary>
	/// 0 when healthy; otherwise sickness times a fixed multiplier, rounded.
	/// </summary>
	public float	_OvernightFatigueIncreaseDueToSickness {
		get {
			return SicknessStateValue == 0? 0 : Mathf.Round(SicknessStateValue * DataLookup.__NIGHT_STATE_INCREASE_FATIGUE_DUE_TO_SICKNESS_MULTIPLIER);
		}
	}
	/// <summary>
	/// Percentage chance, compared with Random.value times 100 via the division by 100 in
	/// ComputeNightStatesOffsets.
	/// </summary>
	public float	_OvernightSicknessContaminationChance {
		get {
			return SicknessStateValue == 0? 0 : Mathf.Round(SicknessStateValue * DataLookup.__NIGHT_STATE_SICKNESS_CONTAMINATION_CHANCES_MULTIPLIER);
		}
	}
	/// <summary>
	/// Rolls a fresh random value on every read while sick, so the tooltip and the actual infection
	/// each draw their own number.
	/// </summary>
	public float	_OvernightSicknessContaminationValue {
		get {
			return SicknessStateValue == 0? 0 : Mathf.Round(UnityEngine.Random.Range(DataLookup.__NIGHT_STATE_SICKNESS_CONTAMINATION_VALUE_RANGE.x, DataLookup.__NIGHT_STATE_SICKNESS_CONTAMINATION_VALUE_RANGE.y));

		}
	}
	
	/// <summary>
	/// Days past the starting day, floored at 0, times a multiplier range, with each component
	/// clamped between 0 and its maximum. Example: day 12, start day 5 and multiplier (1, 2) give
	/// (7, 14) before clamping.
	/// </summary>
	public Vector2	_OvernightDepressionIncreaseDueToDaysPassingRange {
		get {
			Vector2 val = (Mathf.Max(TPSingleton<DayManager>.Get()._DayNumber - DataLookup.__NIGHT_STATE_INCREASE_DEPRESSION_PER_DAY_PASSED_STARTING_DAY, 0)) * DataLookup.__NIGHT_STATE_INCREASE_DEPRESSION_PER_DAY_PASSED_MULTIPLIER_RANGE;
			return new Vector2(
				Mathf.Clamp(val.x, 0f, DataLookup.__NIGHT_STATE_INCREASE_DEPRESSION_PER_DAY_PASSED_MAX_VALUES.x),
				Mathf.Clamp(val.y,0f,  DataLookup.__NIGHT_STATE_INCREASE_DEPRESSION_PER_DAY_PASSED_MAX_VALUES.y)
			);
		}
	}
	
	/// <summary>
	/// Scales the shared per-state multiplier range by the current hunger value; the fatigue,
	/// sickness and injury versions below do the same with their state.
	/// </summary>
	public Vector2	_OvernightDepressionIncreaseDueToHungerRange {
		get {
			return (HungerStateValue) * DataLookup.__NIGHT_STATE_INCREASE_DEPRESSION_PER_STATE_MULTIPLIER_RANGE;
		}
	}
	public Vector2	_OvernightDepressionIncreaseDueToFatigueRange {
		get {
			return (FatigueStateValue) * DataLookup.__NIGHT_STATE_INCREASE_DEPRESSION_PER_STATE_MULTIPLIER_RANGE;
		}
	}
	public Vector2	_OvernightDepressionIncreaseDueToSicknessRange {
		get {
			return (SicknessStateValue) * DataLookup.__NIGHT_STATE_INCREASE_DEPRESSION_PER_STATE_MULTIPLIER_RANGE;
		}
	}
	public Vector2	_OvernightDepressionIncreaseDueToInjuryRange {
		get {
			return (InjuryStateValue) * DataLookup.__NIGHT_STATE_INCREASE_DEPRESSION_PER_STATE_MULTIPLIER_RANGE;
		}
	}
	/// <summary>
	/// Sum of the four state ranges and the day range. ComputeNightStatesOffsets draws the base
	/// depression rise from it.
	/// </summary>
	public Vector2	_OvernightDepressionIncreaseRange {
		get {
			return _OvernightDepressionIncreaseDueToHungerRange + _OvernightDepressionIncreaseDueToFatigueRange + _OvernightDepressionIncreaseDueToSicknessRange + _OvernightDepressionIncreaseDueToInjuryRange + _OvernightDepressionIncreaseDueToDaysPassingRange;
		}
	}
	

	/// <summary>
	/// Fail chance from the default table only, rounded.
	/// </summary>
	public float	_DepressionCoopActionOpinionFailChances {
		get {
			return Mathf.Round(_dataOpinionFailOddsForDepressionValue.GetValueForSkillValue(DepressionStateValue));
		}
	}
	/// <summary>
	/// Chooses the table by average relationship: above the upper threshold (y) uses the Good
	/// table, below the lower one (x) the Bad table, otherwise the default. The rounded table value
	/// for val is returned.
	/// </summary>
	public float GetDepressionCoopActionOpinionFailChancesForValue(float val, float avgRelationship) {
		DataSkillValueToValueTable table;
		
		// Values equal to either threshold fall into the default table.
		if (avgRelationship > DataLookup.__CAMPACTIONBONUS_RELATIONSHIP_THRESHOLD_CHANGE_TABLE.y) {
			table = _dataOpinionFailOddsForDepressionValueGood;
		}
		else if (avgRelationship < DataLookup.__CAMPACTIONBONUS_RELATIONSHIP_THRESHOLD_CHANGE_TABLE.x) {
			table = _dataOpinionFailOddsForDepressionValueBad;
		}
		else {
			table = _dataOpinionFailOddsForDepressionValue;
		}
		
		return Mathf.Round(table.GetValueForSkillValue(val));
	}
	
	/// <summary>
	/// 0 when uninjured; otherwise the rounded constant, shown in the injury tooltip.
	/// </summary>
	public float		_InjuryIncreaseDueToPhysicalSkillUse {
		get {
			return InjuryStateValue == 0? 0 : Mathf.Round(DataLookup.__STATE_INJURY_INCREASE_DUE_TO_PHYSICAL_SKILL_USE);
		}
	}
	
	/// <summary>
	/// Applies tonight's offsets. Each state's new value is computed first in preview mode, with
	/// difficulty, trait and Constitution scaling and rounding, then set and logged. The pending
	/// offsets are cleared afterwards.
	/// </summary>
	public void	ApplyNightStatesEffects()
	{
		if (_extendedDebug.Logs) {
			TPDebug.Log("------------------- Applying overnight States updates.", this);
		}
		// doNotAddNow returns the rounded target without writing, so all five targets come from
		// the pre-night values.
		float hunger = AddToHungerStateValue(_HungerPostNightOffset, true);
		float fatigue = AddToFatigueStateValue(_FatiguePostNightOffset, true);
		float sick = AddToSicknessStateValue(_SicknessPostNightOffset, true);
		float injury = AddToInjuryStateValue(_InjuryPostNightOffset, true);
		float depr = AddToDepressionStateValue(_DepressionPostNightOffset, true);

		if (_extendedDebug.Logs) {
			TPDebug.Log("-------------------", this);
		}
		
		// SetStateValueFromId writes and logs only the states that actually change.
		SetStateValueFromId("Hunger", hunger);
		SetStateValueFromId("Fatigue", fatigue);
		SetStateValueFromId("Sickness", sick);
		SetStateValueFromId("Injury", injury);
		SetStateValueFromId("Depression", depr);
		
		// Clearing here makes a second apply without a new compute change nothing.
		_HungerPostNightOffset = 0f;		
		_SicknessPostNightOffset = 0f;
		_FatiguePostNightOffset = 0f;
		_InjuryPostNightOffset = 0f;
		_DepressionPostNightOffset = 0f;
	}
	
	/// <summary>
	/// Must run for every character before ApplyAllNightStatesEffects. Contamination writes into
	/// other characters' pending offsets, which the apply step consumes.
	/// </summary>
	public static void ComputeAllNightStatesOffsets()
	{
		for (int i = 0, max = __Characters.Count; i < max; i++) {
			if (__Characters[i] != null && !__Characters[i]._IsDead) {
				__Characters[i].ComputeNightStatesOffsets();
			}
		}
	}

	/// <summary>
	/// Applies the pending offsets of every living, non-null character.
	/// </summary>
	public static void ApplyAllNightStatesEffects()
	{
		for (int i = 0, max = __Characters.Count; i < max; i++) {
			if (__Characters[i] != null && !__Characters[i]._IsDead) {
				__Characters[i].ApplyNightStatesEffects();
			}
		}
	}
	
	// Values getters
	public float	HungerStateValue {
		// Raw value read from the state object; the four getters below do the same for their
		// state.
		get {
			return _hungerState.Value;
		}
	}
	public float	FatigueStateValue {
		get {
			return _fatigueState.Value;
		}
	}
	public float	SicknessStateValue {
		get {
			return _sicknessState.Value;
		}
	}
	public float	InjuryStateValue {
		get {
			return _injuryState.Value;
		}
	}
	public float	DepressionStateValue {
		get {
			return _depressionState.Value;
		}
	}
	
	// values setters (use this ones only as far as possible)
	public void SetHungerStateValue(float val)
	{
		// Blocked entirely while Cheat_statesCantChange is true.
		if (Cheat_statesCantChange) return;
		
		_hungerState.Value = val;
		// Saves the value read back from the state object, not the argument, so any adjustment the
		// state makes on assignment is what gets persisted.
		_SavedData.StatesValues[0] = _hungerState.Value;
	}
	public void SetFatigueStateValue(float val)
	{
		if (Cheat_statesCantChange) return;
		
		_fatigueState.Value = val;
		_SavedData.StatesValues[1] = _fatigueState.Value;
	}
	public void SetSicknessStateValue(float val)
	{
		if (Cheat_statesCantChange) return;
		
		_sicknessState.Value = val;
		_SavedData.StatesValues[2] = _sicknessState.Value;
	}
	public void SetInjuryStateValue(float val)
	{
		if (Cheat_statesCantChange) return;
		
		_injuryState.Value = val;
		_SavedData.StatesValues[3] = _injuryState.Value;
	}
	public void SetDepressionStateValue(float val)
	{
		if (Cheat_statesCantChange) return;
		
		_depressionState.Value = val;
		_SavedData.StatesValues[4] = _depressionState.Value;		
	}
	
	
	/// <summary>
	/// Scales the offset, adds it to the current value and rounds. With doNotAddNow the rounded
	/// target is returned without writing; otherwise it is written and 0 is returned, so the return
	/// value only means something in preview mode.
	/// </summary>
	public float AddToHungerStateValue(float offset, bool doNotAddNow = false)
	{
		TPDebug.Log("Hunger offset before applying traits mults => " + offset);

		// Increases are scaled by the Easy-mode multiplier and then by up-traits. Decreases are
		// scaled only by down-traits. A zero offset skips both.
		if (offset > 0f) {
			
			// Example with a hypothetical Easy multiplier of 0.5: an offset of 10 on hunger 30
			// becomes 5 and yields 35.
			if (TPSingleton<Logic>.Get().GameMode == E_GameMode.Easy) {
				offset *= DataLookup.__GAMEMODE_EASY_STATE_INCREASE_MULTIPLIER;
			}
			
			// Both traits of a pair can be present, and then both multipliers apply.
			if (HasTrait ("Hunger_State_Up_Mult_Up")) {
				offset *= DataLookup.__TRAITS_STATES_UP_MULT_UP;
			}
			if (HasTrait ("Hunger_State_Up_Mult_Down")) {
				offset *= DataLookup.__TRAITS_STATES_UP_MULT_DOWN;
			}
		}
		else if (offset < 0f) {
			
			// Negative offsets keep their sign, because the multipliers scale their size.
			if (HasTrait ("Hunger_State_Down_Mult_Up")) {
				offset *= DataLookup.__TRAITS_STATES_DOWN_MULT_UP;
			}
			if (HasTrait ("Hunger_State_Down_Mult_Down")) {
				offset *= DataLookup.__TRAITS_STATES_DOWN_MULT_DOWN;
			}
		}
		
		if (_extendedDebug.Logs) {
			TPDebug.Log (string.Format("Hunger: {0} => {1}", HungerStateValue, HungerStateValue + offset), this);
		}
		
		// Rounding happens after scaling, on the sum, so fractional scaled offsets are not lost
		// before the addition.
		float res = Mathf.Round	(HungerStateValue + offset);
		if (doNotAddNow) {
			return res;
		}

		SetHungerStateValue(res);
		return 0f;
	}
	
	/// <summary>
	/// Same scaling and preview/commit behaviour as AddToHungerStateValue, applied to fatigue with
	/// the Fatigue traits.
	/// </summary>
	public float AddToFatigueStateValue(float offset, bool doNotAddNow = false)
	{
		if (offset > 0f) {
			
			if (TPSingleton<Logic>.Get().GameMode == E_GameMode.Easy) {
				offset *= DataLookup.__GAMEMODE_EASY_STATE_INCREASE_MULTIPLIER;
			}
			
			if (HasTrait ("Fatigue_State_Up_Mult_Up")) {
				offset *= DataLookup.__TRAITS_STATES_UP_MULT_UP;
			}
			if (HasTrait ("Fatigue_State_Up_Mult_Down")) {
				offset *= DataLookup.__TRAITS_STATES_UP_MULT_DOWN;
			}
		}
		else if (offset < 0f) {
			
			if (HasTrait ("Fatigue_State_Down_Mult_Up")) {
				offset *= DataLookup.__TRAITS_STATES_DOWN_MULT_UP;
			}
			if (HasTrait ("Fatigue_State_Down_Mult_Down")) {
				offset *= DataLookup.__TRAITS_STATES_DOWN_MULT_DOWN;
			}
		}
	
		if (_extendedDebug.Logs) {
			TPDebug.Log (string.Format("Fatigue: {0} => {1}", FatigueStateValue, FatigueStateValue + offset), this);
		}
		
		float res = Mathf.Round	(FatigueStateValue + offset);
		if (doNotAddNow) {
			return res;
		}
		
		SetFatigueStateValue(res);
		return 0f;
	}
	
	/// <summary>
	/// Like the hunger version, but positive gains are first reduced by Constitution: offset × (1 -
	/// final × 0.33 / 100), floored at 0. For example, Constitution 50 turns 10 into 8.35 before
	/// the Easy-mode and trait multipliers.
	/// </summary>
	public float AddToSicknessStateValue(float offset, bool doNotAddNow = false)
	{
		if (offset > 0f) {
			// The Max(0) keeps a very high Constitution from turning a gain into a decrease.
			offset = Mathf.Max(0f, offset * (1f - (GetSkillFinalValue("Constitution") * 0.33f)/100f));
		}
		
		if (offset > 0f) {
			
			if (TPSingleton<Logic>.Get().GameMode == E_GameMode.Easy) {
				offset *= DataLookup.__GAMEMODE_EASY_STATE_INCREASE_MULTIPLIER;
			}
			
			if (HasTrait ("Sickness_State_Up_Mult_Up")) {
				offset *= DataLookup.__TRAITS_STATES_UP_MULT_UP;
			}
			if (HasTrait ("Sickness_State_Up_Mult_Down")) {
				offset *= DataLookup.__TRAITS_STATES_UP_MULT_DOWN;
			}
		}
		else if (offset < 0f) {
			if (HasTrait ("Sickness_State_Down_Mult_Up")) {
				offset *= DataLookup.__TRAITS_STATES_DOWN_MULT_UP;
			}
			if (HasTrait ("Sickness_State_Down_Mult_Down")) {
				offset *= DataLookup.__TRAITS_STATES_DOWN_MULT_DOWN;
			}
		}
		
		
		if (_extendedDebug.Logs) {
			TPDebug.Log (string.Format("Sickness: {0} => {1}", SicknessStateValue, SicknessStateValue + offset), this);
		}
		
		float res = Mathf.Round (SicknessStateValue + offset);
		if (doNotAddNow) {
			return res;
		}
		
		SetSicknessStateValue(res);
		return 0f;
	}
	
	/// <summary>
	/// Same Constitution reduction and scaling as AddToSicknessStateValue, applied to injury with
	/// the Injury traits.
	/// </summary>
	public float AddToInjuryStateValue(float offset, bool doNotAddNow = false)
	{
		if (offset > 0f) {
			offset = Mathf.Max(0f, offset * (1f - (GetSkillFinalValue("Constitution") * 0.33f)/100f));
		}
		
		if (offset > 0f) {
			
			if (TPSingleton<Logic>.Get().GameMode == E_GameMode.Easy) {
				offset *= DataLookup.__GAMEMODE_EASY_STATE_INCREASE_MULTIPLIER;
			}
			
			if (HasTrait ("Injury_State_Up_Mult_Up")) {
				offset *= DataLookup.__TRAITS_STATES_UP_MULT_UP;
			}
			if (HasTrait ("Injury_State_Up_Mult_Down")) {
				offset *= DataLookup.__TRAITS_STATES_UP_MULT_DOWN;
			}
		}
		else if (offset < 0f) {
			if (HasTrait ("Injury_State_Down_Mult_Up")) {
				offset *= DataLookup.__TRAITS_STATES_DOWN_MULT_UP;
			}
			if (HasTrait ("Injury_State_Down_Mult_Down")) {
				offset *= DataLookup.__TRAITS_STATES_DOWN_MULT_DOWN;
			}
		}
		
		
		if (_extendedDebug.Logs) {
			TPDebug.Log (string.Format("Injury: {0} => {1}", InjuryStateValue, InjuryStateValue + offset), this);
		}
		
		float res = Mathf.Round (InjuryStateValue + offset);
		if (doNotAddNow) {
			return res;
		}
		
		SetInjuryStateValue(res);
		return 0f;
	}
	
	/// <summary>
	/// Same scaling and preview/commit behaviour as AddToHungerStateValue, applied to depression.
	/// </summary>
	public float AddToDepressionStateValue(float offset, bool doNotAddNow = false)
	{
		if (offset > 0f) {
			
			if (TPSingleton<Logic>.Get().GameMode == E_GameMode.Easy) {
				offset *= DataLookup.__GAMEMODE_EASY_STATE_INCREASE_MULTIPLIER;
			}
			
			if (HasTrait ("Depression_State_Up_Mult_Up")) {
				offset *= DataLookup.__TRAITS_STATES_UP_MULT_UP;
			}
			if (HasTrait ("Depression_State_Up_Mult_Down")) {
				offset *= DataLookup.__TRAITS_STATES_UP_MULT_DOWN;
			}
		}
		else if (offset < 0f) {
			if (HasTrait ("Depression_State_Down_Mult_Up")) {
				offset *= DataLookup.__TRAITS_STATES_DOWN_MULT_UP;
			}
			if (HasTrait ("Depression_State_Down_Mult_Down")) {
				offset *= DataLookup.__TRAITS_STATES_DOWN_MULT_DOWN;
			}
		}
		
		if (_extendedDebug.Logs) {
			TPDebug.Log (string.Format("Depression: {0} => {1}", DepressionStateValue, DepressionStateValue + offset), this);
		}
		
		float res = Mathf.Round (DepressionStateValue + offset);
		if (doNotAddNow) {
			return res;
		}
		
		SetDepressionStateValue(res);
		return 0f;
	}
	
	/// <summary>
	/// Unknown ids are logged and return -1.
	/// </summary>
	public float		GetStateValueFromId(string id)
	{
		if (id == "Hunger") {
			return HungerStateValue;
		}
		else if (id == "Fatigue") {
			return FatigueStateValue;
		}
		else if (id == "Sickness") {
			return SicknessStateValue;
		}
		else if (id == "Injury") {
			return InjuryStateValue;
		}
		else if (id == "Depression") {
			return DepressionStateValue;
		}
		else {
			TPDebug.LogError(string.Format("GetStateValueFromId() => id \"{0}\" not found!", id), this);
			return -1f;
		}
	}
	/// <summary>
	/// Adds to a state by id and, unless dontWriteInLog is set, logs the before and after values.
	/// The dynamic entry gets -1 as its new value unless overwriteLogNewValue passes the real one.
	/// Unknown ids are logged and change nothing.
	/// </summary>
	public void	AddToStateValueFromId(string id, float offset, bool dontWriteInLog = false, bool overwriteLogNewValue = false)
	{
		float before = -1f;
		float after = -1f;
		
		if (id == "Hunger") {
			before = HungerStateValue;
			AddToHungerStateValue(offset);
			after = HungerStateValue;
		}
		else if (id == "Fatigue") {
			before = FatigueStateValue;
			AddToFatigueStateValue(offset);
			after = FatigueStateValue;
		}
		else if (id == "Sickness") {
			before = SicknessStateValue;
			AddToSicknessStateValue(offset);
			after = SicknessStateValue;
		}
		else if (id == "Injury") {
			before = InjuryStateValue;
			AddToInjuryStateValue(offset);
			after = InjuryStateValue;
		}
		else if (id == "Depression") {
			before = DepressionStateValue;
			AddToDepressionStateValue(offset);
			after = DepressionStateValue;
		}
		else {
			TPDebug.LogError(string.Format("AddToStateValueFromId() => id \"{0}\" not found! Aborting..", id), this);
			return;
		}
		
		// The log is written even when a block or the rounding left the value unchanged.
		if (! dontWriteInLog) {
			TPSingleton<EffectsLog>.Get().AddEntry(Localization.Format("LOG_StateOffset", _Name, DataLookup.GetStateName(id), before, after));
			
			// -1 is passed when overwriteLogNewValue is false, in place of the value read after
			// the change.
			TPSingleton<EffectsLog>.Get().AddDynamicLogEntry(new DLE_StateChange(this, id, before, overwriteLogNewValue? after : -1f));
		}
	}
	/// <summary>
	/// Sets a state by id and logs only when the value really changed. For example, while
	/// Cheat_statesCantChange blocks the write, nothing is logged.
	/// </summary>
	public void	SetStateValueFromId(string id, float val)
	{
		float before, after;
		
		if (id == "Hunger") {
			before = HungerStateValue;
			SetHungerStateValue(val);
			after = HungerStateValue;
		}
		else if (id == "Fatigue") {
			before = FatigueStateValue;
			SetFatigueStateValue(val);
			after = FatigueStateValue;
		}
		else if (id == "Sickness") {
			before = SicknessStateValue;
			SetSicknessStateValue(val);
			after = SicknessStateValue;
		}
		else if (id == "Injury") {
			before = InjuryStateValue;
			SetInjuryStateValue(val);
			after = InjuryStateValue;
		}
		else if (id == "Depression") {
			before = DepressionStateValue;
			SetDepressionStateValue(val);
			after = DepressionStateValue;
		}
		else {
			TPDebug.LogError(string.Format("SetStateValueFromId() => id \"{0}\" not found! Aborting..", id), this);
			return;
		}
		
		// Exact float comparison of the values read before and after the setter.
		if (before != after) {
			TPSingleton<EffectsLog>.Get().AddEntry(Localization.Format("LOG_StateOffset", _Name, DataLookup.GetStateName(id), before, after));
			TPSingleton<EffectsLog>.Get().AddDynamicLogEntry(new DLE_StateChange(this, id, before));
		}

	}
	
	/// <summary>
	/// Average of the state over living characters. For example, values 20 and 40 plus a dead
	/// character give 30. Returns -1 when nobody is alive.
	/// </summary>
	public static float	GetStateAverageValueFromId(string id)
	{
		if (__NbCharactersAlive == 0) {
			return -1f;
		}
		
		float res = 0;
		
		for (int i = 0; i < __Characters.Count; i++) {
			if (! __Characters[i]._IsDead) {
				res += __Characters[i].GetStateValueFromId(id);
			}
		}
		
		// The divisor recounts living characters, matching the entries added above.
		res /= __NbCharactersAlive;
		
		if (res == -1f) {
			TPDebug.LogError(string.Format("GetStateAverageValueFromId() => id \"{0}\" not found!", id), null);
		}
		
		return res;
	}
	
	/// <summary>
	/// Skill malus for a state: minus the state value times a multiplier, rounded. Fatigue has its
	/// own multiplier. Unknown ids log an error and return 1.
	/// </summary>
	public float	GetStateModifier(string id)
	{
		if (id == "Hunger") {
			return Mathf.Round(-HungerStateValue * DataLookup.__SKILL_STATE_MALUS_MODIFIER);

		}
		else if (id == "Fatigue") {
			// Example with a multiplier of 0.2: fatigue 40 gives -8.
			return Mathf.Round(-FatigueStateValue * DataLookup.__SKILL_FATIGUE_MALUS_MODIFIER);
		}
		else if (id == "Sickness") {
			return Mathf.Round(-SicknessStateValue * DataLookup.__SKILL_STATE_MALUS_MODIFIER);
		}
		else if (id == "Injury") {
			return Mathf.Round(-InjuryStateValue * DataLookup.__SKILL_STATE_MALUS_MODIFIER);
		}
		else if (id == "Depression") {
			return Mathf.Round(-DepressionStateValue * DataLookup.__SKILL_STATE_MALUS_MODIFIER);
		}
		else {
			// 1 is returned here, not the -1 sentinel used by the value getters.
			TPDebug.LogError(string.Format("GetStateModifier() => id \"{0}\" not found! Aborting..", id), this);
			return 1f;
		}
	}
	
	// if hungry/fatigue/bold/wounded/depressed
	public string	GetStateTooltipText(string id)
	{
		// overnight transition beh.
		string traits = string.Empty;
		// The tooltip is built in three parts: trait lines for the five trait id patterns (id +
		// suffix), then a header with the coloured percentage, then per-state effect lines. Traits
		// are appended last, and unknown ids return null.
		string traitId = id + "_State_Up_Overnight";
		if (HasTrait(traitId)) {
			traits = string.Format("{0}\n• {1}{2}", traits,  
			                       Localization.Format("TOOLTIP_Trait", TPHelpers.NguiFormattedColoredStringDisplay(DataLookup.GetTraitName(traitId), Color.red)),
			                       Localization.Format(	"TOOLTIP_Trait_StateIncreaseEveryNight",
			                                         	"[-]", "[FF0000]",
			                                         	Mathf.Round(Mathf.Abs(DataLookup.__TRAITS_OVERNIGHT_DECREASE_RANGE.y)),
			                                         	Mathf.Round(Mathf.Abs(DataLookup.__TRAITS_OVERNIGHT_DECREASE_RANGE.x)),
			                                         	string.Empty
			                                         	)
			                       );
		}
		// Each matching trait appends a bullet line to traits, so several traits stack in check
		// order.
		traitId = id + "_State_Down_Overnight";
		if (HasTrait(traitId)) {
			traits = string.Format("{0}\n• {1}{2}", traits,
			                       Localization.Format(	"TOOLTIP_Trait",
			                       						TPHelpers.NguiFormattedColoredStringDisplay(DataLookup.GetTraitName(traitId), Color.green)),
			                       Localization.Format(	"TOOLTIP_Trait_StateDecreaseEveryNight",
			                                         	"[-]", "[00FF00]",
			                                         	Mathf.Round(Mathf.Abs(DataLookup.__TRAITS_OVERNIGHT_DECREASE_RANGE.y)),
			                                         	Mathf.Round(Mathf.Abs(DataLookup.__TRAITS_OVERNIGHT_DECREASE_RANGE.x)),
			                                         	string.Empty
			                       						)
			                       );
		}

		// action based beh.
		traitId = id + "_State_Up_Mult_Up";
		// The action-based trait lines end with the bolded multiplier in red or green, for example
		// "(x1.5)".
		if (HasTrait(traitId)) {
			traits = string.Format("{0}\n• {1}{2} {3}", traits,
			                       Localization.Format(	"TOOLTIP_Trait",
			                       						TPHelpers.NguiFormattedColoredStringDisplay(DataLookup.GetTraitName(traitId), Color.red)),
			                       Localization.Format(	"TOOLTIP_Trait_StateIncreaseQuicker", 
			                                         	"[-]",
			                                         	string.Empty
			                                         	),
			                       string.Format("({1}[b]x{2}[/b]{0})", "[-]", "[FF0000]", DataLookup.__TRAITS_STATES_UP_MULT_UP)
			                       );
		}
		traitId = id + "_State_Up_Mult_Down";
		if (HasTrait(traitId)) {
			traits = string.Format("{0}\n• {1}{2} {3}", traits,
			                       Localization.Format(	"TOOLTIP_Trait",
			                                         	TPHelpers.NguiFormattedColoredStringDisplay(DataLookup.GetTraitName(traitId), Color.green)),
			                       Localization.Format(	"TOOLTIP_Trait_StateIncreaseSlower",
			                                         	"[-]",
			                                         	string.Empty
			                                         	),
			                       string.Format("({1}[b]x{2}[/b]{0})", "[-]", "[00FF00]", DataLookup.__TRAITS_STATES_UP_MULT_DOWN)
			                       );
		}
		traitId = id + "_State_Down_Mult_Up";
		if (HasTrait(traitId)) {
			traits = string.Format("{0}\n• {1}{2} {3}", traits,
			                       Localization.Format(	"TOOLTIP_Trait",
			                                         	TPHelpers.NguiFormattedColoredStringDisplay(DataLookup.GetTraitName(traitId), Color.red)),
			                       Localization.Format(	"TOOLTIP_Trait_StateDecreaseSlower",
			                                         	"[-]",
			                                         	string.Empty
			                                         	),
			                       string.Format("({1}[b]x{2}[/b]{0})", "[-]", "[FF0000]", DataLookup.__TRAITS_STATES_DOWN_MULT_UP)
			                       );
		}
		traitId = id + "_State_Down_Mult_Down";
		if (HasTrait(traitId)) {
			traits = string.Format("{0}\n• {1}{2} {3}", traits,
			                       Localization.Format(	"TOOLTIP_Trait",
			                                         	TPHelpers.NguiFormattedColoredStringDisplay(DataLookup.GetTraitName(traitId), Color.green)),
			                       Localization.Format(	"TOOLTIP_Trait_StateDecreaseQuicker",
			                                         	"[-]",
			                                         	string.Empty
			                                         	),
			                       string.Format("({1}[b]x{2}[/b]{0})", "[-]", "[00FF00]", DataLookup.__TRAITS_STATES_DOWN_MULT_DOWN)
			                       );
		}

		// generic info
		float value = GetStateValueFromId(id);
		// Header: upper-case state name, three spaces, then the raw value followed by % in the
		// state colour.
		string str = string.Format("[b]{0}   [{1}]{2}%[-][/b]", DataLookup.GetStateName(id).ToUpper(), NGUIText.EncodeColor(_dataTooltipsStateValueToColor.GetColorForValue(value)), value);
		
		// states raw values and added up info
		if (id == "Hunger") {
			// Each state branch lists the malus on its skill category, its share of the overnight
			// depression range, and its own overnight change.
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format("TOOLTIP_State_EffectOnSkillCategory", 
			                                        TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(GetStateModifier("Hunger"), false, true, true),
			                                        Localization.Get("Utility")
			                                        )
			                    );
			
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format("TOOLTIP_State_IncreaseOtherOvernightRange", 
			                                        TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(_OvernightDepressionIncreaseDueToHungerRange.x)),
			                                        TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(_OvernightDepressionIncreaseDueToHungerRange.y)),
			                                        DataLookup.GetStateName("Depression")
			                                        )
			                    );
			
			str = string.Format("{0}\n\n• {1}", str,Localization.Format("TOOLTIP_State_SelfIncreaseEveryNightRange", 
			                                                             TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(_OvernightHungerIncreaseRange.x)),
			                                                             TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(_OvernightHungerIncreaseRange.y)))
			                                                             );
		}
		
		else if (id == "Fatigue") {
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format("TOOLTIP_State_EffectOnAllSkills", 
			                                        TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(GetStateModifier("Fatigue"), false, true, true)
			                                        )
			                    );
			
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format("TOOLTIP_State_IncreaseOtherOvernightRange", 
			                                        TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(_OvernightDepressionIncreaseDueToFatigueRange.x)),
			                                        TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(_OvernightDepressionIncreaseDueToFatigueRange.y)),
			                                        DataLookup.GetStateName("Depression")
			                                        )
			                    );
			
			// Fatigue has no self-increase range here; it shows the fixed increase caused by
			// sickness instead.
			str = string.Format("{0}\n\n• {1}",
			                    str,
			                    Localization.Format("TOOLTIP_State_IncreaseDueToOtherOvernight", TPHelpers.NguiFormattedColoredFloatDisplay(_OvernightFatigueIncreaseDueToSickness), DataLookup.GetStateName("Sickness"))
			                     );
			
			
		}
		
		else if (id == "Sickness") {
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format("TOOLTIP_State_EffectOnSkillCategory", 
			                                        TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(GetStateModifier("Sickness"), false, true, true),
			                                        Localization.Get("Food")
			                                        )
			                    );
			
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format("TOOLTIP_State_IncreaseOtherOvernightRange", 
			                                        TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(_OvernightDepressionIncreaseDueToSicknessRange.x)),
			                                        TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(_OvernightDepressionIncreaseDueToSicknessRange.y)),
			                                        DataLookup.GetStateName("Depression")
			                                        )
			                    );
			
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format("TOOLTIP_State_IncreaseOtherOvernight", TPHelpers.NguiFormattedColoredFloatDisplay(_OvernightFatigueIncreaseDueToSickness), DataLookup.GetStateName("Fatigue"))
			                    );

			
			str = string.Format("{0}\n\n• {1}",
			                    str,
			                    Localization.Format("TOOLTIP_State_SelfIncreaseOvernightRange", 
			                                        TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(_OvernightSicknessIncreaseRange.x)),
			                                        TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(_OvernightSicknessIncreaseRange.y))
			                                        )
			                    );
			// The contamination value shown comes from its own random draw each time the tooltip
			// is built.
			str = string.Format("{0}\n• [b]{1}[/b] {2}",
			                    str,
			                    TPHelpers.NguiFormattedColoredFloatDisplay(_OvernightSicknessContaminationChance, true, true), // to be sure if would have been 0 its colored too
			                    Localization.Format("TOOLTIP_State_SicknessContamination", 
			                                        TPHelpers.NguiFormattedColoredFloatDisplay(_OvernightSicknessContaminationValue),
			                                        DataLookup.GetStateName("Sickness")
			                                        )
			                    );
		}
		
		else if (id == "Injury") {
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format("TOOLTIP_State_EffectOnSkillCategory", 
			                                        TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(GetStateModifier("Injury"), false, true, true),
			                                        Localization.Get("Physical")
			                                        )
			                    );
			
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format("TOOLTIP_State_IncreaseOtherOvernightRange", 
			                                        TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(_OvernightDepressionIncreaseDueToInjuryRange.x)),
			                                        TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(_OvernightDepressionIncreaseDueToInjuryRange.y)),
			                                        DataLookup.GetStateName("Depression")
			                                        )
			                    );
			
			str = string.Format("{0}\n\n• {1}",
			                    str,
			                    Localization.Format("TOOLTIP_State_IncreaseDueToSkillUse", TPHelpers.NguiFormattedColoredFloatDisplay(_InjuryIncreaseDueToPhysicalSkillUse), Localization.Get("Physical"))
			                    );
		}
		
		else if (id == "Depression") {
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format("TOOLTIP_State_EffectOnSkillCategory", 
			                                        TPHelpers.NguiFormattedSignedAndColoredFloatDisplay(GetStateModifier("Depression"), false, true, true),
			                                        Localization.Get("Mental")
			                                        )
			                    );
			
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Get("TOOLTIP_State_IncreaseNegativeOpinion")
			                    );
			
			str = string.Format("{0}\n\n• {1}", str,
			                    Localization.Format("TOOLTIP_State_IncreaseDueToOtherOvernightRange", 
			                                        TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(_OvernightDepressionIncreaseDueToHungerRange.x)),
			                                        TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(_OvernightDepressionIncreaseDueToHungerRange.y)),
			                                        DataLookup.GetStateName("Hunger")
			                                        )
			                    );
			
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format("TOOLTIP_State_IncreaseDueToOtherOvernightRange", 
			                                        TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(_OvernightDepressionIncreaseDueToSicknessRange.x)),
			                                        TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(_OvernightDepressionIncreaseDueToSicknessRange.y)),
			                                        DataLookup.GetStateName("Sickness")
			                                        )
			                    );
			
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format("TOOLTIP_State_IncreaseDueToOtherOvernightRange", 
			                                        TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(_OvernightDepressionIncreaseDueToFatigueRange.x)),
			                                        TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(_OvernightDepressionIncreaseDueToFatigueRange.y)),
			                                        DataLookup.GetStateName("Fatigue")
			                                        )
			                    );
			
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format("TOOLTIP_State_IncreaseDueToOtherOvernightRange", 
			                                        TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(_OvernightDepressionIncreaseDueToInjuryRange.x)),
			                                        TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(_OvernightDepressionIncreaseDueToInjuryRange.y)),
			                                        DataLookup.GetStateName("Injury")
			                                        )
			                    );
			
			str = string.Format("{0}\n• {1}",
			                    str,
			                    Localization.Format("TOOLTIP_State_IncreaseDueToStayingTooLongOvernightRange", 
			                                        TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(_OvernightDepressionIncreaseDueToDaysPassingRange.x)),
			                                        TPHelpers.NguiFormattedColoredFloatDisplay(Mathf.Round(_OvernightDepressionIncreaseDueToDaysPassingRange.y))
			                                        )
			                    );
		}
		
		else {
			// The trait lines collected above are discarded along with the tooltip.
			TPDebug.LogError(string.Format("GetStateTooltipText() => id \"{0}\" not found! Aborting..", id), this);
			return null;
		}	
		
		// traits
		if (! string.IsNullOrEmpty(traits)) {
			// Trait lines come after a blank-line separator, under the state's own info.
			str = string.Format("{0}\n{1}", str, traits);
		}
		
		return str;
	}
	
	/// <summary>
	/// Raw state value wrapped in its colour tag, optionally in bold.
	/// </summary>
	public string	GetColoredStateValue(string stateId, bool bold = true)
	{
		float val = GetStateValueFromId(stateId);
		return string.Format("{0}[{1}]{2}[-]{3}", bold? "[b]" : string.Empty, NGUIText.EncodeColor(_dataTooltipsStateValueToColor.GetColorForValue(val)), val, bold? "[/b]" : string.Empty);
	}
	
	/// <summary>
	/// Turns a state into a short phrase: the table's localization key for the value plus "(N%)".
	/// Values above 40 are bolded, and values above 80 are also coloured red. An empty key gives no
	/// phrase.
	/// </summary>
	public string	GetStateTextRecap(string stateId)
	{
		string res;
		float val;
		
		if (stateId == "Hunger") {
			val = HungerStateValue;
			res = _dataHungerTextRecap.GetStringForValue(val);
		}
		else if (stateId == "Fatigue") {
			val = FatigueStateValue;
			res = _dataFatigueTextRecap.GetStringForValue(val);
		}
		else if (stateId == "Sickness") {
			val = SicknessStateValue;
			res = _dataSicknessTextRecap.GetStringForValue(val);
		}
		else if (stateId == "Injury") {
			val = InjuryStateValue;
			res = _dataInjuryTextRecap.GetStringForValue(val);
		}
		else if (stateId == "Depression") {
			val = DepressionStateValue;
			res = _dataDepressionTextRecap.GetStringForValue(val);
		}
		else {
			TPDebug.LogError(string.Format("GetStateTextRecap() => id \"{0}\" not found!", stateId), this);
			res = "ERROR";
			val = 0;
		}
		
		// Example: a key for hunger 85 becomes "<localized> (85%)".
		if (! string.IsNullOrEmpty(res)) {
			res = Localization.Get(res) + " (" + Mathf.RoundToInt(val) + "%)";
		}
		
		// Example: 85 gives "[FF0000][b]… (85%)[/b][-]"; 50 gives only the bold tags.
		if (val > 40) {
			res = string.Format("[b]{0}[/b]", res);
			if (val > 80) {
				res = string.Format("{1}{0}[-]", res, "[FF0000]");
			}
		}

		return res;
	}
	
	// will write only relevant state infos in a string
	public string		GetStatesTextRecap()
	{
		// Builds a sentence such as "Name is C, B and A." from the non-empty state phrases,
		// checked in the order Injury, Fatigue, Depression, Sickness, Hunger. Dead characters and
		// characters with no phrase give null.
		string finalRes = string.Empty;
		string separator = string.Empty;
		
		// Dead characters get no recap.
		if (_IsDead) {
			return null;
		}

		
		List<string> textsFound = new List<string>();
		
		// PRIORITY ORDER
		string textFound = GetStateTextRecap("Injury");
		// Each state adds its phrase only when it is non-empty.
		if (! string.IsNullOrEmpty(textFound)) {
			textsFound.Add(textFound);
		}
		
		textFound = GetStateTextRecap("Fatigue");
		if (! string.IsNullOrEmpty(textFound)) {
			textsFound.Add(textFound);
		}
		
		textFound = GetStateTextRecap("Depression");
		if (! string.IsNullOrEmpty(textFound)) {
			textsFound.Add(textFound);
		}
		
		textFound = GetStateTextRecap("Sickness");
		if (! string.IsNullOrEmpty(textFound)) {
			textsFound.Add(textFound);
		}
		
		textFound = GetStateTextRecap("Hunger");
		if (! string.IsNullOrEmpty(textFound)) {
			textsFound.Add(textFound);
		}

		if (textsFound.Count == 0) {
			return null;
		}

		// Each phrase is prepended, so the sentence reads in reverse check order. Trace with A, B,
		// C: A; then B + " and " + A; then C + ", " + B + " and " + A.
		for (int i = 0, max = textsFound.Count; i < max; i++) {
			finalRes = textsFound[i] + separator + finalRes;
			if (i != max - 1) {
				if (string.IsNullOrEmpty(separator)) {
					separator = " " + Localization.Get("And") + " ";
				}
				else {
					separator = ", ";
				}
			}
		}
		
		// Wraps the sentence as light red name, dark red remainder: "[FF8E8E]Name[9E393A] is …."
		return string.Format("{3}{0}{4} {2} {1}.", _Name, finalRes, Localization.Get("Is"), "[FF8E8E]", "[9E393A]");
	}

	#endregion
	
	

	#region opinions
	

	/// <summary>
	/// Builds _opinions from the asset, keyed by target character. A saved pair restores the
	/// opinion; otherwise the data default is used. Duplicate targets keep their first entry, and
	/// the asset reference is nulled afterwards.
	/// </summary>
	private void	InitOpinionsDict()
	{
		foreach (DataCharacterOpinion opinionData in _dataCharacterOpinions.Opinions) {
			
			// The key is the target's id, which GetCharacter also matches against GameObject
			// names.
			string key = opinionData._TargetCharacter;
			if (_opinions.ContainsKey(key)) {
				continue;
			}
			
			DataCharacterOpinion opinion;
			Vector2 opinionSavedValue;
			
			// saved data (not null when loading a game)
			if (_SavedData.Opinions.TryGetValue(key, out opinionSavedValue)) {
				// Saved x is the opinion value and y the second constructor value.
				// AddToOpinionValue saves 0 in that second slot.
				opinion = new DataCharacterOpinion(key, opinionSavedValue.x, opinionSavedValue.y);
			}
			else {
				opinion = new DataCharacterOpinion(opinionData);
			}
			
			_opinions.Add(key, opinion);
		}

		// Same hand-off as the skills: only _opinions is used after this.
		_dataCharacterOpinions = null;
	}
	
	/// <summary>
	/// Returns -101 for unknown targets and for this character's own id, so callers can tell a
	/// missing opinion apart from a real value.
	/// </summary>
	public float GetOpinionValue(string characterId)
	{
		DataCharacterOpinion opinion;
		// Asking about oneself is treated like a missing entry.
		if (! _opinions.TryGetValue(characterId, out opinion) || characterId == name) {
			return -101f;
		}
		
		return opinion.GetValue();
	}
	
	/// <summary>
	/// Changes this character's opinion of another. The target must exist, be alive, have an entry
	/// and not be this character. The offset is scaled by the target's traits, which describe how
	/// others' opinions of the target move.
	/// </summary>
	public void AddToOpinionValue(string characterId, float offset)
	{
		CharacterEntity targetChar = GetCharacter(characterId);
		DataCharacterOpinion opinion;

		// Any failed condition leaves the opinion untouched and logs nothing.
		if (targetChar == null || targetChar._IsDead || ! _opinions.TryGetValue(characterId, out opinion) || characterId == name) {
			return;
		}
		
		// Gains use the target's up-traits and losses its down-traits; both traits of a pair can
		// apply together.
		if (offset > 0f) {
			if (targetChar.HasTrait("Opinions_On_Me_Up_Mult_Up")) {
				offset *= DataLookup.__TRAITS_OPINIONS_OF_OTHERS_UP_MULT_UP;
			}
			if (targetChar.HasTrait("Opinions_On_Me_Up_Mult_Down")) {
				offset *= DataLookup.__TRAITS_OPINIONS_OF_OTHERS_UP_MULT_DOWN;
			}
		}
		else if (offset < 0f) {
			if (targetChar.HasTrait("Opinions_On_Me_Down_Mult_Up")) {
				offset *= DataLookup.__TRAITS_OPINIONS_OF_OTHERS_DOWN_MULT_UP;
			}
			if (targetChar.HasTrait("Opinions_On_Me_Down_Mult_Down")) {
				offset *= DataLookup.__TRAITS_OPINIONS_OF_OTHERS_DOWN_MULT_DOWN;
			}
		}
		
		
		opinion.AddToValue(offset);
		
		// achievements !
		if (opinion.GetValue() == DataCharacterOpinion.__MAX_OPINION_VALUE && targetChar.GetOpinionValue(Name) == DataCharacterOpinion.__MAX_OPINION_VALUE) {
			// Mutual maximum or mutual minimum opinion triggers the relationship achievement, when
			// an achievement service instance exists.
			if (TPSingleton<GooglePlayAchievements>.Get(true)) {
				TPSingleton<GooglePlayAchievements>.Get().OnCharactersRelationshipReachedValue(DataCharacterOpinion.__MAX_OPINION_VALUE);
			}
		}
		else if (opinion.GetValue() == DataCharacterOpinion.__MIN_OPINION_VALUE && targetChar.GetOpinionValue(Name) == DataCharacterOpinion.__MIN_OPINION_VALUE) {
			if (TPSingleton<GooglePlayAchievements>.Get(true)) {
				TPSingleton<GooglePlayAchievements>.Get().OnCharactersRelationshipReachedValue(DataCharacterOpinion.__MIN_OPINION_VALUE);
			}
		}

		// no maxed check is handled within class functions, no need to check it again herd
		_SavedData.UpdateOpinion(characterId, opinion.GetValue(), 0f);
		
		// The log shows the scaled offset, with a "+" sign only for gains.
		TPSingleton<EffectsLog>.Get().AddEntry(Localization.Format("LOG_OpinionOffset", _Name, targetChar._Name, offset, (offset > 0f)? "+" : string.Empty));
		
	}

	/// <summary>
	/// Preview of an opinion change aimed at this character: scales the offset by this character's
	/// own Opinions_On_Me traits, as AddToOpinionValue does with the target's traits.
	/// </summary>
	public float GetOpinionRealOffset(float offset)
	{
		if (offset > 0f) {
			if (HasTrait("Opinions_On_Me_Up_Mult_Up")) {
				offset *= DataLookup.__TRAITS_OPINIONS_OF_OTHERS_UP_MULT_UP;
			}
			if (HasTrait("Opinions_On_Me_Up_Mult_Down")) {
				offset *= DataLookup.__TRAITS_OPINIONS_OF_OTHERS_UP_MULT_DOWN;
			}
		}
		else if (offset < 0f) {
			if (HasTrait("Opinions_On_Me_Down_Mult_Up")) {
				offset *= DataLookup.__TRAITS_OPINIONS_OF_OTHERS_DOWN_MULT_UP;
			}
			if (HasTrait("Opinions_On_Me_Down_Mult_Down")) {
				offset *= DataLookup.__TRAITS_OPINIONS_OF_OTHERS_DOWN_MULT_DOWN;
			}
		}
		
		return offset;
	}
	
	/// <summary>
	/// Averages every ordered pair's opinion among living characters. The sum is divided by n × (n
	/// - 1), with n the full list length. For example, two characters with opinions 40 and 20 of
	/// each other give 60 / 2 = 30. Fewer than two entries give 0.
	/// </summary>
	public static float		GetTotalRelationshipScore(List<CharacterEntity> characters)
	{
		if (characters == null || characters.Count <= 1) {
			return 0f;
		}
		
		float res = 0f;
		
		// Both directions of each pair are summed, since i and j both run over the whole list.
		for (int i = 0, max = characters.Count; i < max; i++) {
			if (characters[i] == null || characters[i]._IsDead) {
				continue;
			}
			
			for (int j = 0; j < max; j++) {
				if (characters[j] == null || characters[j]._IsDead) {
					continue;
				}
				
				if (i == j) {
					continue;
				}
				
				res += characters[i].GetOpinionValue(characters[j].Name);
			}
		}
		
		// Three characters, for instance, divide by 6, the number of ordered pairs.
		res /= (characters.Count * (characters.Count-1));
		
		return res;
	}
	
	/// <summary>
	/// Averages the depression of the non-null actors and the group's relationship score, then
	/// looks up fail odds from the first actor's tables. Returns true when a 0–100 roll plus
	/// offsetToChances reaches those odds; a null list or no non-null actor gives false.
	/// </summary>
	public static bool	OpinionFailAgainstDepressionCheck(List<CharacterEntity> actors, float offsetToChances = 0)
	{
		if (actors == null) {
			return false;
		}
		
		float depr = 0;
		int nbActors = 0;
		
		// -1 avg depr
		for (int i = 0; i < actors.Count; i++) {
			// Null actors are skipped and left out of the average.
			if (actors[i] == null) {
				continue;
			}
			
			depr += actors[i].DepressionStateValue;
			nbActors++;
		}
		
		if (nbActors == 0) {
			return false;
		}
		
		// Example: depression 30 and 50 average to 40.
		depr /= nbActors;

		// -2 avg relationship score on all characters
		float avgAffinity = GetTotalRelationshipScore(actors);
		
		// Example: with odds 30, a roll of 50 gives true. A positive offsetToChances makes true
		// more likely.
		return UnityEngine.Random.value * 100f + offsetToChances >= actors[0].GetDepressionCoopActionOpinionFailChancesForValue(depr, avgAffinity);
	}
	
	/// <summary>
	/// Shows the pair's relationship score and each direction's opinion. A null other is logged and
	/// gives null.
	/// </summary>
	public string GetOpinionTooltipText(CharacterEntity other)
	{
		if (other == null) {
			TPDebug.LogError(string.Format("GetOpinionTooltipText() => other is null! Aborting..", new object[0]), this);
			return null;
		}
		
		// The score uses GetTotalRelationshipScore on the pair, which is the average of the two
		// opinions.
		return string.Format("[b]{1}   {0}[/b]\n• {2} {3}\n• {4} {5}", 
		                     GetTotalRelationshipScore(new List<CharacterEntity>() {this, other}), Localization.Get("Relationship_caps"),
		                     Localization.Format("TOOLTIP_Relationship_OpinionAboutOther", _Name, other._Name), GetOpinionValue(other._Name),
		                     Localization.Format("TOOLTIP_Relationship_OpinionAboutOther", other._Name, _Name), other.GetOpinionValue(_Name)
		                     );
	}
	
	
	

	#endregion
	
	#region traits
	
	/// <summary>
	/// Hands this character to the trait asset, which sets up its trait list.
	/// </summary>
	protected void	InitTraits()
	{
		_dataCharacterTraits.Init(this);
	}

	/// <summary>
	/// Read from the trait asset. GetCharactersFromListThatCanUnlockTraits uses it to filter
	/// characters.
	/// </summary>
	public bool _AllTraitsDiscovered {

		get {

			return _dataCharacterTraits._AllTraitsDiscovered;
		}
	}

	/// <summary>
	/// The trait asset chooses and unlocks a random trait for this character.
	/// </summary>
	public void	UnlockRandomTrait()
	{
		_dataCharacterTraits.UnlockNewRandomTrait(this);
	}
	
	/// <summary>
	/// Unlocks the trait with the given id through the trait asset.
	/// </summary>
	public void	UnlockGivenTrait(string traitId)
	{
		_dataCharacterTraits.UnlockGivenTrait(this, traitId);
	}
	
	/// <summary>
	/// Trait XP goes to the trait asset, which handles any unlocks it causes.
	/// </summary>
	public void AddToTraitXp(float offset)
	{
		_dataCharacterTraits.AddToXp(this, offset);
	}
	
	/// <summary>
	/// True only when DataLookup knows the id and this character's trait list contains it.
	/// </summary>
	public bool HasTrait(string traitId)
	{
		DataTrait trait = DataLookup.GetTrait(traitId);
		if (trait != null) {
			return _dataCharacterTraits._TraitsIds.Contains(traitId);
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns a new list of the living characters that still have undiscovered traits, or null for
	/// a null input.
	/// </summary>
	public static List<CharacterEntity> GetCharactersFromListThatCanUnlockTraits(List<CharacterEntity> originalList)
	{
		if (originalList == null) {
			return null;
		}
		
		List<CharacterEntity> res = new List<CharacterEntity>();
		
		for (int i = 0, max = originalList.Count; i < max; i++) {
			CharacterEntity character = originalList[i];
			
			if (character != null && !character._IsDead && !character._AllTraitsDiscovered) {
				res.Add(character);
			}
		}
		
		return res;
	}

	/// <summary>
	/// Exposes the trait asset's own list, not a copy.
	/// </summary>
	public List<string> _TraitsIds {
		
		get {
			return _dataCharacterTraits._TraitsIds;
		}
	}

	/// <summary>
	/// Read-only access to the serialized start count.
	/// </summary>
	public int NbUnlockedTraitsOnStart {

		get {
			return _nbUnlockedTraitsOnStart;
		}
	}

	#endregion

	#region food sharing


	/// <summary>
	/// Visits every character; PrepareForFoodSharing skips the dead ones itself.
	/// </summary>
	public static void	PrepareAllForFoodSharing(bool start)
	{
		for (int i = 0; i < __Characters.Count; i++) {
				__Characters[i].PrepareForFoodSharing(start);
		}
	}
	
	/// <summary>
	/// Start backs up the tint and then allows eating only with hunger above 0, dimming those who
	/// cannot eat. The end restores the backed-up tint. Dead characters are skipped in both cases.
	/// </summary>
	public void	PrepareForFoodSharing(bool start)
	{
		if (_IsDead) {
			return;
		}

		// Taking the backup before SetCantEat's dimming lets the end step restore the original
		// colour.
		if (start) {
			// fx
			BackupTint();

			if (HungerStateValue > 0) {
				_CanEat = true;
			}
			else {
				SetCantEat();
			}
		}
		else {
			// Restores the pre-sharing colour, including for characters dimmed during sharing.
			RestoreTint();
		}
	}

	/// <summary>
	/// Uses the item, tweens the hunger gauge to the new floored hunger, and shows a temporary
	/// sickness gauge when floored sickness changed. The character stops eating once floored hunger
	/// reaches 0.
	/// </summary>
	public void Feed(string itemId)
	{
		// backup sickness value to display a gauge if it changes
		int beforeSickness = Mathf.FloorToInt(SicknessStateValue);
		
		// handle food values & feedback here
		CActionEffect.UseItem(this, itemId);

		// animated hungerbar stats!
		StartCoroutine(ShareTheFoodHungerGauge.TweenTo(Mathf.FloorToInt(HungerStateValue), 1f, 0f));

		// adding a sickness color extra feedback
		if (beforeSickness != Mathf.FloorToInt(SicknessStateValue)) {
			// Loads the gauge prefab from Resources and adds it under the day manager's gauge
			// container. The new gauge replaces ShareTheFoodSicknessGauge.
			ShareTheFoodSicknessGauge = NGUITools.AddChild((TPSingleton<DayManager>.Get()._ShareTheFoodHungerGaugesContainerTR).gameObject, Resources.Load("Prefabs/Interface/DynamicLogs/" + "CharStateTweeningGauge") as GameObject).GetComponent<CharacterStateGauge>();
			ShareTheFoodSicknessGauge.Init(this, "Sickness");
			// The gauge starts at the pre-meal sickness so the tween shows the change.
			ShareTheFoodSicknessGauge.Value = beforeSickness;
			
			// Keeps the gauge 20 units above the character while it tweens.
			FollowEntity follow = NGUITools.AddMissingComponent<FollowEntity>(ShareTheFoodSicknessGauge.gameObject);
			follow.Target = this;
			follow.AdditionalOffset = new Vector2(0f, 20f);
			
			// The gauge removes itself when its tween ends.
			ShareTheFoodSicknessGauge.DestroyOnTweenEnd = true;
			StartCoroutine(ShareTheFoodSicknessGauge.TweenTo(Mathf.FloorToInt(SicknessStateValue), 1f, 1f));
		}

		// if never eats again : don't wait for foodsharing to end and never detach it again..
		if (Mathf.FloorToInt(HungerStateValue) == 0) {
			// Floored hunger 0 blocks further feeding at once, without waiting for food sharing to
			// end.
			SetCantEat();
		}
	}

	/// <summary>
	/// Blocks further feeding and dims the character to 60% opacity.
	/// </summary>
	public void	SetCantEat()
	{
		_CanEat = false;
		Tint(new Color(1f, 1f, 1f, 0.6f));
	}
	
	

	#endregion

	#region inputs & overriden functions
	
	/// <summary>
	/// A click first cancels any food item being dragged, then returns while time advances or an
	/// out-of-camp result shows. A click drops a click-picked character; a touch id of -2 starts a
	/// click-picked drag; any other touch id highlights the character and opens its actions popup.
	/// </summary>
	public override void OnClick()
	{
		// The food drag is cancelled even when the checks below stop the click.
		if (TPSingleton<DayManager>.Get()._SharingTheFood && TPSingleton<DayManager>.Get().CurrentlyDraggedFoodId != null) {
			TPSingleton<DayManager>.Get().CurrentlyDraggedFoodSlot.SimulateDrag = false;
		}
		// Clicks are ignored while time advances or an out-of-camp action result is shown.
		if (TPSingleton<DayManager>.Get()._AdvancingTime ||
		    TPSingleton<EffectsLog>.Get()._DisplayingActionResultOutsideCamp) {
			return;
		}

		if (_extendedDebug.Logs) {
			TPDebug.Log("Clicked", this);
		}

		// A click during a click-picked drag ends it through the setter, which calls EndDrag.
		if (_simulateDrag) {
			SimulateDrag = false;
		}
		else if (UICamera.currentTouchID != -2) {
			// Any touch id other than -2 opens the actions popup.
			TPSingleton<EntityHighligther>.Get().Hover(this);
			TPSingleton<Logic>.Get().CActionsPopup.Display(this);
		}
		else if (UICamera.currentTouchID == -2) {
			// Touch id -2 starts a click-picked drag instead of opening the popup.
			SimulateDrag = true;
		}
	}
	
	/// <summary>
	/// Besides the base hover, marks this character as the food target while a food item is
	/// click-dragged and the character can eat, and clears it on hover out.
	/// </summary>
	public override void OnHover(bool isOver)
	{
		base.OnHover(isOver);

		// Applies only during food sharing with a click-dragged food item and a character that can
		// eat.
		if (TPSingleton<DayManager>.Get()._SharingTheFood && _CanEat && TPSingleton<DayManager>.Get().CurrentlyDraggedFoodId != null &&
		    TPSingleton<DayManager>.Get().CurrentlyDraggedFoodSlot != null &&
		    TPSingleton<DayManager>.Get().CurrentlyDraggedFoodSlot.SimulateDrag) {
			
			if (isOver) {
				TPSingleton<SoundManager>.Get().PlayEntityHoverSound();
				TPSingleton<DayManager>.Get().CurrentlyHoveredCharacter = this;
			}
			else {
				TPSingleton<DayManager>.Get().CurrentlyHoveredCharacter = null;
			}
		}
	}

	/// <summary>
	/// Touch id -2 goes to click-picked mode through the setter; other ids start a normal drag.
	/// </summary>
	public void	OnDragStart()
	{
		if (UICamera.currentTouchID != -2) {
			StartDrag();
		}
		else {
			SimulateDrag = true;
		}
	}

	/// <summary>
	/// Only normal drags follow drag events; click-picked drags are moved by LateUpdate.
	/// </summary>
	public void	OnDrag()
	{
		if (UICamera.currentTouchID != -2) {
			UpdateDrag();
		}
	}

	/// <summary>
	/// Click-picked drags end on the next click instead of on drag end.
	/// </summary>
	public void	OnDragEnd()
	{
		if (UICamera.currentTouchID != -2) {
			EndDrag();
		}
	}
	
	/// <summary>
	/// Leaving the character during a food drag clears it as the food target.
	/// </summary>
	public override void OnDragOut()
	{
		base.OnDragOut();

		if (TPSingleton<DayManager>.Get()._SharingTheFood && _CanEat && TPSingleton<DayManager>.Get().CurrentlyDraggedFoodId != null) {
			TPSingleton<DayManager>.Get().CurrentlyHoveredCharacter = null;
		}
	}
	
	/// <summary>
	/// Entering the character during a food drag makes it the food target and plays the hover
	/// sound.
	/// </summary>
	public override void OnDragOver()
	{
		base.OnDragOver();
		
		// play sfx here
		if (TPSingleton<DayManager>.Get()._SharingTheFood && _CanEat && TPSingleton<DayManager>.Get().CurrentlyDraggedFoodId != null) {
			TPSingleton<SoundManager>.Get().PlayEntityHoverSound();
			TPSingleton<DayManager>.Get().CurrentlyHoveredCharacter = this;

		}
	}
	
	/// <summary>
	/// Starts a click-picked drag without StartDrag's guards: any food drag is cancelled, and the
	/// usual time and result checks still apply.
	/// </summary>
	public void	PickCharacter()
	{
		if (TPSingleton<DayManager>.Get()._SharingTheFood && TPSingleton<DayManager>.Get().CurrentlyDraggedFoodId != null) {
			TPSingleton<DayManager>.Get().CurrentlyDraggedFoodSlot.SimulateDrag = false;
		}
		if (TPSingleton<DayManager>.Get()._AdvancingTime ||
		    TPSingleton<EffectsLog>.Get()._DisplayingActionResultOutsideCamp) {
			return;
		}
		
		if (_extendedDebug.Logs) {
			TPDebug.Log("Clicked", this);
		}

		// The flag is set directly rather than through SimulateDrag, which skips the popup check
		// and calls StartDrag only once, in its forced form.
		_simulateDrag = true;
		StartDrag(true);
	}
	
	#endregion

	#region debug
	
	/// <summary>
	/// Keypad 1 logs the current depression range that comes from days passing.
	/// </summary>
	protected override void	DebugInputs()
	{
		base.DebugInputs();

		// visual/static debug
		if (Input.GetKeyDown(KeyCode.Keypad1)) {
			TPDebug.Log(string.Format("Depression due to days passing: {0} - {1}", _OvernightDepressionIncreaseDueToDaysPassingRange.x, _OvernightDepressionIncreaseDueToDaysPassingRange.y), this);
		}
	}
	
	#endregion
}
