/*
 * Shows hover labels for entities and camp slots, and runs the selection transition that fades in
 * a darkening overlay behind one chosen entity. Select and the AnimatedBlur coroutine share one
 * toggle. With nothing selected, they move the target onto the selected-entity layer and tween
 * _currentOverlayAlpha up. With a selection active, they tween it back to zero, and the completion
 * callback restores the layer and clears the selection. While a selection exists, Hover ignores
 * new targets unless forced. HideHover temporarily blanks the name label and character panel
 * without forgetting the hovered entity, so showing it again redisplays them.
 */
using UnityEngine;
using System.Collections;

public class EntityHighligther : TPSingleton<EntityHighligther>
{
	public Blur Blur;
	public UILabel EntityNameLbl;
	[SerializeField] protected GameObject _characterHoverContainerGO;
	[SerializeField] protected FollowEntity _characterHoverFollowEntity;
	[SerializeField] protected UISprite _characterHoverBgSprt;
	[SerializeField] protected UIGrid _characterHoverGrid;
	[SerializeField] protected GameObject _characterLevelUpNotifGO;
	public SpriteRenderer SelectedEntityOverlay;
	public GameObject CampEntitiesLblGO;
	public GameObject CampEntitiesLblPrefab;
	
	/// <summary>
	/// Set when a selection starts and cleared only when a backward tween completes; while
	/// non-null, the next Select or AnimatedBlur runs backwards and unforced Hover calls are
	/// ignored.
	/// </summary>
	private Entity _selectedTarget;
	/// <summary>
	/// Direction of the tween in flight; the completion callbacks read it to decide whether to undo
	/// the selection.
	/// </summary>
	private bool _isGoingBackwards;
	private Holoville.HOTween.Tweener _blurTweener;
	private Holoville.HOTween.Tweener _overlayTweener;
	
	public float SelectedTransitionDuration = 0.5f;
	public float SelectedEndBlurSize = 2f;
	public int StandardEntityFontSize = 22;
	public int CharacterEntityFontSize = 18;
	[Range(0f, 255f)]
	public float _overlayAlphaTarget = 100f;
	/// <summary>
	/// HOTween drives this property by the string "_currentOverlayAlpha" in Select and
	/// AnimatedBlur, so renaming it silently breaks both tweens.
	/// </summary>
	public float _currentOverlayAlpha
	{
		get;
		set;
	}
	
	public Entity _hoveredTarget
	{
		get;
		protected set;
	}
	
	public CampEntitySlot _HoveredCampEntitySlot
	{
		get;
		protected set;
	}

	/// <summary>
	/// Looked up once in Awake, so the panel only ever shows the gauges found then.
	/// </summary>
	protected CharacterStateGauge[] _characterHoverStateGauges;

	/// <summary>
	/// While true, Hover still records the target but draws nothing.
	/// </summary>
	protected bool _hideHover;
	/// <summary>
	/// Raised by OnAnimatedBlurTweenFinished and polled by the AnimatedBlur coroutine.
	/// </summary>
	protected bool _animatedBlurFinished;
	
	protected FollowEntity _entityNameLblFollowEntity;
	
	[SerializeField] protected UILabel _campSlotNameLbl;
	protected FollowCampSlot _campSlotNameLblFollow;
	
	public EntityHighligtherDebug CustomDebug;
	
	
	#region Init
	protected override void Awake()
	{
		base.Awake();
		_characterHoverStateGauges = _characterHoverContainerGO.GetComponentsInChildren<CharacterStateGauge>();
		_campSlotNameLblFollow = _campSlotNameLbl.GetComponent<FollowCampSlot>();
		_entityNameLblFollowEntity = EntityNameLbl.GetComponent<FollowEntity>();
	}
	
	protected override void Start()
	{
		base.Start();
		// Clears both hover labels and starts with the overlay hidden at alpha 0, matching the
		// state after a finished deselection.
		Hover(null);
		HoverCampEntitySlot(null);
		Blur.enabled = false;
		SelectedEntityOverlay.enabled = false;
		_currentOverlayAlpha = 0f;
	}
	#endregion
	
	#region Functions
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
	
	
	public void Select(Entity target)
	{
		// Running tweens are forced to their end before a new one is created, so two tweens never
		// write _currentOverlayAlpha at once.
		if (_blurTweener != null && !_blurTweener.isComplete)
		{
			_blurTweener.Complete();
		}

		if (_overlayTweener != null && !_overlayTweener.isComplete)
		{
			_overlayTweener.Complete();
		}

		// With a selection active, this call deselects, and target is ignored.
		if (_selectedTarget != null)
		{
			_isGoingBackwards = true;
		}
		else
		{
			// With nothing selected, a null target does nothing.
			if (target == null)
			{
				return;
			}

			_selectedTarget = target;
			// The same camp-slot and LUT-mask list is passed when the callbacks move the object
			// back to the default layer, so the two calls must be kept in step.
			TPHelpers.SetLayerRecursively(target.gameObject, Constants.__LAYER_ENTITY_SELECTED, new System.Collections.Generic.List<int>() { Constants.__LAYER_CAMP_SLOTS, Constants.__LAYER_LUT_MASK });
			SelectedEntityOverlay.enabled = true;
			_isGoingBackwards = false;
		}
		
		// Manual camera scrolling is enabled on the way back and disabled while an entity is
		// selected.
		TPSingleton<ParallaxScrollingCam>.Get(false).EnableManualScrolling(_isGoingBackwards, false);
		// Tweens the overlay alpha from its current value to _overlayAlphaTarget, or to 0 when
		// going backwards, with sine easing. Each step pushes the alpha to the sprite, and
		// OnBlurTweenFinished runs at the end.
		_overlayTweener = Holoville.HOTween.HOTween.To(this, SelectedTransitionDuration, new Holoville.HOTween.TweenParms().Prop("_currentOverlayAlpha", _isGoingBackwards ? 0f : _overlayAlphaTarget).Ease(Holoville.HOTween.EaseType.EaseInOutSine).OnUpdate(OnOverlayTweenUpdate).OnComplete(OnBlurTweenFinished));
	}
	
	
	/// <summary>
	/// Coroutine form of Select with a caller-chosen duration that yields until the tween ends. Its
	/// callback does not clear the hover label or re-enable the camp HUD.
	/// </summary>
	public IEnumerator AnimatedBlur(Entity target, float duration)
	{
		if (_blurTweener != null && !_blurTweener.isComplete)
		{
			_blurTweener.Complete();
		}

		if (_overlayTweener != null && !_overlayTweener.isComplete)
		{
			_overlayTweener.Complete();
		}

		if (_selectedTarget != null)
		{
			_isGoingBackwards = true;
		}
		else if (target != null)
		{
			_selectedTarget = target;
			TPHelpers.SetLayerRecursively(target.gameObject, Constants.__LAYER_ENTITY_SELECTED, new System.Collections.Generic.List<int>() { Constants.__LAYER_CAMP_SLOTS, Constants.__LAYER_LUT_MASK });
			SelectedEntityOverlay.enabled = true;
			_isGoingBackwards = false;
		}
		
		// Reset before starting the tween so the wait loop cannot exit on a flag left over from an
		// earlier run.
		_animatedBlurFinished = false;
		_overlayTweener = Holoville.HOTween.HOTween.To(this, duration, new Holoville.HOTween.TweenParms().Prop("_currentOverlayAlpha", _isGoingBackwards ? 0f : _overlayAlphaTarget).Ease(Holoville.HOTween.EaseType.EaseInOutSine).OnUpdate(OnOverlayTweenUpdate).OnComplete(OnAnimatedBlurTweenFinished));
		
		// Yields once per frame until the tween callback raises the flag; a caller yielding on
		// this coroutine resumes only after that.
		while (!_animatedBlurFinished)
		{
			yield return null;
		}
		
		yield break;
	}
	
	
	/// <summary>
	/// The force flag lets OnBlurTweenFinished clear the hover while _selectedTarget is still set,
	/// since it calls Hover(null, true) before nulling it.
	/// </summary>
	public void Hover(Entity target, bool force = false)
	{
		if (_selectedTarget != null && !force)
		{
			return;
		}

		// Stored even while hidden so HideHover(false) can redisplay this target.
		_hoveredTarget = target;
		
		if (_hideHover == false)
		{
			DisplayEntityName(target);
			DisplayEntityAdditionalInfo(target);
		}
	}

	
	private void DisplayEntityName(Entity entity)
	{
		if (entity != null)
		{
			// If the label has a FollowEntity component, it tracks the entity; otherwise it is
			// placed once at the entity's top and does not follow later moves.
			if (_entityNameLblFollowEntity != null)
			{
				_entityNameLblFollowEntity.Target = entity;
			}
			else
			{
				EntityNameLbl.transform.localPosition = entity.GetTop(true, true);
			}
			
			CharacterEntity asCharacterEntity = entity as CharacterEntity;
			if (asCharacterEntity != null)
			{
				EntityNameLbl.fontSize = CharacterEntityFontSize;
			}
			else
			{
				EntityNameLbl.fontSize = StandardEntityFontSize;
			}
			EntityNameLbl.text = entity._Name;
			CampEntity asCampEntity = entity as CampEntity;
			if (asCampEntity != null && asCampEntity.UsesConditionSystem)
			{
				// For example, a Condition of 73.6 appends " (74%)" to the name.
				EntityNameLbl.text = EntityNameLbl.text + string.Format(" ({0}%)", Mathf.RoundToInt(asCampEntity.Condition));
			}
			
			// Camp entities show their own label through DisplayEntityLbl(true); the shared label
			// is activated only for other entities.
			if (asCampEntity != null)
			{
				asCampEntity.DisplayEntityLbl(true);
			}
			else
			{
				EntityNameLbl.gameObject.SetActive(true);
			}
		}
		else
		{
			// When clearing, a selected camp entity that has assigned characters also hides its
			// own label.
			if (_selectedTarget != null && _selectedTarget is CampEntity && (_selectedTarget as CampEntity)._HasAssignedCharacters)
			{
				(_selectedTarget as CampEntity).DisplayEntityLbl(false);
			}
			EntityNameLbl.gameObject.SetActive(false);
		}
	}
	
	
	private void DisplayEntityAdditionalInfo(Entity entity)
	{
		// Only characters have this panel, so any other entity hides it too.
		if (!(entity is CharacterEntity))
		{
			_characterHoverGrid.enabled = false;
			_characterHoverContainerGO.SetActive(false);
		}
		else
		{
			// Counts the gauges left visible; gauges reading exactly 0 are hidden and not counted.
			int itemCount = 0;
			
			CharacterEntity asCharacterEntity = entity as CharacterEntity;
			if (asCharacterEntity != null)
			{
				for (int i = 0; i < _characterHoverStateGauges.Length; i++)
				{
					if (_characterHoverStateGauges[i] != null)
					{
						_characterHoverStateGauges[i].Init(asCharacterEntity);
					}
					if (_characterHoverStateGauges[i].ValueAsPercentage01 == 0)
					{
						_characterHoverStateGauges[i].gameObject.SetActive(false);
						continue;
					}
					else
					{
						_characterHoverStateGauges[i].gameObject.SetActive(true);
						itemCount++;
					}
				}
				
				_characterHoverFollowEntity.Target = entity;
				_characterHoverGrid.enabled = true;
				// Background height is 32, plus 20 padding if any gauge shows or 10 if none, plus
				// 20 per gauge; 3 gauges give 32 + 20 + 60 = 112, and none gives 42.
				_characterHoverBgSprt.height = 32 + ((itemCount != 0) ? 20 : 10) + 20 * itemCount;
				// The level-up notice shows only when the character has skill points to
				// distribute.
				_characterLevelUpNotifGO.SetActive(asCharacterEntity._SkillPointsToDistribute > 0);
				
				_characterHoverContainerGO.SetActive(true);
			}
		}
	}
	
	
	public void HideHover(bool hide, bool dontHideSlotsInfo = false)
	{
		// Returns when the state is unchanged, so repeated calls don't toggle HUD info again.
		if (_hideHover == hide)
		{
			return;
		}
		_hideHover = hide;
		if (_hideHover)
		{
			// Hiding clears the label and panel, then calls DisplayHudInfo(true) on the hovered
			// camp entity, or on the owner of a hovered character's current slot; unhiding
			// redisplays and passes false.
			if (_hoveredTarget != null)
			{
				DisplayEntityName(null);
				DisplayEntityAdditionalInfo(null);
				if ((_hoveredTarget as CampEntity) != null)
				{
					(_hoveredTarget as CampEntity).DisplayHudInfo(true);
				}
				else if ((_hoveredTarget as CharacterEntity) != null)
				{
					(_hoveredTarget as CharacterEntity).CurrentSlot.OwnerEntity.DisplayHudInfo(true);
				}
			}
		}
		else if (_hoveredTarget != null)
		{
			DisplayEntityName(_hoveredTarget);
			DisplayEntityAdditionalInfo(_hoveredTarget);
			if ((_hoveredTarget as CampEntity) != null)
			{
				(_hoveredTarget as CampEntity).DisplayHudInfo(false);
			}
			else if ((_hoveredTarget as CharacterEntity) != null)
			{
				(_hoveredTarget as CharacterEntity).CurrentSlot.OwnerEntity.DisplayHudInfo(false);
			}
		}
	}
	
	
	public void HoverCampEntitySlot(CampEntitySlot target)
	{
		if (target == null)
		{
			_campSlotNameLbl.gameObject.SetActive(false);
		}
		else
		{
			_campSlotNameLbl.text = target._Name;
			_campSlotNameLblFollow.Target = target;
			_campSlotNameLbl.gameObject.SetActive(true);
		}
		// Recorded even when null, so _HoveredCampEntitySlot always matches the last call.
		_HoveredCampEntitySlot = target;
	}
	#endregion
	
	#region Callbacks
	private void OnBlurTweenFinished()
	{
		// Only a backward finish does anything; a forward finish leaves the selection, layer and
		// overlay in place.
		if (_isGoingBackwards)
		{
			if (_selectedTarget != null)
			{
				TPHelpers.SetLayerRecursively(_selectedTarget.gameObject, Constants.__LAYER_DEFAULT, new System.Collections.Generic.List<int>() { Constants.__LAYER_CAMP_SLOTS, Constants.__LAYER_LUT_MASK });
			}
			Blur.enabled = false;
			SelectedEntityOverlay.enabled = false;
			// Forced, because _selectedTarget is still set at this point and an unforced Hover
			// would be ignored.
			Hover(null, true);
			if (_selectedTarget.name == "GatheringToolsEntity")
			{
				TPSingleton<Logic>.Get(false).EnableCampHUD(true);
			}
			_selectedTarget = null;
		}
	}
	
	
	private void OnOverlayTweenUpdate()
	{
		if (SelectedEntityOverlay != null)
		{
			// Keeps the sprite's RGB and maps the 0–255 tween value to Unity's 0–1 alpha.
			SelectedEntityOverlay.color = new Color(SelectedEntityOverlay.color.r, SelectedEntityOverlay.color.g, SelectedEntityOverlay.color.b, _currentOverlayAlpha / 255f);
		}
	}

	
	private void OnAnimatedBlurTweenFinished()
	{
		if (_isGoingBackwards)
		{
			if (_selectedTarget != null)
			{
				TPHelpers.SetLayerRecursively(_selectedTarget.gameObject, Constants.__LAYER_DEFAULT, new System.Collections.Generic.List<int>() { Constants.__LAYER_CAMP_SLOTS, Constants.__LAYER_LUT_MASK });
			}
			Blur.enabled = false;
			SelectedEntityOverlay.enabled = false;
			_selectedTarget = null;
		}
		// Raised on every finish, forward or backward, which ends the AnimatedBlur wait loop.
		_animatedBlurFinished = true;
	}
	#endregion
	
	#region Utilities
	protected override void DebugInputs()
	{
		base.DebugInputs ();
	}
	#endregion

	#region Callbacks
	void OnLocalize()
	{
		// Rebuilds all entity labels in the camp room, but only when Logic and its camp room
		// exist.
		if (TPSingleton<Logic>.Get(false) != null && TPSingleton<Logic>.Get(false).CampRoom != null)
			TPSingleton<Logic>.Get(false).CampRoom.RefreshAllEntitiesLabel();
	}
	#endregion
	
	#region Classes
	[System.Serializable]
	public class EntityHighligtherDebug
	{

	}
	#endregion
}
