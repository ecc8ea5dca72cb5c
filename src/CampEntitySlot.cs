/*
 * Represents a slot on a camp entity that can hold one character and reacts to hover, drag and
 * click. In Awake it registers with the CampEntitiesSlotsManager singleton, hides its arrow,
 * clears its character and applies the normal halo look. OnEnable then shows the arrow only for
 * matching tutorial quests. Hover, drag and click handlers read the manager's picking state to
 * decide whether to change visuals, refresh the owner's HUD or open the actions popup. The
 * remaining getters turn inspector values into placement data for the assigned character: pose,
 * direction, scale, z position, masking layer, id and display name.
 */
using UnityEngine;
using System;

public class CampEntitySlot : TPBehavior
{
	[System.Serializable]
	public struct S_Impact
	{
		public string Name;
		public E_Impact Impact;

		public S_Impact(string name, E_Impact impact = E_Impact.None)
		{
			Name = name;
			Impact = impact;
		}
	}

	public enum E_Impact : int
	{
		Negative = -1,
		None = 0,
		Positive = 1
	}
	
	/// <summary>
	/// OnEnable shows the arrow only when the current quest is a tutorial and its id appears in
	/// this array.
	/// </summary>
	[SerializeField] protected string[] _activateArrowOnQuestIds;

	#region States Impacts
	/// <summary>
	/// By default lists five states, each with no impact; the inspector can override this.
	/// </summary>
	[SerializeField] protected S_Impact[] _impactOnStates = new S_Impact[]
	{
		new S_Impact("Hunger"),
		new S_Impact("Fatigue"),
		new S_Impact("Sickness"),
		new S_Impact("Injury"),
		new S_Impact("Depression"),
	};
	public S_Impact[] _ImpactOnStates { get { return _impactOnStates; } }
	#endregion States Impacts
	
	#region Skills Impacts
	[SerializeField] protected S_Impact[] _impactOnSkills;
	public S_Impact[] _ImpactOnSkills { get { return _impactOnSkills; } }
	#endregion Skills Impacts
	
	#region Vector3 Parameters

    public string Name = "Placeholder Name";
        [SerializeField] protected string _locId = string.Empty;
    [SerializeField]
    protected Vector2 _nameDisplayOffset = new Vector2(0.0f, 50.0f);

    /// <summary>
    /// The normal and hover halo values are swapped in by Awake and the OnHover overloads.
    /// </summary>
    [SerializeField] protected Vector3  _haloScaleNormal          = new Vector3(1.0f, 0.5f, 1.0f);
	[SerializeField] protected Vector3  _haloScaleOnHover         = new Vector3(1.5f, 0.75f, 1.0f);
	#endregion Vector3 Parameters

	#region Color Parameters
	[SerializeField] protected Color    _haloColorNormal          = new Color(1.0f, 1.0f, 1.0f, 0.5f);
	[SerializeField] protected Color    _haloColorOnHover         = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	[SerializeField] protected Color    _circleColorNormal        = new Color(1.0f, 1.0f, 1.0f, 0.5f);
	[SerializeField] protected Color    _circleColorOnHover       = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	#endregion Color Parameters

	#region Wrapped types Parameters
	[SerializeField] protected float    _characterScale               = 1.0f;
	#endregion Wrapped typesParameters

	#region Enum Parameters

	/// <summary>
	/// Compared with the owner's reference sprite sortingOrder in _CharacterZPos.
	/// </summary>
	[SerializeField] protected int _contentDisplayLayer;
	[SerializeField] protected E_CharacterPose      _characterPose                = E_CharacterPose.Standing;
	[SerializeField] protected E_CharacterDirection _characterDirection           = E_CharacterDirection.Left;

	[SerializeField] protected E_MaskingType _maskingType;
	#endregion Enum Parameters

	#region Sprites Parameters
	[SerializeField] protected SpriteRenderer _iconRenderer;
	[SerializeField] protected SpriteRenderer _haloRenderer;

	[SerializeField] protected SpriteRenderer _circleRenderer;
	#endregion Sprites Parameters

	protected CharacterEntity                 _assignedCharacter    = null;
	protected SpriteRenderer                  _spriteRenderer       = null;
	protected SpriteRenderer                  _arrowRenderer        = null;
	public CampEntity OwnerEntity { get; set; }
	
	protected override void Awake()
	{
		base.Awake();
		_spriteRenderer = GetComponent<SpriteRenderer>();
		// Requires a child named "Arrow" with a SpriteRenderer. The arrow starts hidden until
		// OnEnable decides whether to show it.
		_arrowRenderer = _transform.FindChild("Arrow").GetComponent<SpriteRenderer>();
		_arrowRenderer.enabled = false;
		
		TPSingleton<CampEntitiesSlotsManager>.Get().AddSlot(this);
		// Goes through the setter so the owner entity is told the slot starts empty.
		AssignedCharacter = null;
		
		_haloRenderer.transform.localScale = _haloScaleNormal;
		_haloRenderer.color = _haloColorNormal;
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
		
		// Array.Find returns null when no id matches, which sends the arrow to hidden.
		if(TPSingleton<QuestManager>.Get()._IsCurrentQuestTuto
		&& Array.Find(_activateArrowOnQuestIds, id => id == TPSingleton<QuestManager>.Get()._CurrentQuestId) != null)
		{
			DisplayArrow(true);
		}
		else
		{
			DisplayArrow(false);
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	public CharacterEntity AssignedCharacter
	{
		get { return _assignedCharacter; }
		set 
		{
			// A character cannot replace another directly; the slot must be cleared to null first.
			// A rejected set returns before the owner is notified, while every accepted set,
			// including null over null, calls OnCharacterAssigned, so OwnerEntity must already be
			// set.
			if(_assignedCharacter != null && value != null) return;
			_assignedCharacter = value;
			OwnerEntity.OnCharacterAssigned(_assignedCharacter);
		}
	}
	
	public Vector2 GetTop(bool nguiSpace = false, bool addDisplayOffset = false)
	{
		// Adds the part of the sprite height above its pivot to find the top edge, then converts
		// it to viewport space. Example: height 2 and pivot y 0.5 give a point 1 unit above the
		// transform.
		Vector3 topToViewport = Camera.main.WorldToViewportPoint(_spriteRenderer.transform.position + new Vector3(0.0f, _spriteRenderer.bounds.size.y * (1.0f - TPHelpers.GetSpritePivot(_spriteRenderer.sprite).y), 0.0f));
		Vector2 r = nguiSpace ?
		TPSingleton<Logic>.Get().ViewportToNGUISpace(topToViewport) :
		(Vector2)topToViewport;
		
		// The offset is added after conversion, so it applies in whichever space was chosen.
		if(addDisplayOffset) r += _nameDisplayOffset;
		return r;
	}
    
    
    public int ContentDisplayLayer { get { return _contentDisplayLayer; } }
    
    public void Enable(bool enable)
    {
		_spriteRenderer.enabled = enable;
		_haloRenderer.enabled = enable;
		_circleRenderer.enabled = enable;
		
		// Also disables the collider and this component, so the slot stops receiving input and
		// Update calls.
		this.collider2D.enabled = enable;
		this.enabled = enable;
    }
    
    public E_CharacterPose       _CharacterPose      { get { return _characterPose;      } }
    public E_CharacterDirection  _CharacterDirection { get { return _characterDirection; } }
    /// <summary>
    /// Spreads the single inspector value over all three axes.
    /// </summary>
    public Vector3 _CharacterScale                   { get { return new Vector3(_characterScale, _characterScale, _characterScale); } }
	/// <summary>
	/// Example: layer 5 against an owner sortingOrder of 3 gives -0.075 * 2 = -0.15.
	/// </summary>
	public float   _CharacterZPos                    { get { return -0.075f * (ContentDisplayLayer - OwnerEntity.OptionalRefSpriteRenderer.sortingOrder); } }
    
    public E_MaskingType _MaskingType { get { return _maskingType; } }
    public int           _MaskingLayer
    {
        get 
        { 
			// Returns -1 when the slot is empty or the masking type is neither FullMask nor
			// MaskBlocker.
			if(_assignedCharacter != null) 
			{
				if(_MaskingType == E_MaskingType.FullMask)
				{
					return Constants.__LAYER_LUT_MASK_FULL;
				}
				else if(_MaskingType == E_MaskingType.MaskBlocker)
				{
					return Constants.__LAYER_LUT_MASK_BLOCKER;
				}
			}
			return -1; 
        }
    }
    

	public string _Id
	{
		// Builds "ownerName|index" from the slot's position in the owner's Slots list; FindIndex
		// yields -1 if the slot is not listed.
		get { return string.Format("{0}|{1}", OwnerEntity.name, OwnerEntity.Slots.FindIndex(slot => slot == this)); }
	}

	public string _Name
	{
		// Falls back to the owner's action name when no localization id is set.
		get { return string.IsNullOrEmpty(_locId) ? OwnerEntity._ActionName : Localization.Get(_locId); }
	}
    
    
    public void DisplayArrow(bool display)
    {
        if(_arrowRenderer != null)
        {
            _arrowRenderer.enabled = display;
        }
    }


	public void OnHoverOver()
	{
		OnHover(true);
	}

	public void OnHoverOut()
	{
		OnHover(false);
	}

	public void OnHover(bool isOver)
	{
		// Hovering in does nothing unless a character is being picked, and nothing while that
		// character is simulating a drag. Hovering out always resets the visuals.
		if(TPSingleton<CampEntitiesSlotsManager>.Get()._SlotPickingCharacter == null && isOver)
		{
			return;
		}

		if(TPSingleton<CampEntitiesSlotsManager>.Get()._SlotPickingCharacter != null && TPSingleton<CampEntitiesSlotsManager>.Get()._SlotPickingCharacter.SimulateDrag && isOver)
		{
			return;
		}

		if(isOver)
		{
			TPSingleton<EntityHighligther>.Get().HoverCampEntitySlot(this);

			_haloRenderer.transform.localScale = _haloScaleOnHover;
			_haloRenderer.color = _haloColorOnHover;
			_circleRenderer.color = _circleColorOnHover;
		}
		else
		{
			TPSingleton<EntityHighligther>.Get().HoverCampEntitySlot(null);

			_haloRenderer.transform.localScale = _haloScaleNormal;
			_haloRenderer.color = _haloColorNormal;
			_circleRenderer.color = _circleColorNormal;
		}
		
		// While a character is being picked, the owner's HUD info for the dragged character is
		// refreshed on both enter and exit.
		if(TPSingleton<CampEntitiesSlotsManager>.Get()._SlotPickingCharacter != null)
		{
			OwnerEntity.ForceHUDSlotsDraggedCharInfoRefresh();
		}
	}
	
	/// <summary>
	/// With force, hovering in during a simulated drag still gets through. It highlights the slot
	/// but leaves the halo and circle unchanged, and passes force on to the HUD refresh. Hovering
	/// out behaves like the single-argument overload.
	/// </summary>
	public void OnHover(bool isOver, bool force)
	{
		if(TPSingleton<CampEntitiesSlotsManager>.Get()._SlotPickingCharacter == null && isOver)
		{
			return;
		}

		if(TPSingleton<CampEntitiesSlotsManager>.Get()._SlotPickingCharacter != null && TPSingleton<CampEntitiesSlotsManager>.Get()._SlotPickingCharacter.SimulateDrag && isOver && !force)
		{
			return;
		}
		
		if(isOver)
		{
			TPSingleton<EntityHighligther>.Get().HoverCampEntitySlot(this);

			if(!force)
			{   
				_haloRenderer.transform.localScale = _haloScaleOnHover;
				_haloRenderer.color = _haloColorOnHover;
				_circleRenderer.color = _circleColorOnHover;
			}
		}
		else
		{
			TPSingleton<EntityHighligther>.Get().HoverCampEntitySlot(null);

			_haloRenderer.transform.localScale = _haloScaleNormal;
			_haloRenderer.color = _haloColorNormal;
			_circleRenderer.color = _circleColorNormal;
		}
		
		if(TPSingleton<CampEntitiesSlotsManager>.Get()._SlotPickingCharacter != null)
		{
			if(isOver)
			{
				OwnerEntity.ForceHUDSlotsDraggedCharInfoRefresh(force);
			}
			else
			{
				OwnerEntity.ForceHUDSlotsDraggedCharInfoRefresh();
			}
		}
	}
	
	/// <summary>
	/// Drag events go through the hover handlers, so the same picking rules apply.
	/// </summary>
	public void OnDragOver()
	{
		if(_extendedDebug.Logs) TPDebug.Log("OnDragOver", this);
		OnHoverOver();
	}
	
	public void OnDragOut()
	{
		if(_extendedDebug.Logs) TPDebug.Log("OnDragOut", this);
		OnHoverOut();
	}
	
	public void OnClick()
	{
		if(_extendedDebug.Logs) TPDebug.Log("OnClick", this);

		// A click during a simulated drag first resets this slot's hover visuals.
		if(TPSingleton<CampEntitiesSlotsManager>.Get()._SlotPickingCharacter != null && TPSingleton<CampEntitiesSlotsManager>.Get()._SlotPickingCharacter.SimulateDrag)
		{
			OnHoverOut();
		}
		
		// In picking mode the click ends the simulated drag and returns before the popup; this
		// branch assumes a picking character exists. Outside picking mode the actions popup opens
		// for this slot.
		if(TPSingleton<CampEntitiesSlotsManager>.Get()._SlotPickingMode)
		{
			TPSingleton<CampEntitiesSlotsManager>.Get()._SlotPickingCharacter.SimulateDrag = false;
			OnHoverOut();
			return;
		}
		
		TPSingleton<Logic>.Get().CActionsPopup.Display(this);
	}

	public void OnDragStart()
	{
		if(_extendedDebug.Logs) TPDebug.Log("OnDragStart", this);
		// Starting a drag is handled exactly like a click.
		OnClick();
	}

	public CAction[] GetAvailableCharactersCActions()
	{
		CAction[] matchingCharactersCActions = null;
		return matchingCharactersCActions;
	}

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}

	[System.Serializable]
	public class CampEntityDebug
	{
		public CampEntityDebug()
		{
			
		}
	}
}
