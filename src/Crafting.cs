using UnityEngine;

/// <summary>
/// Holds research progress through the tiers, per-item craft progress and the radio count,
/// mirroring each change into the SavedData_Craft object so saving picks it up.
/// </summary>
public class Crafting : TPSingleton<Crafting>
{
	#region Public variables
	public CraftingDebug CustomDebug;
	#endregion

	#region Properties
	public int _CurrentResearchIndex
	{
		get
		{
			return _currentResearchIndex;
		}
		// Every setter here writes through to _SavedData; when _SavedData is null only the field
		// changes.
		protected set
		{
			_currentResearchIndex = value;
			if (_SavedData != null)
				_SavedData.CurrentResearchIndex = _currentResearchIndex;
		}
	}
	public float _CurrentResearchValue
	{
		get
		{
			return _currentResearchValue;
		}
		protected set
		{
			_currentResearchValue = value;
			if (_SavedData != null)
				_SavedData.CurrentResearchValue = _currentResearchValue;
		}
	}
	public float _CurrentResearchNeededValue
	{
		get
		{
			if( _CurrentResearchIndex >= DataLookup._craftableItems.Length )
				return 0.0f;
			else
				return DataLookup._craftableItems[_CurrentResearchIndex]._ResearchDifficulty;
		}
	}
	public float _CurrentResearchValuePercentage
	{
		get
		{
			// Once research is complete there is no tier left to index, and it reads as done.
			if( _IsResearchComplete )
				return 100.0f;
			return (_CurrentResearchValue / DataLookup._craftableItems[_CurrentResearchIndex]._ResearchDifficulty) * 100.0f;
		}
	}
	public int CurrentlySelectedCraftableElementIndex
	{
		get
		{
			return _currentlySelectedCraftableElementIndex;
		}
		set
		{
			// Allows -1 for "nothing selected" and also the array length itself; with 5 items the
			// accepted range is -1 to 5.
			_currentlySelectedCraftableElementIndex = Mathf.Clamp(value, -1, DataLookup._craftableItems.Length);
			if (_SavedData != null)
				_SavedData.CurrentCraftIndex = _currentlySelectedCraftableElementIndex;
		}
	}
	public float[] _CraftingValues
	{
		get
		{
			return _craftingValues;
		}
		protected set
		{
			_craftingValues = value;
			if (_SavedData != null)
				_SavedData.CraftValues = _craftingValues;
		}
	}
	public SavedData_Craft _SavedData
	{
		get;
		protected set;
	}
	public int _NbRadioUses
	{
		get
		{
			return _nbRadioUses;
		}
		protected set
		{
			_nbRadioUses = value;
			if( _SavedData != null )
				_SavedData.NbRadioUses = _nbRadioUses;
		}
	}
	#endregion

	#region Protected variables
	private int _currentResearchIndex;
	private float _currentResearchValue;
	
	protected int _currentlySelectedCraftableElementIndex;
	public float[] _craftingValues;

	protected int _nbRadioUses			= 0;
	#endregion

	#region MonoBehaviour functions
	protected override void Awake()
	{
		base.Awake ();
	}

	protected override void Start ()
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
		base.OnEnable();
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
	}
	#endregion

	#region Public functions
	public override void	Init()
	{
		base.Init();

		// With no data from Load a fresh state is built; otherwise the loaded values are copied in
		// and the setters write the same values back.
		if( _SavedData == null )
		{
			_SavedData				= new SavedData_Craft();
			// Index 0 is skipped, so research starts at the second entry of _craftableItems.
			_CurrentResearchIndex	= DataLookup.__CRAFTING_RESEARCH_START_INDEX; // First index is the tier 1
			_CurrentResearchValue	= 0.0f;

			CurrentlySelectedCraftableElementIndex = -1;

			_CraftingValues = new float[DataLookup._craftableItems.Length];
			for( int i = 0; i < _CraftingValues.Length; ++i )
				_CraftingValues[i] = 0.0f;

			_NbRadioUses = 0;
		}
		else
		{
			_CurrentResearchIndex	= _SavedData.CurrentResearchIndex;
			_CurrentResearchValue	= _SavedData.CurrentResearchValue;
			
			CurrentlySelectedCraftableElementIndex = _SavedData.CurrentCraftIndex;
			
			// The array from the save object is used directly, so later craft progress also
			// changes the saved array.
			_CraftingValues  = _SavedData.CraftValues;

			_NbRadioUses	= _SavedData.NbRadioUses;
		}
	}

	public void Load( SavedData_Craft savedData )
	{
		_SavedData = savedData;
	}

	/// <summary>
	/// Returns true only when this call finishes a tier; a value equal to the current one, after
	/// clamping, logs nothing and returns false.
	/// </summary>
	public bool Research( float newValue )
	{
		if( _IsResearchComplete )
			return false;

		bool didNewResearchComplete = false;

		DataCraftableElem researchInfo = DataLookup._craftableItems[_CurrentResearchIndex];

		// Make sure the new value isn't over the difficulty
		newValue = Mathf.Clamp(newValue, 0, researchInfo._ResearchDifficulty);

		// First compare values before making any change:
		if (_CurrentResearchValue == newValue)
			return false;
		
		// Log entry
		EffectsLog.Get().AddDynamicLogEntry(new DLE_Research(Logic.Get().CampRoom.GetEntity("LibraryEntity"), _CurrentResearchValue, newValue, researchInfo._ResearchDifficulty));

		// Updated after the log entry is created because the entry needs both the old and the new
		// value.
		_CurrentResearchValue = newValue;
		
		// Went over the edge, now increment the levels:
		if (_CurrentResearchValue == researchInfo._ResearchDifficulty)
		{
			didNewResearchComplete = true;

			// Advancing past the last entry makes _IsResearchComplete true, and later calls return
			// at once.
			_CurrentResearchIndex++;
			_CurrentResearchValue = 0.0f;
			
			// The achievement is reported only when the last tier is finished and time is not
			// being fast-forwarded.
			if (_IsResearchComplete && GooglePlayAchievements.Get(true) != null && !DayManager.Get()._AdvancingTime )
				GooglePlayAchievements.Get().OnCraftingResearchComplete();
		}

		return didNewResearchComplete;
	}

	// Returns:
	// -1: first time start investig (either resources taken or script spot)
	//  0: no new item category, or ongoing
	//  1: new item craftable
	public int Craft( int index, float newValue )
	{
		// Make sure the index is within the given range
		if ((index < 0) || (index >= _CraftingValues.Length))
		{
			TPDebug.LogError("Craft() given index is outside _CraftingValues array bounds. Aborting..", this);
			
			return 0;
		}
		
		// -1 can be replaced by 1 in the same call if the first step already reaches the
		// difficulty.
		int result = 0;
		DataCraftableElem craftableElem = DataLookup._craftableItems[index];
		
		if (_extendedDebug.Logs)
			TPDebug.Log(string.Format("Crafting value for element \"{0}\" from {1} -> {2}", craftableElem._Name, _CraftingValues[index], newValue), this);

		// First step: we remove materials from inventory
		if (_CraftingValues[index] == 0.0f)
		{
			result = -1; // First time start investig (either resources taken or script spot)
			// Materials are removed, as a negative quantity, only when progress is exactly zero,
			// so they are paid once per craft and again after each completion resets the value.
			for( int i = 0; i < craftableElem._CraftMaterials.Length; ++i )
				Inventory.Get().AddItem(craftableElem._CraftMaterials[i].ItemId, -craftableElem._CraftMaterials[i].Quantity, false);
		}
				
		// Make sure the new value isn't over the difficulty
		newValue = Mathf.Min(craftableElem._CraftDifficulty, newValue);
		
		// Log entry
		EffectsLog.Get().AddDynamicLogEntry(new DLE_Crafting(Logic.Get().CampRoom.GetEntity("WorkshopEntity"), index, _CraftingValues[index], newValue, craftableElem._CraftDifficulty) );
		
		// Value is actualized only now, because we need it to make the log
		_CraftingValues[index]	= newValue;

		// Went over the edge, now indexes change to go on the new Results:
		if (_CraftingValues[index] == craftableElem._CraftDifficulty)
		{
			// We display a message that a new item is available for craft
			result = 1;

			// Flag items become camp buildings and clear the selection; Item types give one unit;
			// other types give nothing.
			if (craftableElem._Type == E_CraftTargetType.Flag)
			{
				TPSingleton<EffectsLog>.Get().AddEntry(string.Format("[b]{0}[/b] {1}", craftableElem._Name, Localization.Get("AddedToTheCamp")));
				CActionEffect.SetFlag(craftableElem._TargetId, true);
				
				TPSingleton<Crafting>.Get().CurrentlySelectedCraftableElementIndex = -1; // Unselects the current item
			}
			else if (craftableElem._Type == E_CraftTargetType.Item )
				CActionEffect.GiveItem(craftableElem._TargetId, 1);

			// reset crafting value
			_CraftingValues[index] = 0.0f;
		}

		return result;
	}

	public int Craft( string id, float newValue )
	{
		// Unknown ids log an error and return 0 with no state change.
		int index = DataLookup.GetCraftableElemIndexFromString(id);
		
		if (index == -1)
		{
			TPDebug.LogError(string.Format("Craft() given id({0}) not found in _CraftingValues array bounds. Aborting..", id), this);
			
			return 0;
		}
		
		return Craft(index, newValue);
	}
	#endregion

	#region Helpers
	/// <summary>
	/// Returns -1 for an out-of-range index, e.g. 30 of difficulty 120 gives 25.
	/// </summary>
	public float GetCraftingValueAsPercentage(int index)
	{
		if ((index < 0) || (index >= _CraftingValues.Length))
		{
			return -1.0f;
		}
		
		return (_CraftingValues[index] / DataLookup._craftableItems[index]._CraftDifficulty) * 100.0f;
	}

	public bool IsRecipeCraftable(int index)
	{
		// Make sure the index is within the given range
		if((index < 0) || (index >= _CraftingValues.Length))
		{
			return false;
		}

		// If recipe is already started or in progress, it is already validated
		if (GetCraftingValueAsPercentage(index) > 0.0f)
		{
			return true;
		}

		DataInventoryEntry[] materials = DataLookup._craftableItems[index]._CraftMaterials;
		for( int i = 0; i < materials.Length; ++i )
			if (Inventory.Get().GetItemQuantity(materials[i].ItemId) < materials[i].Quantity )
				return false;

		// recipe can be crafted, we have all materials to make it happen
		return true;
	}

	public void UseRadio()
	{
		// Logs progress from count*100 to (count+1)*100 against 300, e.g. the second use goes 100
		// to 200; the counter is incremented inside the call.
		EffectsLog.Get().AddDynamicLogEntry(new DLE_Radio(Logic.Get().CampRoom.GetEntity("RadioEntity"), _NbRadioUses * 100, (++_NbRadioUses) * 100, 300));
	}
	#endregion

	#region Properties
	public bool _IsCurrentlySelectedRecipeCraftable
	{
		get
		{
			return IsRecipeCraftable( CurrentlySelectedCraftableElementIndex );
		}
	}
	public bool _IsResearchComplete
	{
		get
		{
			return _CurrentResearchIndex >= DataLookup._craftableItems.Length;
		}
	}
	#endregion

	#region Hooks
	#region DebugInput functions
	protected override void	DebugInputs()
	{
		base.DebugInputs();
	}
	#endregion
	#endregion

	#region Data struct
	[System.Serializable]
	public class CraftingDebug
	{
		public string	CraftId			= "CampFire";
		public float	NewCraftValue	= 100.0f;
	}
	#endregion
}
