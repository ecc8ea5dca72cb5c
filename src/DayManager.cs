/*
 * Tracks the day number and a four-step time of day, and drives the sky sprites, the colour LUT
 * blend and the whole night sequence. A normal step enters through AdvanceTimeCallback and
 * AdvanceTime: camp actions run, the time moves one step and the visuals are reapplied. When a
 * step lands on 2, AdvanceTime runs EndDay, which fades into PrepareCampForNight (an instant step
 * to 3), plays a dialogue, applies night states, waits on food sharing and generic effects, then
 * fades into PrepareCampForDay (an instant step to 0 and the next day) and calls StartDay.
 * Coroutines poll the _AdvancingTime, _ExecutingNightStatesChanges and _SharingTheFood flags, and
 * ShareTheFood waits until EndFoodSharing clears its flag.
 */
using UnityEngine;
using System.Collections;

/**
 * [Singleton] Manages Day and Time of Day + Tweening
 */
public class DayManager : TPSingleton<DayManager>
{
	/// <summary>
	/// _nextTimeOfDay wraps modulo this value, and SkySprites and the room's LUTs are indexed by
	/// both the current and the next step.
	/// </summary>
	public const int DAYTIME_DIVISION = 4; // MUST MATCH THE NUMBER OF PARTS IN THE LUTs!!

	public StereoscopicLabel DayNumberLabel;
	public StereoscopicLabel TimeOfDayLabel;
	public UILabel TimeOfDayAsIntLabel;
	public SpriteRenderer SkyRenderer;
	public SpriteRenderer SkyBlendRenderer;
	/// <summary>
	/// Indexed by _TimeOfDay and _nextTimeOfDay, so it needs an entry for each step from 0 to
	/// DAYTIME_DIVISION - 1.
	/// </summary>
	public Sprite[] SkySprites = new Sprite[DAYTIME_DIVISION];
	public AmplifyColorEffect DayTimeCamFilter;
	public FlickerAnim FireCampFlickerAnim;
	[SerializeField]
	protected UISprite _currentlyDraggedFoodSprite;
	[SerializeField]
	protected Transform _shareTheFoodHungerGaugesContainerTR;
	[SerializeField]
	protected AudioClip _nightCampSfxClip;
	[SerializeField]
	protected AudioClip _nightCampNoFireSfxClip;

	/* Day */
	private int _dayNumber;
	public int _DayNumber {
		get {
			return _dayNumber;
		}
		protected set {
			// When the achievements singleton is present, it gets one less than the day, so
			// reaching day 5 records 4 survived days.
			_dayNumber = value;
			if(TPSingleton<GooglePlayAchievements>.Get(true) != null) TPSingleton<GooglePlayAchievements>.Get().MaxSurvivedDays = _dayNumber - 1;
			DayNumberLabel.text = string.Format(Localization.Get("Day#_caps"), _dayNumber);
		}
	}

	/* Time */
	private int _timeOfDay = -1;
	public int _TimeOfDay {
		get {
			return _timeOfDay;
		}
		// Only step 0 shows "AM 1/2". Steps 1, 2 and 3 all show "PM 2/2".
		protected set {
			_timeOfDay = value;
			if(_timeOfDay == 0) {
				TimeOfDayLabel.text = "AM";
				TimeOfDayAsIntLabel.text = "1/2";
			}
			else {
				TimeOfDayLabel.text = "PM";
				TimeOfDayAsIntLabel.text = "2/2";
			}
		}
	}

	/// <summary>
	/// 0 shows the current step's sky and LUT, and 1 shows the next step's. ApplyTimeOfDayChanges
	/// resets it to 0, and AdvanceTimeVisuals tweens it.
	/// </summary>
	protected float _dayTimeBlendValue;
	/// <summary>
	/// Kept so that a new visuals tween can complete the running one first.
	/// </summary>
	protected Holoville.HOTween.Tweener _dayTimeVisualsTweener = null;

	/* Utils */
	public bool _AdvancingTime { get; protected set; }
	/// <summary>
	/// True from the start to the end of ApplyNightStatesEffects.
	/// </summary>
	public bool _ExecutingNightStatesChanges { get; protected set; }
	/// <summary>
	/// Set by ShareTheFood and cleared only by EndFoodSharing, which releases ShareTheFood's wait
	/// loop.
	/// </summary>
	public bool _SharingTheFood { get; protected set; }

	/* Food */
	protected string _currentlyDraggedFoodId = null;
	public string CurrentlyDraggedFoodId {
		get {
			return _currentlyDraggedFoodId;
		}
		// A non-null id becomes the sprite name of the drag icon and shows it. Null hides the
		// icon.
		set {
			_currentlyDraggedFoodId = value;
			if(_currentlyDraggedFoodId != null) {
				_currentlyDraggedFoodSprite.spriteName = _currentlyDraggedFoodId;
				_currentlyDraggedFoodSprite.gameObject.SetActive(true);
			}
			else {
				_currentlyDraggedFoodSprite.gameObject.SetActive(false);
			}
		}
	}

	protected CharacterEntity _currentlyHoveredCharacter = null;
	/// <summary>
	/// Pending hover target. The public setter records new values here, and Update commits them on
	/// a later frame.
	/// </summary>
	protected CharacterEntity _currentlyHoveredCharacterTmp = null;
	public CharacterEntity CurrentlyHoveredCharacter {
		get {
			return _currentlyHoveredCharacter;
		}
		// Two-pass commit: a value that differs from both fields is only stored in the pending
		// field. Example: hovering A after null stores A as pending. Update then sees pending A
		// differs from null and sets A again, which now matches pending, so the old target is
		// restored and A is tinted.
		set {
			if(_currentlyHoveredCharacter == value) {
				return;
			}
			if(value != _currentlyHoveredCharacterTmp) { // HOTween pingpong isn't working as it should, this just solves it... Okay since we always had to wait endTweenOncePerCycle with it.
				_currentlyHoveredCharacterTmp = value;
				return;
			}
			// The previous target's tint is restored only when it can eat.
			if(_currentlyHoveredCharacter != null && _currentlyHoveredCharacter._CanEat) {
				_currentlyHoveredCharacter.RestoreTint();
			}
			_currentlyHoveredCharacter = value;
			if(_currentlyHoveredCharacter != null) {
				_currentlyHoveredCharacter.Tint(TPSingleton<Logic>.Get().ShareTheFoodPopup.CharacterHoveredTint);
			}
		}
	}

	/* Popup */
	public UnityEngine.Transform _ShareTheFoodHungerGaugesContainerTR {
		get {
			return _shareTheFoodHungerGaugesContainerTR;
		}
	}

	
	/* Mask */
	[SerializeField]
	protected RenderColorMaskFadeAndBlocker _maskGenerator;
	public FoodSlot CurrentlyDraggedFoodSlot { get; set; }


	/* Events */
	public event Constants.BasicDelegate OnDayStarted;


	#region Inspector
	public DayManagerDebug CustomDebug;
	[System.Serializable]
	public class DayManagerDebug
	{
	}
	#endregion


	#region Unity Methods
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	/// <summary>
	/// Commits a pending hover change through the setter's second pass.
	/// </summary>
	protected override void Update()
	{
		base.Update();
		if(_currentlyHoveredCharacterTmp != CurrentlyHoveredCharacter) {
			CurrentlyHoveredCharacter = _currentlyHoveredCharacterTmp;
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
	
	
	#region Public Methods
	/// <summary>
	/// Defaults apply only to unset values (a day of 0 or less becomes 1, a step below 0 becomes
	/// 0), so values already set by Load pass through untouched. The fire-camp mask starts off.
	/// </summary>
	public override void Init()
	{
		base.Init();

		if(_DayNumber <= 0) _DayNumber = 1;
		if(_TimeOfDay < 0) _TimeOfDay = 0;

		ApplyTimeOfDayChanges();

		FireCampMaskEnabled = false;
	}
	
	/// <summary>
	/// Updates the fields and labels only. The sky and LUT are refreshed by ApplyTimeOfDayChanges,
	/// which Init calls.
	/// </summary>
	public void Load(int dayNumber, int timeOfDay)
	{
		_DayNumber = dayNumber;
		_TimeOfDay = timeOfDay;
	}
	#endregion
	
	
	#region Getters / Setters
	public bool _ExecutingCampActions { 
		get {
			return TPSingleton<Logic>.Get().CampRoom._ExecutingCampActions;
		}
	}

	/// <summary>
	/// Floored Repeat of step + 1 over 4: step 1 gives 2, and step 3 gives 4, which wraps to 0.
	/// Before Init, -1 gives 0.
	/// </summary>
	protected int _nextTimeOfDay {
		get {
			return Mathf.FloorToInt(Mathf.Repeat(_TimeOfDay+1,DAYTIME_DIVISION));
		}
	}
	
	/// <summary>
	/// Step 3 is reached only through the instant advance in PrepareCampForNight.
	/// </summary>
	public bool _IsNight {
		get {
			return _TimeOfDay == 3;
		}
	}
	/// <summary>
	/// The range's lower bound plus a per-day increase, clamped to the range. Because the day is at
	/// least 1, day 1 already sits one increase above the lower bound, and the value stops growing
	/// at the upper bound.
	/// </summary>
	public float _MonsterAttackDifficulty {
		get {
			return Mathf.Clamp(DataLookup.__MONSTERATTACK_STEALTHCHECK_DIFFICULTY_RANGE.x + _DayNumber * DataLookup.__MONSTERATTACK_STEALTHCHECK_DIFFICULTY_INCREASE, DataLookup.__MONSTERATTACK_STEALTHCHECK_DIFFICULTY_RANGE.x, DataLookup.__MONSTERATTACK_STEALTHCHECK_DIFFICULTY_RANGE.y);
		}
	}
	/// <summary>
	/// Same shape as the difficulty: lower boundary plus the day times the per-day amount, clamped
	/// between the two boundaries.
	/// </summary>
	public float _CampEntityConditionDecreasePerActor {
		get {
			return Mathf.Clamp(DataLookup.__CAMPENTITY_CONDITION_DECREASE_PER_USE_BOUNDARIES.x + _DayNumber * DataLookup.__CAMPENTITY_CONDITION_DECREASE_PER_USE_PER_DAY, DataLookup.__CAMPENTITY_CONDITION_DECREASE_PER_USE_BOUNDARIES.x, DataLookup.__CAMPENTITY_CONDITION_DECREASE_PER_USE_BOUNDARIES.y);
		}
	}   
	#endregion
	
	
	#region Advance Time
	/**
	 * Advance the time.
	 * WARNING : use IAdvanceTime.AdvanceTimeCallback() instead if you call this method from a prefab !
	 */
	public IEnumerator AdvanceTime(bool instantaneous = false)
	{
		// The non-instant path locks scrolling, raises _AdvancingTime, hides the HUD and waits for
		// the camp actions. Instant calls from the night and day preparations skip all of this and
		// only change the step.
		if(!instantaneous) {
			TPSingleton<ParallaxScrollingCam>.Get().EnableManualScrolling(false, true);

			_AdvancingTime = true;

			TPSingleton<Logic>.Get().EnableHUD(false);
			yield return StartCoroutine(TPSingleton<Logic>.Get().CampRoom.ExecuteCampActions(1f));
		}

		_TimeOfDay = _nextTimeOfDay;
		ApplyTimeOfDayChanges();

		if(!instantaneous) {
			// A day runs 0 to 1 to 2. Landing on 2 starts the night, which steps to 3 and then to
			// 0 inside EndDay, so the HUD stays hidden and _AdvancingTime stays true until the new
			// day has started.
			if(_TimeOfDay == 2) {
				yield return StartCoroutine(EndDay());
			}

			TPSingleton<Logic>.Get().EnableHUD(true);

			_AdvancingTime = false;

			TPSingleton<ParallaxScrollingCam>.Get().OnStopScrolling();
			TPSingleton<ParallaxScrollingCam>.Get().EnableManualScrolling(true);

			// Either tutorial quest is validated by any completed time advance.
			if(TPSingleton<QuestManager>.Get()._CurrentQuestId == "TUTO_NEXT" || TPSingleton<QuestManager>.Get()._CurrentQuestId == "TUTO_FOOD") {
				TPSingleton<QuestManager>.Get().ValidateCurrentQuestFlag();
			}
		}
	}
	
	/**
	 * Start a new day. Invokes OnDayStarted if needed.
	 * WARNING : use EndDay instead if you can
	 */
	public void StartDay()
	{
		// Returns before the save, so a finished game is not saved. The rest of StartDay is
		// skipped.
		if(TPSingleton<Logic>.Get().GameIsOver) {
			TPSingleton<Logic>.Get().GameOver();
			return;
		}

		TPSingleton<Logic>.Get().PlaySaveGameAnim();
		TPSingleton<SaveManager>.Get().Save(true);
		TPSingleton<Logic>.Get().CampRoom.DisplayAllEntitiesLabel(true);

		// Raised after the save and after the entity labels are shown again.
		if(OnDayStarted != null)
			OnDayStarted();

		TPSingleton<ParallaxScrollingCam>.Get().EnableManualScrolling(true);
	}

	/**
	 * End the day, display the recap then start a new day.
	 */
	public IEnumerator EndDay()
	{
		if(_extendedDebug.Logs) TPDebug.Log("__________END OF THE DAY__________", this);

		TPSingleton<ParallaxScrollingCam>.Get().EnableManualScrolling(false, true);

		TPSingleton<Logic>.Get().CampRoom.DisplayAllEntitiesLabel(false);
		TPSingleton<Logic>.Get().CloseAllPopups();

		TPSingleton<SoundManager>.Get().FadeMusicAttenuation(0f, 1.5f);
		// PrepareCampForNight is passed to the screen fade as its callback.
		yield return StartCoroutine(TPSingleton<Logic>.Get().ScreenFadeOutThenIn(PrepareCampForNight));

		// In the demo, PrepareCampForNight sets GameIsOver once the end-of-demo day is reached.
		// The night stops here.
		if(TPSingleton<DemoManager>.Get(true) != null && TPSingleton<Logic>.Get().GameIsOver) {
			TPSingleton<Logic>.Get().GameOver();
			yield break;
		}

		TPSingleton<SoundManager>.Get().FadeMusicAttenuation(0.8f, 1f);

		yield return StartCoroutine(PlayNightDialogue());

		// Lets any result popup left open by the dialogue close before the night states run.
		while(TPSingleton<Logic>.Get().ActionResultPopup.Visible) {
			yield return null;
		}
		yield return new WaitForSeconds(0.25f);

		yield return StartCoroutine(ApplyNightStatesEffects());
		// Everyone dead: ApplyNightStatesEffects has shown the game over, the night ends there.
		if(TPSingleton<Logic>.Get().GameIsOver) {
			yield break;
		}
		// Blocks until EndFoodSharing is called, then the generic effects fill the log that the
		// result popup shows next.
		yield return StartCoroutine(ShareTheFood());
		ApplyNightGenericEffects();

		TPSingleton<Logic>.Get().ActionResultPopup.PrepareForNight();

		TPSingleton<Logic>.Get().ActionResultPopup.Display();
		while(TPSingleton<Logic>.Get().ActionResultPopup.Visible) {
			yield return null;
		}

		TPSingleton<SoundManager>.Get().FadeMusicAttenuation(0f, 1.5f);
		// PrepareCampForDay advances the step to 0 and increments the day before StartDay saves.
		yield return StartCoroutine(TPSingleton<Logic>.Get().ScreenFadeOutThenIn(PrepareCampForDay));

		TPSingleton<SoundManager>.Get().FadeMusicAttenuation(1f, 1f);
		StartDay();
	}


	public void PrepareCampForNight()
	{
		TPSingleton<SoundManager>.Get().SetMusic(1);

		// restore is false at night, while the day call passes true.
		CharacterEntity.BackupAllSlotsAndGoToFireCamp(restore:false);

		FireCampEntity fireCampEntity = TPSingleton<Logic>.Get().CampRoom.GetCampEntity("FireCampEntity") as FireCampEntity;

		// A lit fire moves its flame sprite onto the LUT mask layer and enables the mask and
		// flicker. An unlit fire only gets the other ambient clip.
		if(fireCampEntity.Intensity > 0) {
			fireCampEntity.FlameSprite.gameObject.layer = Constants.__LAYER_LUT_MASK_FULL;
			FireCampMaskEnabled = true;
			FireCampFlickerAnim.enabled = true;
			
			TPSingleton<Logic>.Get().CampRoom.ChangeAmbientSfx(_nightCampSfxClip);
		}
		else {
			TPSingleton<Logic>.Get().CampRoom.ChangeAmbientSfx(_nightCampNoFireSfxClip);
		}

		// With instantaneous true, AdvanceTime never yields, so StartCoroutine runs it to the end
		// at once, here moving step 2 to 3.
		StartCoroutine(AdvanceTime(true));
		StartCoroutine(TPSingleton<ParallaxScrollingCam>.Get().AutoScrollTo(fireCampEntity.transform.position.x, 0.0f, false, false));

		// Only flags the game as over. EndDay checks the flag after the fade and calls GameOver.
		if(TPSingleton<DemoManager>.Get(true) != null && _DayNumber >= DemoManager.__END_OF_DEMO_DAY_NUMBER) {
			TPSingleton<Logic>.Get().GameIsOver = true;
			return;
		}
	}

	public void PrepareCampForDay()
	{
		TPSingleton<Logic>.Get().CampRoom.ChangeAmbientSfx(null);
		TPSingleton<SoundManager>.Get().SetMusic(0);

		FireCampMaskEnabled = false;
		FireCampFlickerAnim.enabled = false;

		// Passes true to restore, unlike the night call.
		CharacterEntity.BackupAllSlotsAndGoToFireCamp(true);

		// Steps 3 to 0 at once, through the same non-yielding path.
		StartCoroutine(AdvanceTime(true));
		
		// Incremented after the step change. The setter updates the label and the achievement
		// count.
		_DayNumber++;
	}

	public IEnumerator ShareTheFood()
	{
		_SharingTheFood = true;

		// Builds one hunger gauge for each living character under the shared container.
		// DestroyOnTweenEnd is off so that the gauges stay until EndFoodSharing destroys the
		// container's children.
		for(int i = 0; i < CharacterEntity.__Characters.Count; i++)
		{
			CharacterEntity character = CharacterEntity.__Characters[i];
			if(character == null || character._IsDead) {continue;}

			GameObject newFoodGauge = NGUITools.AddChild(_shareTheFoodHungerGaugesContainerTR.gameObject, Resources.Load("Prefabs/Interface/DynamicLogs/CharStateTweeningGauge") as GameObject);
			CharacterStateGauge newCharStateGauge = newFoodGauge.GetComponent<CharacterStateGauge>();
			newCharStateGauge.Init(character);
			
			FollowEntity followEntity = newCharStateGauge.gameObject.AddMissingComponent<FollowEntity>();
			followEntity.Target = character;
			newCharStateGauge.DestroyOnTweenEnd = false;
			
			character.ShareTheFoodHungerGauge = newCharStateGauge;
		}
		// Clears any hover left from an earlier sharing.
		CurrentlyHoveredCharacter = null;

		TPSingleton<Logic>.Get().ShareTheFoodPopup.Display();
		CharacterEntity.PrepareAllForFoodSharing(true);

		while(_SharingTheFood) {
			yield return null;
		}
	}
	public void EndFoodSharing()
	{
		_SharingTheFood = false;
		TPSingleton<Logic>.Get().ShareTheFoodPopup.Hide();
		CharacterEntity.PrepareAllForFoodSharing(false);

		// Removes every child of the container, which includes the gauges made by ShareTheFood.
		foreach(Transform child in _shareTheFoodHungerGaugesContainerTR) {
			Destroy(child.gameObject);
		}
	}

	public IEnumerator ApplyNightStatesEffects()
	{
		_ExecutingNightStatesChanges = true;
		
		// Clears the dynamic log before the night offsets are computed and shown.
		TPSingleton<EffectsLog>.Get().FlushDynamicLog();
		CharacterEntity.ComputeAllNightStatesOffsets();

		yield return StartCoroutine(TPSingleton<EffectsLog>.Get().DisplayCurrentDynamicLog(false));

		// The character count is read once before the loop.
		int i = 0, iMax = CharacterEntity.__Characters.Count;
		while(i < iMax) {
			if(CharacterEntity.__Characters[i] != null && !CharacterEntity.__Characters[i]._IsDead) {
				CharacterEntity.__Characters[i].ApplyNightStatesEffects();
			}
			i++;
		}



		// Special Firecamp
		if(!TPSingleton<GameFlags>.Get().GetFlag("FireCamp").value) {
			GenericTweeningInfo display = ((GameObject)Instantiate(Resources.Load("Prefabs/Interface/DynamicLogs/GenericTweeningInfo"))).GetComponent<GenericTweeningInfo>();
			display.transform.parent = TPSingleton<Logic>.Get().HudPanelTR;
			display.transform.localScale = Vector3.one;

			CampEntity fireCamp = TPSingleton<Logic>.Get().CampRoom.GetCampEntity("FireCampEntity");
			display.transform.localPosition = fireCamp.GetTop() + new Vector2(0.0f, 60.0f);

			display.Init("[FF0000][b]" + Localization.Get("ANightWithoutFire"), null);
			
			// Sound
			TPSingleton<SoundManager>.Get().PlayDLEFloatingTextSound();
			
			TPSingleton<EffectsLog>.Get().StartCoroutine(display.TweenTo(new Vector2(0.0f, 150.0f), 2f, 1f));
		}

		yield return StartCoroutine(TPSingleton<EffectsLog>.Get().DisplayCurrentDynamicLog(true, true, 3f));
		// Runs after the second log display, so deaths from the night states are handled before
		// the popup wait.
		CharacterEntity.CheckForRecentlyDeceasedCharacters();

		while(TPSingleton<Logic>.Get().ActionResultPopup.Visible) {
			yield return null;
		}

		// Calls GameOver here. EndDay only checks GameIsOver afterwards and stops.
		if(TPSingleton<Logic>.Get().GameIsOver) {
			TPSingleton<Logic>.Get().GameOver();
		}

		_ExecutingNightStatesChanges = false;
	}
	
	private void ApplyNightGenericEffects()
	{
		TPSingleton<EffectsLog>.Get().Flush();

		// A lit fire loses 1 intensity each night. Without fire, the achievement is notified and a
		// log line is added.
		if(TPSingleton<GameFlags>.Get().GetFlag("FireCamp").value) {
			FireCampEntity firecampEntity = FindObjectOfType<FireCampEntity>();
			if(firecampEntity != null) {
				firecampEntity.DecreaseFireIntensity(1);
			}
		}
		else {
			if(TPSingleton<GooglePlayAchievements>.Get(true) != null) TPSingleton<GooglePlayAchievements>.Get().OnNightWithoutFire();
			// Arguments are ordered so that the localized text ({2}) sits between the two colour
			// tags.
			TPSingleton<EffectsLog>.Get().AddEntry(string.Format("[b]{0}{2}{1}[/b]", "[FF0000]", "[9E393A]", Localization.Get("LOG_ANightWithoutFire")));
		}

		TPSingleton<EffectsLog>.Get().AddEmptyLine();

		// Each living character uses one unit of water. When the result is exactly -1, food
		// spoiling, the state recaps and the camp-entity wear below are all skipped.
		TPSingleton<WaterSupplies>.Get().Value -= CharacterEntity.__NbCharactersAlive;
		if(TPSingleton<WaterSupplies>.Get().Value == -1) {return;}

		TPSingleton<EffectsLog>.Get().AddEmptyLine();

		TPSingleton<Inventory>.Get().SpoilFood();


		TPSingleton<EffectsLog>.Get().AddEmptyLine();

		string stateTextRecap;
		for(int i = 0; i < CharacterEntity.__Characters.Count; i++) {
			stateTextRecap = CharacterEntity.__Characters[i].GetStatesTextRecap();
			if(!string.IsNullOrEmpty(stateTextRecap)) {
				TPSingleton<EffectsLog>.Get().AddEntry(stateTextRecap);
				TPSingleton<EffectsLog>.Get().AddEmptyLine();
			}
		}

		// Each active camp entity that uses the condition system loses the fixed overnight amount,
		// in CampRoom's execution order.
		for(int i = 0; i < TPSingleton<Logic>.Get().CampRoom.CampEntitiesExecutionOrder.Length; i++) {
			if(TPSingleton<Logic>.Get().CampRoom.CampEntitiesExecutionOrder[i] != null && TPSingleton<Logic>.Get().CampRoom.CampEntitiesExecutionOrder[i].gameObject.activeInHierarchy && TPSingleton<Logic>.Get().CampRoom.CampEntitiesExecutionOrder[i].UsesConditionSystem) {
				TPSingleton<Logic>.Get().CampRoom.CampEntitiesExecutionOrder[i].AddToCondition(-DataLookup.__CAMPENTITY_CONDITION_DECREASE_OVERNIGHT);
			}
		}
	}

	private IEnumerator PlayNightDialogue()
	{
		// With no available dialogue, the coroutine ends at once.
		DataDialogue dialogue = DataLookup.GetRandomAvailableDialogue();
		if(dialogue == null) {
			yield break;
		}
		dialogue.Play();

		while(TPSingleton<Logic>.Get().DialogPopup.Visible || TPSingleton<Logic>.Get().ActionResultPopup.Visible) {
			yield return null;
		}
	}
	#endregion

	#region SoftReveal
	/// <summary>
	/// Completing the previous tween first applies its end value, and the new one is relative. For
	/// example, a blend of 0 with an offset of 0.5 moves linearly to 0.5 over the duration. The
	/// coroutine itself returns at once and does not wait for the tween.
	/// </summary>
	public IEnumerator AdvanceTimeVisuals(float offset, float duration)
	{
		if(_dayTimeVisualsTweener != null) {
			_dayTimeVisualsTweener.Complete();
		}

		_dayTimeVisualsTweener = Holoville.HOTween.HOTween.To(this, duration, new Holoville.HOTween.TweenParms()
		                                                             .Id("DayTimeVisuals")
		                                                             .Prop("DayTimeBlendValue", offset, true)
		                                                             .AutoKill(true)
		                                                             .Ease(Holoville.HOTween.EaseType.Linear));
		yield break;
	}

	public void ApplyTimeOfDayChanges()
	{
		if(_extendedDebug.Logs) Debug.Log(string.Format("_TimeOfDay changed, applying resulting effects.", new object[] {}), this);
		// Reset before the sprites and LUTs are swapped, so the new current step shows fully with
		// no leftover blend.
		DayTimeBlendValue = 0.0f;

		ApplyDayTimeSkyVisuals();
		ApplyDayTimeLUT();

		TPSingleton<Logic>.Get().CurrentRoom.UpdateMyDayTimeAffectedContent();
	}

	public void ApplyDayTimeSkyVisuals()
	{
		// The base renderer shows the current step, and the blend renderer shows the next one.
		// Their alphas come from SkyBlendAmount.
		SkyRenderer.sprite = SkySprites[_TimeOfDay];
		SkyBlendRenderer.sprite = SkySprites[_nextTimeOfDay];
	}

	public void ApplyDayTimeLUT()
	{
		DayTimeCamFilter.LutTexture = TPSingleton<Logic>.Get().CurrentRoom.GetDayTimeLUT(_TimeOfDay);
		// The current and next LUTs of the current room, blended by the stored value.
		DayTimeCamFilter.LutBlendTexture = TPSingleton<Logic>.Get().CurrentRoom.GetDayTimeLUT(_nextTimeOfDay);

		DayTimeCamFilter.BlendAmount = _dayTimeBlendValue;
	}

	public float DayTimeBlendValue {
		get {
			return _dayTimeBlendValue;
		}
		// Pushes the value to both the LUT blend and the sky crossfade.
		set {
			_dayTimeBlendValue = value;
			DayTimeCamFilter.BlendAmount = _dayTimeBlendValue;

			SkyBlendAmount = _dayTimeBlendValue;
		}
	}
	
	public float SkyBlendAmount {
		get {
			return SkyBlendRenderer.color.a;
		}
		// Opposite alphas, each clamped to 0 to 1. A value of 0.25 gives the base sky 0.75 and the
		// blend sky 0.25.
		protected set {
			SkyRenderer.color = new Color(SkyBlendRenderer.color.r, SkyBlendRenderer.color.g, SkyBlendRenderer.color.b, Mathf.Clamp01(1f-value));
			SkyBlendRenderer.color = new Color(SkyBlendRenderer.color.r, SkyBlendRenderer.color.g, SkyBlendRenderer.color.b, Mathf.Clamp01(value));
		}
	}

	public bool FireCampMaskEnabled {
		get {
			return _maskGenerator.enabled;
		}
		set {
			_maskGenerator.enabled = value;
			// Turning the mask off also clears the filter's mask texture. Turning it on leaves the
			// texture to the mask generator.
			if(!value) {
				DayTimeCamFilter.MaskTexture = null;
			}
		}
	}
	#endregion

	#region Callbacks
	/// <summary>
	/// Entry point for prefab callbacks. It starts the full, non-instant advance.
	/// </summary>
	public void AdvanceTimeCallback()
	{
		if(_extendedDebug.Logs) TPDebug.Log("__________ADVANCING TIME__________", this);
		StartCoroutine(AdvanceTime(false));
	}

	/// <summary>
	/// Reapplies the stored blend value to the LUT filter and the sky alphas.
	/// </summary>
	public void OnDayTimeVisualsTweenerUpdate()
	{
		DayTimeCamFilter.BlendAmount = _dayTimeBlendValue;
		SkyBlendAmount = _dayTimeBlendValue;
	}

	private void OnLocalize()
	{
		// Reassigning runs the setter again, so the label is reformatted with the current
		// language's day string.
		_DayNumber = _DayNumber;
	}
	#endregion

	#region Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();

		// Jumps straight to step 2 and runs the night, as if the day's second advance had
		// happened.
		if(Input.GetKeyDown(KeyCode.N)) {
			_TimeOfDay = 2;
			ApplyTimeOfDayChanges();
			StartCoroutine(EndDay());
		}
		if(Input.GetKeyDown(KeyCode.KeypadPlus)) {
			_DayNumber ++;
		}
	}

	public void DebugIncDay()
	{
		_DayNumber++;
	}
	#endregion
}
