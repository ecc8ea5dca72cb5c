using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Room on the level map, built from a template by CreateRoom. It holds its exploration progress,
/// save data and entity slots, and creates or frees its scene content when opened or closed.
/// </summary>
public class Room : TPBehavior
{
    public int						Severity =															1;										// Danger severity of this room
	public E_RoomType				RoomType;																									// Type of this room
	public int						NbEntitySlots =														3;										// How many entities can this room accommodate (monsters/plants/...)
	public List<GameObject>			PossibleRoomContent =												new List<GameObject>();					// All the room content that can be displayed in this room
	public List<string>				PossibleRoomContentOpti =											new List<string>();						// All the room content that can be displayed in this room
	[SerializeField] protected DataValueToStringTable _monstersDistributionTable;															// The possible monster types that can be found in this room
	public bool						StartExplored;																								// Should this room be considered as explored at the start of the level? (most likely this will only be used by the Camp)
	protected float					_exploredValue;																								// The value that will be updated by the explore action of the character
	private bool					_hasBeenVisitedOnce;																							// Wheter or not this room has been visited at least once (used mostly for the map notification system)
	protected bool					_generated;
	protected RoomContent			_roomContent;
	protected static Dictionary<string, Room>			__roomsTemplates;
	
	public RoomDebug				CustomDebug;

	[Serializable]
	public class RoomDebug
	{
	}


	// Properties

	public int _SeverityAsIndex													{ get { return Severity - 1; } }
	
	public Vector2 MapPosition													{ get; protected set; }		// The position of the room in the Level map (not the same as its world position!)
	
	public float _ExplorationNeededValue										{ get; protected set; }		// The value needed to be explored (usually max number of random encounters)
	/// <summary>
	/// Example: explored 3 of 4 needed gives 75.
	/// </summary>
	public float _ExploredValuePercentage										{ get { return ((_exploredValue / _ExplorationNeededValue) * 100f); } }	// The percentage of the room that has been explored
	public float ExploredValue
	{
		get { return _exploredValue; }
		set
		{
			// Clamped to the needed amount, so with 5 needed, setting 7 stores 5. An unchanged
			// value returns early, so nothing is logged and the map is not refreshed.
			value = Mathf.Clamp(value, 0f, _ExplorationNeededValue);
			if (_exploredValue == value) { return; }
			
			float	oldExplorationValue = _exploredValue;
			_exploredValue = value;
			// The exploration log entry is written only once a camp room exists.
			if (TPSingleton<Logic>.Get(false).CampRoom != null) {
				TPSingleton<EffectsLog>.Get(false).AddDynamicLogEntry(new DLE_Exploration(this, oldExplorationValue, _exploredValue, Mathf.FloorToInt(_ExplorationNeededValue), TPSingleton<Logic>.Get(false).CampRoom._CurrentlyActingCampEntity));
			}
			
			// Refresh map
            TPSingleton<Logic>.Get(false).Map.UpdateTilesInfo(MapPosition);

			// We explored it fully
			if (_exploredValue == _ExplorationNeededValue) {
				// Make this room available
				MakeAvailable();

				// Save how much of the map is explored
                if (TPSingleton<GooglePlayAchievements>.Get(true) && TPSingleton<Logic>.Get(false)._IsInited) {
					TPSingleton<GooglePlayAchievements>.Get(false).MapExplored = TPSingleton<LevelData>.Get(false).GetExploredRoomsPercentage();
				}
			}
			// Every change is written to the save data, so a reload resumes at the same progress.
			_SavedData.ExploredValue = _exploredValue;
		}
	}
	public bool _IsExplored { get { return (ExploredValue == _ExplorationNeededValue); } }						// Whether or not this RoomInfo is fully explored
	public bool _IsExploredAndGenerated { get { return (_roomContent != null); } }									// Whether or not this room is explored AND ready to use (meaning it "generated" its content)
	
	public CA_ExploreRoom _ExploreRoomAction									{ get; protected set; }		// A reference to the explore action's script of this room
	
	public bool _HasBeenVisitedOnce
	{
		get { return _hasBeenVisitedOnce; }
		protected set
		{
			_hasBeenVisitedOnce = value;
			_SavedData.HasBeenVisitedOnce = value;
		}
	}																																			// Wheter or not this room has been visited at least once (used mostly for the map notification system)
	
	public SavedData_Room _SavedData															{ get; protected set; }		// Our associated save data (see LevelData.SavedData.Rooms structure)
	
	public List<Entity> _Entities																{ get; protected set; }		// List of the created (thus unique) room entities
	public List<string> _EntitiesOpti															{ get; protected set; }		// List of the names of the room entities (may be null) used by the generation
	/// <summary>
	/// Counts slot names, not instantiated entities, so it holds even while the room is closed.
	/// </summary>
	public bool _HasFreeEntitySlot																{ get { return (_EntitiesOpti.Count < NbEntitySlots); } }	// Whether or not this room has free space for more entities/plants/...
	public bool _HasEntities																	{ get { return (_EntitiesOpti.Count > 0); } }				// Whether or not this room has one or more entities/plants/...
	
	
	protected override void Awake()
	{
		base.Awake();

		// LOAD ALREADY MADE LIST OF RESOURCE GOS
        if (__roomsTemplates == null) {
            __roomsTemplates = new Dictionary<string, Room>();
        }
	}


	protected override void Start()
	{
		base.Start();
		
		// This room is explored!
		if (StartExplored || _IsExplored) {
			// Make it available immediatly only if its content is ready (it usually should be the case)
			// Else set it as explored and it'll be made available when its content will be loaded
			if (_roomContent == null) {
				_exploredValue = _ExplorationNeededValue;
				MakeAvailable();
			}
		}
		
		// We are not at the start of the game so start the room inactive
		if (TPSingleton<Logic>.Get(false).StartRoom != this) {
			gameObject.SetActive(false);
		}

		// Seek the explore room action script if there's one associated to this room
		_ExploreRoomAction = GetComponent<CA_ExploreRoom>();
		if (_ExploreRoomAction != null) {
			_ExploreRoomAction.Target = this;
		}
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
	
	
	public string _RandomMonster
	{
		get
		{
			if (_monstersDistributionTable == null) {
				TPDebug.LogError("_monstersDistributionTable should NEVER be null, but it is... Aborting!", this);
				return null;
			}
			// Integer Range excludes the upper bound, so the roll is 0 to 100 inclusive.
			return _monstersDistributionTable.GetStringForValue(UnityEngine.Random.Range(0, 101));
		}
	}





	// Opens up the room, preparing it for use (adding content to the background, generating its entities...)
	public virtual void Open()
	{
		if (_extendedDebug.Logs) { TPDebug.Log("Opening", this); }
		
		// This room was just discovered; generate its content
		if (!_generated) {
			Generate();
		}
		
		TPSingleton<DayManager>.Get(false).ApplyDayTimeLUT();				// make sure the camera's post effect is set to the current day time
		
		// First time this room is visited; adjust map notification
		if (!_HasBeenVisitedOnce) {
			_HasBeenVisitedOnce = true;
			TPSingleton<Logic>.Get(false).MapButtonNotif.Setup(TPSingleton<Logic>.Get(false).MapButtonNotif._Value - 1, false);
		}

		gameObject.SetActive(true);

		// Adapt the camera's scroll range to get "extra" at the sides (so we don't see the end of the room's background)
		TPSingleton<ParallaxScrollingCam>.Get(false).Reinit(_roomContent.CamScrollRange);
		
		// Start room sfx if there is any
		_roomContent.PlayAmbient();
		
		// Start room music
		TPSingleton<SoundManager>.Get(false).FadeMusicAttenuation(0f, 2f);

		if (TPSingleton<QuestManager>.Get(false)._CurrentQuestId == "TUTO_MAP") {
			if (this != TPSingleton<Logic>.Get(false).StartRoom) {
				TPSingleton<QuestManager>.Get(false).ValidateCurrentQuestFlag(false);
			}
		}
		// Store Quest
		else if (TPSingleton<QuestManager>.Get(false)._CurrentQuestId == "Q001") {
			if (RoomType == E_RoomType.Jungle && Severity == 1){
				TPSingleton<QuestManager>.Get(false).ValidateCurrentQuestFlag(false);
			}
		}
	}

	
	// Closes the room, preparing it for the next one (removing content from the background, removing its entities...)
	public virtual void Close()
	{
		if (_extendedDebug.Logs) { TPDebug.Log("Closing", this); }

		// Stop sound loops
		_roomContent.PlayAmbient(false);

		gameObject.SetActive(false);
		FreeContent();
	}
	
	
	public void GoToThisRoom()
	{
		if (!_IsExplored) {
			if (_extendedDebug.Logs) { TPDebug.LogWarning("Can't \"GoToThisRoom\" if unexplored! Auto-exploring it.", this); }
			// Rooms can only be entered fully explored, so the setter runs with all its side
			// effects (log, map refresh, availability).
			ExploredValue = _ExplorationNeededValue;
		}
		
		TPSingleton<Logic>.Get(false).CurrentRoom = this;
	}



	public static Room GetRoomAtPos(Vector2 pos)
	{
		return TPSingleton<LevelData>.Get(false).GetRoomAtPos(pos);
	}

	public static bool IsExplorable(Room room)
	{
		return TPSingleton<LevelData>.Get(false).IsExplorable(room);
	}

	public bool _IsExplorable
	{
		get { return TPSingleton<LevelData>.Get(false).IsExplorable(this); }
	}

    public void MakeAvailable()
    {
        // Let's auto refresh map (and make the room available) but only if its map ACTUALLY CHANGED
        TPSingleton<Logic>.Get(false).Map.UpdateTilesInfo(MapPosition);
    }
	
	
	/// <summary>
	/// _EntitiesOpti and the saved names are index-aligned with the room's slots (index 0 is
	/// Slot1); _Entities holds only the entities generated, so its index can differ. Only the first
	/// match is removed.
	/// </summary>
	public void RemoveEntity(Entity entity)
	{
		for (int i = 0; i < _Entities.Count; ++i) {
			if (_Entities[i] == entity) {
				_Entities.RemoveAt(i);
				int slotIndex = int.Parse(entity._transform.parent.name.RemoveFirstOccurrence("Slot")) - 1;
				StartCoroutine(entity.FadeOutAndDestroy());
				
				// Optis
				_EntitiesOpti.RemoveAt(slotIndex);
				_SavedData.EntitiesNames.RemoveAt(slotIndex);
				
				return;
			}
		}
	}
	
	
	public Entity GetEntity(string nameToFind)
	{
		for (int i = 0; i < _Entities.Count; ++i) {
			if (_Entities[i].name == nameToFind) {
				return _Entities[i];
			}
		}
		
		return null;
	}
	
	
	public void ExecutePendingKills()
	{
		// Kills are collected first because RemoveEntity shrinks _Entities, which would skip items
		// if done inside this loop.
		List<Entity> entitiesToKill = new List<Entity>();
		
		for (int i = 0; i < _Entities.Count; ++i) {
			if (_Entities[i]._PendingKill) {
				entitiesToKill.Add(_Entities[i]);
			}
		}
		
		for (int i = 0; i < entitiesToKill.Count; ++i) {
			RemoveEntity(entitiesToKill[i]);
		}
	}
	
	
	// Returns the DayTimeLUT at "index" in our RoomContent (mainly used to set the camera's LUT post-effect)
	public Texture2D GetDayTimeLUT(int index)
	{
		// Out of range returns null instead of throwing.
		if (index < 0 || index >= _roomContent.DayTimeLUTs.Length) { return null; }
		return _roomContent.DayTimeLUTs[index];
	}
	
	
	// Updates this room's gameobjects (such as the day/night decors) at runtime
	public void UpdateMyDayTimeAffectedContent()
	{
		_roomContent.UpdateMyDayTimeAffectedContent();
	}




	public override void Init()
	{
		base.Init();	// Careful, it may reset all our values once inited, so set all variables BEFORE the call (except some vars we HAVE to set after)

		_generated = false;
		
		// Example: severity 12 becomes 9.
		Severity = Mathf.Min(Severity, DataLookup.__MAX_SEVERITY);																	// Limit severity to 9 (because 99 would impact our rooms prefab naming convention Room_{Type}_{Severity})
		
		// First time opening this room (or first time entering the world)
		if (TPSingleton<LevelData>.Get(false).LoadedDataRooms == null) {
			_SavedData = new SavedData_Room();

		}
		// The level data has been loaded from save, so sync these variables from save!
		else {
			// The save grid is indexed by MapPosition, so MapPosition must be set before Init
			// (CreateRoom does this).
			_SavedData = TPSingleton<LevelData>.Get(false).LoadedDataRooms[(int)MapPosition.x, (int)MapPosition.y];

		}
		
        // Entities slots
        _Entities = new List<Entity>();
        _EntitiesOpti = new List<string>();

		if (_SavedData.EntitiesNames.Count > 0) {
			for (int i = 0; i < _SavedData.EntitiesNames.Count; ++i) {
				if (string.IsNullOrEmpty(_SavedData.EntitiesNames[i])) {
					_EntitiesOpti.Add(string.Empty);
					continue; // Found an empty slot, so continue the loop without adding an entity; doesn't make the others shift forward in the loaded save list, which is important for sync
				}
				_EntitiesOpti.Add(_SavedData.EntitiesNames[i]);
			}
		}

		// Exploration values
		// Negative value means no preexisting data was found (unchanged value), so we generate a new one
		if (_SavedData.ExplorationNeededValue == -1) {
			DataRoomSeverityEffect sDataRoomSeverityEffect = DataLookup.GetRoomSeverityEffect(Severity);
			// Integer Range excludes the max, hence the +1. Min 3 and max 5 gives 3, 4 or 5.
			_ExplorationNeededValue = UnityEngine.Random.Range((int)sDataRoomSeverityEffect._ExplorationNeededMin, (int)sDataRoomSeverityEffect._ExplorationNeededMax + 1);
			_SavedData.ExplorationNeededValue = _ExplorationNeededValue;
		}
		// There's a save file, so use its info
		else {
			_ExplorationNeededValue = _SavedData.ExplorationNeededValue;
			if (_SavedData.ExploredValue != -1) {
				_exploredValue = _SavedData.ExploredValue;
			}
		}

		// Has this room been visited?
		_hasBeenVisitedOnce = _SavedData.HasBeenVisitedOnce;
	}
	
	
	// Creates a new room! Lol
	public static Room CreateRoom(Vector2 pos, E_RoomType roomType, int roomSeverity)
	{
		int pos_x = (int)pos.x;
		int pos_y = (int)pos.y;


		// Check room type
		if (roomType == E_RoomType.Error) {
			TPDebug.LogError(string.Format("Room{0},{1} is of type ERROR!", pos_x, pos_y), null);
			return null;
		}
		if (roomType == E_RoomType.None) {
			// Silent fail
			return null;
		}


		// Template lookup depends on the Room_{Type}_{Severity} prefab naming.
		string	roomCorrectName = string.Format("Room_{0}_{1}", roomType.ToString(), roomSeverity);

		// LOAD ALREADY MADE LIST OF RESOURCE GOS
        if (__roomsTemplates == null) {
            __roomsTemplates = new Dictionary<string, Room>();
        }
		
		// Retrieve the right template gameobject!
		Room		template;
		// Templates are cached by name. A failed load is not cached and is retried on the next
		// call.
		if (__roomsTemplates.ContainsKey(roomCorrectName)) {
			template = __roomsTemplates[roomCorrectName];
		}
		else {
			GameObject	templateGo = Resources.Load("Prefabs/RoomsTemplates/" + roomCorrectName) as GameObject;
			if (templateGo == null) {
				TPDebug.LogError(string.Format("Room template \"{0}\" not found for Room_{1}_{2}! Aborting its creation.", roomCorrectName, pos_x, pos_y), null);
				return null;
			}
		
			// Check if there is a RoomInfo behavoiur attached
			template = templateGo.GetComponent<Room>();
			if (template == null) {
				TPDebug.LogError(string.Format("Room template \"{0}\" for Room_{1}_{2} is invalid! Aborting its creation.", roomCorrectName, pos_x, pos_y), null);
				return null;
			}

			// Save ref to the template
			__roomsTemplates.Add(roomCorrectName, template);
		}
		
		
		// Copy it, rename it and place it into the RoomsContainer in the Logic (calling it already inits it as well!)
		Room		newRoom = GameObject.Instantiate(template) as Room;
		newRoom.transform.parent = TPSingleton<Logic>.Get(false).RoomsContainerTR;
		newRoom.transform.localPosition = Vector3.zero;
		// Instance name is Room_x,y_Type_Severity, for example Room_2,3_Jungle_1.
		newRoom.name = string.Format("Room_{0},{1}_{2}_{3}", pos_x, pos_y, roomType, roomSeverity);

		// Peculiar settlement
		newRoom.MapPosition = pos;
		
		// Call init to set every variables not already set!
		newRoom.Init();

		// Just "created" the camp and it's the first camp = START!
		if (TPSingleton<Logic>.Get(false).StartRoom == null && roomType == E_RoomType.Camp && roomSeverity == 1) {
			TPSingleton<Logic>.Get(false).StartRoom = newRoom;
		}
		
		return newRoom;
	}
	
	
	// Called when entering this room for the first time
	public void Generate()
	{
		GenerateVisualContent();
		GenerateEntitiesContent();
		
		_generated = true;
	}
	
	
	public virtual void GenerateVisualContent()
	{
		if (_extendedDebug.Logs) { TPDebug.Log("Generating visual content", this); }
		
		if (PossibleRoomContentOpti.Count == 0) {
			TPDebug.LogError("This room has no possible content! ABORTING...", this);
			return;
		}

		GameObject templateGo;

		// This wasn't saved; it's the first time this room is explored, so generate and save a new template type
		if (_SavedData.RoomContentTemplateIndex == -1) {
			int index;
			// Draws until a prefab loads, so at least one listed name must resolve to a prefab.
			do {
				index = UnityEngine.Random.Range(0, PossibleRoomContentOpti.Count);
				templateGo = Resources.Load<GameObject>(string.Format("Prefabs/Rooms/RoomsContentTemplates/{0}", PossibleRoomContentOpti[index]));											// RoomContent Prefab
			} while (templateGo == null);
			
			// Save index!
			_SavedData.RoomContentTemplateIndex = index;
		}
		else {
			templateGo = Resources.Load<GameObject>(string.Format("Prefabs/Rooms/RoomsContentTemplates/{0}", PossibleRoomContentOpti[_SavedData.RoomContentTemplateIndex]));											// RoomContent Prefab
		}

		if (_extendedDebug.Logs) { TPDebug.Log(string.Format("Template is {0}", templateGo), this); }

		
		// Generate visible content
		_roomContent = ((GameObject)GameObject.Instantiate(templateGo)).GetComponent<RoomContent>();						// Instantiate room content
		_roomContent.transform.parent = transform;
		_roomContent.transform.localPosition = Vector3.zero;

		// Graphically load content
		LoadDynamicPropsContent();
		
		_roomContent.gameObject.SetActive(true);																			// Make it visible
	}
	
	
	public virtual void LoadDynamicPropsContent()
	{
		if (_roomContent == null) { return; }

		if (_roomContent.PropsGO != null) {
			GameObject go = (GameObject)GameObject.Instantiate(_roomContent.PropsGO);											// Generate gameobject with castomized entities
			go.transform.parent = _roomContent._transform;
			go.transform.localPosition = Vector3.zero;
		}
	}


	public virtual void GenerateEntitiesContent()
	{
		if (_extendedDebug.Logs) { TPDebug.Log("Generating entities content", this); }
		
		// There are new explored values since our last save (which means we can change up our entities placement)
		if (_SavedData.ExploredValue != _exploredValue) {
			RandomEntitiesSlots();
		}

        // Clear previously created content
        _Entities.Clear();
		
		// Generate entities
		for (int i = 0; i < _EntitiesOpti.Count; ++i) {
			if (!string.IsNullOrEmpty(_EntitiesOpti[i])) {
				// Slots are named from 1, so index 0 goes to Slot1. A missing slot skips that
				// entity.
				Transform t = _roomContent.transform.FindChild("RoomEntities").FindChild("Slot" + (i + 1));
				if (t == null) { continue; }

				GameObject entityGo;	// Will hold our entity prefab from Resources folder
				
				// The prefab comes from the saved names at the same index, which relies on that
				// list matching _EntitiesOpti.
				if ((entityGo = Resources.Load("Prefabs/RoomEntities/" + _SavedData.EntitiesNames[i]) as GameObject) == null) {
					TPDebug.LogWarning("Init => loading entities from save: entity \"" + _EntitiesOpti[i] + "\" not found in Resources. Aborting its instantiation.", this);
					continue;
				}
				
				Debug.Log(i);
				// Generate the entity gameobject and get its main script
				Entity entity = ((GameObject)GameObject.Instantiate(entityGo)).GetComponent<Entity>();
				Debug.Log(entity);
			
				// Position the created entity and scale it to fit the slot scale
				_Entities.Add(entity);																				// Save new entity ref
				Debug.Log(entity);
				entity.name = TPHelpers.RemoveFirstOccurrence(entity.name, "(Clone)");								// rename gameobject
				entity.transform.parent = t;																		// replace entity in inspector
				entity.transform.localPosition = Vector3.zero;
				entity.transform.localScale = new Vector3(1f, 1f, 1f);
			}
		}
	}
	
	
	// Clear up any reference to any room library to avoid leak on scene reload via GC
	public static void LoadResourcesCleanup()
	{
		// Expects the cache to exist. The next Awake or CreateRoom recreates it.
		__roomsTemplates.Clear();
		__roomsTemplates = null;
	}
	
	
	// Shuffles up this room possible monsters names list and put it in the LevelData saved list (for consistency on reload)
	public void RandomEntitiesSlots()
	{
		TPHelpers.Shuffle(_EntitiesOpti);
		
		_SavedData.EntitiesNames.Clear();
		for (int i = 0; i < _EntitiesOpti.Count; ++i) {
			_SavedData.EntitiesNames.Add(_EntitiesOpti[i]);
		}
	}
	
	
	public virtual void FreeContent()
	{
		// Delete visible content
		Destroy(_roomContent.gameObject);
		_roomContent = null;
		
		// Delete entities
		_Entities.Clear();
		
		_generated = false;

		// Optis
		TPSingleton<Logic>.Get(false).StartCoroutine(TPSingleton<Logic>.Get(false).UnloadUnusedAssetsAfterABit());
	}
	
	
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
