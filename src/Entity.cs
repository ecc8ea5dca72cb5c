/*
 * Makes a clickable scene object that owns CAction components under a child container and finds
 * its sprite and collider container by child name on Awake. On Start it wires click, hover and
 * drag callbacks, finds its owning Room, indexes its actions and applies saved use counts from the
 * room's saved data. Removing an action either records zero uses for it or, when nothing
 * meaningful would remain, kills the entity. A kill is deferred as pending while action results
 * are shown outside camp; otherwise the entity asks its room to remove it. It also computes
 * viewport or NGUI anchor points for UI, fades its sprites out before destruction, and can keep a
 * name label shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Entity : TPBehavior
{
	public string Name = "Anonymous";
	public bool AlwaysDisplayLbl = false;
	public Vector2 NameDisplayOffset = new Vector2(0, 10);

	/// <summary>
	/// Child names searched for in Awake; the Visual child must exist, because its SpriteRenderer
	/// is fetched without a null check.
	/// </summary>
	private const string __CACTION_CONTAINER_NAME = "CActions";
	private const string __COLLIDERS_CONTAINER_NAME = "Colliders";
	private const string __SPRITE_RENDERER_NAME = "Visual";

	protected const float __FADE_DURATION = 0.4f;

	public UILabel EntityNameLbl { get; protected set; }
	public SpriteRenderer OptionalRefSpriteRenderer; // For positioning buttons, fades, etc.
	public Sprite OptionalActionResultPopupSprite;

	protected Transform _cActionsContainerTR;
	protected Transform _collidersContainerTR;

	public SpriteRenderer _SpriteRenderer { get; protected set; }

	public Room _OwnerRoom { get; protected set; }

	public bool _PendingKill { get; protected set; } // Entity was waiting for next day to display successful actions results
	/// <summary>
	/// Alpha from 0 to 1, held in a field because SetAlphaToCurrentPercentage is passed as a
	/// per-renderer callback with no extra argument.
	/// </summary>
	protected float _fadePercentage01;
	
	protected AudioSource _additionalAmbientSource;




	protected override void Awake()
	{
		base.Awake();

		_cActionsContainerTR = this.transform.RecursiveFind(__CACTION_CONTAINER_NAME);
		_collidersContainerTR = this.transform.RecursiveFind(__COLLIDERS_CONTAINER_NAME);
		_SpriteRenderer = this.transform.RecursiveFind(__SPRITE_RENDERER_NAME).GetComponent<SpriteRenderer>();
		// The reference renderer falls back to the Visual sprite, and the popup sprite falls back
		// to that renderer's current sprite, so positioning and popups have a source without extra
		// setup.
		if (OptionalRefSpriteRenderer == null)
		{
			OptionalRefSpriteRenderer = _SpriteRenderer;
		}
		if (OptionalActionResultPopupSprite == null)
		{
			OptionalActionResultPopupSprite = OptionalRefSpriteRenderer.sprite;
		}

		_additionalAmbientSource = GetComponent<AudioSource>();
	}

	protected override void Start()
	{
		base.Start();

		Init();
	}

	protected override void Update()
	{
		base.Update();
	}
	
	protected override void OnEnable()
	{
		// DisplayEntityLbl does nothing until InitEntityLbl has created the label, so on the first
		// enable, before Start, nothing shows; Init creates and shows it.
		if (AlwaysDisplayLbl) DisplayEntityLbl(true);

		base.OnEnable();
	}

	protected override void OnDisable()
	{
		if (AlwaysDisplayLbl) DisplayEntityLbl(false);

		base.OnDisable();
	}

	public override void Init()
	{
		// Order matters: LoadPotentialSavedCActionsInfo reads _OwnerRoom._SavedData, so the owner
		// room must be found first.
		_PendingKill = false;
		SetupEventsTriggers();
		_OwnerRoom = this.gameObject.FindInParents<Room>();
		InitCActions();
		LoadPotentialSavedCActionsInfo();
		if (AlwaysDisplayLbl)
		{
			InitEntityLbl();
			DisplayEntityLbl(true);
		}
	}

	protected virtual void SetupEventsTriggers()
	{
		if (_collidersContainerTR == null) return;
		var eventTrigger = _collidersContainerTR.GetComponent<UIEventTrigger>();
		if (eventTrigger == null) return;
		// Each callback is added only if an equal delegate is not already listed, so calling Init
		// again does not stack handlers.
		var onClick = new EventDelegate(OnClick);
		if(!eventTrigger.onClick.Contains(onClick))
		eventTrigger.onClick.Add(onClick);
		var onHoverOver = new EventDelegate(OnHoverOver);
		if(!eventTrigger.onHoverOver.Contains(onHoverOver))
		eventTrigger.onHoverOver.Add(onHoverOver);
		var onHoverOut = new EventDelegate(OnHoverOut);
		if(!eventTrigger.onHoverOut.Contains(onHoverOut))
		eventTrigger.onHoverOut.Add(onHoverOut);
		var onDragOut = new EventDelegate(OnDragOut);
		if(!eventTrigger.onDragOut.Contains(onDragOut))
		eventTrigger.onDragOut.Add(onDragOut);
		var onDragOver = new EventDelegate(OnDragOver);
		if(!eventTrigger.onDragOver.Contains(onDragOver))
		eventTrigger.onDragOver.Add(onDragOver);
	}

	public CAction[] GetActions()
	{
		return _cActionsContainerTR.GetComponents<CAction>();
	}

	public void RemoveCAction(CAction action)
	{
		if (_extendedDebug.Logs)
			TPDebug.Log(string.Format("Removing CAction \"{0}\" (type {1})", action.Name, action.GetType()), this);

		// The id is computed before Destroy, while the action can still be read.
		var actionId = SavedData_Room.GetEntityCActionId(action);
		Destroy(action);
		// Destroy takes effect at the end of the frame, so this list still holds the removed
		// action; e.g. with [A, B], removing A kills the entity when B.IfLastOneDestroyEntity is
		// set, while with [A, B, C] it survives.
		CAction[] actions = GetActions();
		// The entity dies when nothing else would remain. That is either the removed action alone,
		// or the removed action plus one other whose IfLastOneDestroyEntity is set, in either order.
		if (actions == null || actions.Length == 0 || actions.Length == 1 && actions[0] == action || actions.Length == 2 && actions[1] == action && (actions[0].IfLastOneDestroyEntity)
			|| actions.Length == 2 && actions[0] == action && actions[1].IfLastOneDestroyEntity)
		{
			if (_extendedDebug.Logs)
				TPDebug.Log("No more CAction for me, so I became useless! Bye bye cruel world...", this);
			Kill();
		}
		else {
			// Storing zero uses makes LoadPotentialSavedCActionsInfo destroy this action the next
			// time saved data is applied.
			_OwnerRoom._SavedData.UpdateEntityCActionNbUses(actionId, 0);
		}
	}

	public void RemoveAllCActions()
	{
		// Destroyed components stay in GetActions until the frame ends, so each per-action check
		// sees the full list; the final Kill ends the entity whatever those checks decided.
		CAction[] actions = GetActions();
		for (int i = 0; i < actions.Length; i++)
		{
			RemoveCAction(actions[i]);
		}
		Kill();
	}
	
	
	public virtual void InitCActions()
	{
		CAction[] actions = GetActions();
		for (int i = 0; i < actions.Length; ++i)
		{
			if (actions[i] == null)
				continue;
			
			// Index is the action's position in the component order returned by GetActions, nulls
			// included.
			actions[i].Index = i;
		}
	}

	public virtual void LoadPotentialSavedCActionsInfo()
	{
		CAction[] actions = GetActions();
		foreach (var action in actions)
		{
			string entityCActionId = SavedData_Room.GetEntityCActionId(action);
			int loadedNbUses;
			// A saved count of 0 destroys the action, any other count overwrites NbUses, and ids
			// with no saved entry keep their serialized NbUses.
			if (_OwnerRoom._SavedData.EntitiesCActionsNbUses.TryGetValue(entityCActionId, out loadedNbUses))
			{
				if (loadedNbUses == 0)
				{
					Destroy(action);
				}
				else {
					action.NbUses = loadedNbUses;
				}
			}
		}
		
	}


	public virtual void Kill()
	{
		// While results are being displayed outside camp, the entity is only flagged and made
		// unclickable; the room is not asked to remove it here.
		if (TPSingleton<EffectsLog>.Get()._DisplayingActionResultOutsideCamp)
		{
			_PendingKill = true;
			_collidersContainerTR.gameObject.SetActive(false);
		}
		else {
			_OwnerRoom.RemoveEntity(this);
			_collidersContainerTR.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Coroutine that sets the sprites opaque, then lowers alpha linearly each frame over
	/// __FADE_DURATION and destroys the GameObject when time runs out; e.g. 0.1 s elapsed gives
	/// alpha 1 - 0.1/0.4 = 0.75.
	/// </summary>
	public virtual IEnumerator FadeOutAndDestroy()
	{
		float t = 0.0f;
		_fadePercentage01 = 1;

		RegisterSubComponents<SpriteRenderer>(false);
		DoToAllSubComponents<SpriteRenderer>(SetAlphaToCurrentPercentage);

		while (t < __FADE_DURATION)
		{
			t += Time.deltaTime;
			_fadePercentage01 = Mathf.Clamp01(1 - t / __FADE_DURATION);
			DoToAllSubComponents<SpriteRenderer>(SetAlphaToCurrentPercentage);
			yield return null;
		}
		Destroy(this.gameObject);
	}
	private void SetAlphaToCurrentPercentage(SpriteRenderer r)
	{
		r.color = new Color(r.color.r, r.color.g, r.color.b, _fadePercentage01);
	}

	public virtual Vector2 GetCenter()
	{
		// Raises the position by half the sprite's height above its pivot; e.g. with pivot y 0 and
		// height 2 the point is 1 unit up, mid-sprite. The viewport z is dropped by the Vector2
		// conversion.
		return Camera.main.WorldToViewportPoint(this.OptionalRefSpriteRenderer.transform.position + new Vector3(0, this.OptionalRefSpriteRenderer.renderer.bounds.size.y * (1f - this.OptionalRefSpriteRenderer.sprite.GetSpritePivot().y) * 0.5f, 0));
	}

	public virtual Vector2 GetTop(bool nguiSpace = false, bool addDisplayOffset = false)
	{
		// Same offset without the halving, giving the sprite's top edge.
		Vector2 result = Camera.main.WorldToViewportPoint(this.OptionalRefSpriteRenderer.transform.position + new Vector3(0, this.OptionalRefSpriteRenderer.renderer.bounds.size.y * (1f - this.OptionalRefSpriteRenderer.sprite.GetSpritePivot().y), 0));
		if (nguiSpace)
		{
			result = TPSingleton<Logic>.Get().ViewportToNGUISpace(result);
		}
		if (addDisplayOffset)
		{
			// Added after any NGUI conversion, so the offset is in whichever space the result ends
			// up in.
			result += NameDisplayOffset;
		}

		return result;
	}
	public static Vector2 GetSpriteTop(SpriteRenderer spriteRenderer, bool nguiSpace = false)
	{
		// Static form of the top-edge computation for any renderer, with no display offset.
		Vector2 result = Camera.main.WorldToViewportPoint(spriteRenderer.transform.position + new Vector3(0, spriteRenderer.renderer.bounds.size.y * (1f - spriteRenderer.sprite.GetSpritePivot().y), 0));
		if (nguiSpace)
		{
			result = TPSingleton<Logic>.Get().ViewportToNGUISpace(result);
		}
		return result;
	}

	[System.Serializable]
	public class EntityDebug
	{
	}




	/// <summary>
	/// Localized from the GameObject's name, not from the Name field.
	/// </summary>
	public virtual string _Name { get { return Localization.Get("Entity_Name_" + this.name); } }
	#region Events Triggers
	public virtual void OnClick()
	{
		// Clicks are ignored while time advances or results are shown outside camp; otherwise the
		// hover highlight is cleared before the actions popup opens.
		if (TPSingleton<DayManager>.Get()._AdvancingTime || TPSingleton<EffectsLog>.Get()._DisplayingActionResultOutsideCamp)
			return;

		if (_extendedDebug.Logs)
			TPDebug.Log("Clicked", this);

		TPSingleton<EntityHighligther>.Get().Hover(this, false);
		TPSingleton<Logic>.Get().CActionsPopup.Display(this);
	}

	public virtual void OnDragOut()
	{
		TPDebug.Log("OnDragOut", this);
		OnHoverOut();
	}

	public virtual void OnDragOver()
	{
		OnHoverOver();
	}

	public virtual void OnHoverOver()
	{
		OnHover(true);
	}

	public virtual void OnHoverOut()
	{
		OnHover(false);
	}

	/// <summary>
	/// Hover and drag callbacks all end here; dragging out counts as hovering out and dragging over
	/// as hovering over.
	/// </summary>
	public virtual void OnHover(bool isOver)
	{
	}

	public virtual void OnEntityFlagValueChanged(bool flagVal)
	{
		// Override me!
	}
	#endregion

	#region Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();

	}
	#endregion




	#region Entity Label
	public virtual void InitEntityLbl()
	{
		// The label is created once under the highlighter's shared label parent, and its
		// FollowEntity tracks this entity.
		if (EntityNameLbl == null)
		{
			EntityNameLbl = NGUITools.AddChild(TPSingleton<Logic>.Get().EntityHoverHighlighter.CampEntitiesLblGO, TPSingleton<Logic>.Get().EntityHoverHighlighter.CampEntitiesLblPrefab).GetComponent<UILabel>();
			EntityNameLbl.gameObject.name = _Name + "Lbl";
			EntityNameLbl.GetComponent<FollowEntity>().Target = this;

			RefreshEntityLbl();
		}
	}

	public virtual void DisplayEntityLbl(bool mustDisplay)
	{
		if (EntityNameLbl != null)
		{
			// The text is refreshed before each show or hide, so a changed _Name is picked up.
			RefreshEntityLbl();
			EntityNameLbl.gameObject.SetActive(mustDisplay);
		}
	}

	public virtual void RefreshEntityLbl()
	{
		if (EntityNameLbl != null)
		EntityNameLbl.text = _Name;
	}
	#endregion
}
