/*
 * Writes and reads the whole game state through ES2, one tagged entry per subsystem, in a single
 * file per profile and slot. Awake reads the profile and checkpoint chosen in PlayerPrefs, and
 * Start loads that checkpoint. Public Save writes the main slot and can also write a per-day
 * checkpoint file. Every save, load and delete first sets the shared _saveId, and often
 * _profileId. The savePrefix, saveFile and profileFolder properties build paths from those two
 * fields, so they must be set before any tag is read or written.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SaveManager : TPSingleton<SaveManager>
{
	// Auto save each X checkpoints (day goes to next)
	const int __CHECKPOINTS_FREQUENCY = 1;

	const string __PLAYERPREFS_LOADPROFILEINDEX = "LoadProfileIndex";
	const string __PLAYERPREFS_LOADCHECKPOINTINDEX = "LoadCheckpointIndex";
	/// <summary>
	/// Checkpoint index stored in PlayerPrefs to say a new game should start instead of loading
	/// one.
	/// </summary>
	const int __CHECKPOINT_INDEX_DONTLOAD = -2;

	const string __SAVE_PREFIX = "SaveInBermuda";
	const string __SAVE_EXTENSION = ".sib";

	const string __SAVE_TAG_GAMEFLAGS = "GameFlags";
	const string __SAVE_TAG_INVENTORY = "Inventory";
	const string __SAVE_TAG_CURRENTQUESTINDEX = "CurrentQuestIndex";
	const string __SAVE_TAG_CURRENTDAY = "CurrentDay";
	const string __SAVE_TAG_CURRENTTIMEOFDAY = "CurrentTimeOfDay";
	const string __SAVE_TAG_WATERSUPPLIES = "WaterSupplies";
	const string __SAVE_TAG_REMAININGPLANEUSES = "RemainingPlaneUses";
	const string __SAVE_TAG_FIREINTENSITY = "FireIntensity";
	const string __SAVE_TAG_CAMPENTITIES_CONDITION = "CampEntitiesCondition";
	const string __SAVE_TAG_GAMEMODE = "GameMode";
	const string __SAVE_TAG_NB_SURVIVORS = "Nb_Survivors";
	const string __SAVE_TAG_CURRENTQUEST_ID = "QuestId";
	const string __SAVE_TAG_TIMESTAMP = "Timestamp";
	const string __SAVE_TAG_ROOMS = "Rooms";
	const string __SAVE_TAG_CURRENTLYEXPOLOREDROOM = "CurrentlyExploredRoom";
	const string __SAVE_TAG_DIALOGUES = "Dialogues";
	const string __SAVE_TAG_CRAFT = "Craft";
	const string __SAVE_TAG_CHARACTERS = "Characters";
	
	/// <summary>
	/// Set once in Awake, before Start has actually loaded anything.
	/// </summary>
	public bool _IsLoadedGame { get; protected set; }

	private int _profileId = 0;
	private string _saveId;

	private int loadId;

	protected bool _isSteamVersion = false;
	
	[System.Serializable]
	public class SaveManagerDebug
	{
		public enum E_LoadType { UsePlayerPrefs, DontLoad, Load }
		public E_LoadType LoadType;
		
		public enum E_SaveType { Save, DontSave }
		public E_SaveType AutoSaveType;
		
		public int LoadCheckpoint = -1;
		public int LoadProfile = -1;
	}
	public SaveManagerDebug CustomDebug;
	
	protected override void Awake()
	{
		base.Awake();

		_isSteamVersion = TPSingleton<SteamChecker>.Get(true) != null;

		// Steam version check
		if(_extendedDebug.Logs)
		{
			TPDebug.LogWarning("Is this STEAM build? " + _isSteamVersion, this);
			if(_isSteamVersion)
			{
				if(SteamManager.Initialized) 
					TPDebug.Log("Steam user ID is " + Steamworks.SteamUser.GetSteamID());
				else 
					TPDebug.LogError("It is supposed to be Steam version but SteamManager isn't initialized! This may really be dangerous towards save files...");
			}
		}

		// Choix du profil de sauvegarde
		_profileId = PlayerPrefs.GetInt(__PLAYERPREFS_LOADPROFILEINDEX, 0);
		
		loadId = PlayerPrefs.GetInt(__PLAYERPREFS_LOADCHECKPOINTINDEX, 0);
		// && binds tighter than ||, so this is true when a checkpoint was requested and the debug
		// setting is not DontLoad, or whenever the debug setting forces Load.
		_IsLoadedGame = loadId != __CHECKPOINT_INDEX_DONTLOAD && CustomDebug.LoadType != SaveManagerDebug.E_LoadType.DontLoad || CustomDebug.LoadType == SaveManagerDebug.E_LoadType.Load;
	}

	protected override void Start()
	{
		base.Start();

		// Load previous game
		if(loadId != __CHECKPOINT_INDEX_DONTLOAD && CustomDebug.LoadType != SaveManagerDebug.E_LoadType.DontLoad)	Load(loadId);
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

    // Save
	public void Save(bool allowCheckpoints = false)
	{
		// Because && binds tighter than ||, time advancing blocks only saves without checkpoints.
		// Game over, night and the DontSave debug setting block every save.
		if(TPSingleton<Logic>.Get().GameIsOver || TPSingleton<DayManager>.Get()._IsNight || TPSingleton<DayManager>.Get()._AdvancingTime && !allowCheckpoints || CustomDebug.AutoSaveType == SaveManagerDebug.E_SaveType.DontSave) return;

		// The main slot has no number suffix and is rewritten on each save. The checkpoint below
		// gets its own file.
		Save(-1);

		// With a frequency of 1 every day qualifies. For example, on day 4 this also writes
		// SaveInBermuda_004.sib.
		if(allowCheckpoints && TPSingleton<DayManager>.Get()._DayNumber % __CHECKPOINTS_FREQUENCY == 0) Save(TPSingleton<DayManager>.Get()._DayNumber);
	}  

    /// <summary>
    /// The order is mirrored by Load. Each step writes into the file chosen by SetSaveId.
    /// </summary>
    void Save(int checkpointNb)
    {
		SetSaveId(checkpointNb);

		SaveRooms();
		SaveGameFlags();
		SaveCharacters();
		SaveInventory();
		SaveDialogues();
		SaveCraft();
		SaveMisc();
    }   

    public void SaveGameFlags()
    {
		if(_extendedDebug.Logs) TPDebug.Log("________ Saving Game Flags ________", this);

		GameFlag[] gameflags = GameFlags.Get().Flags;
		Dictionary<string, bool> savableGfs = new Dictionary<string, bool>();
		for(int i = 0; i < gameflags.Length; i ++)
		{
			// Flags are keyed by name, so Dictionary.Add throws if two non-null flags share a
			// name.
			if(gameflags[i] != null) savableGfs.Add(gameflags[i].Name, gameflags[i].value);
		}

		ES2.Save<string, bool>(savableGfs, savePrefix + __SAVE_TAG_GAMEFLAGS);
	}

	public void SaveInventory()
	{
		if(_extendedDebug.Logs) TPDebug.Log("________ Saving Inventory ________", this);

		ES2.Save<DataInventoryEntry>(Inventory.Get()._Entries, savePrefix + __SAVE_TAG_INVENTORY);
	}

	public void SaveMisc()
	{
		if(_extendedDebug.Logs) TPDebug.Log("________ Saving Misc Stuff ________", this);

		ES2.Save<int>(QuestManager.Get()._CurrentQuestIndex, savePrefix + __SAVE_TAG_CURRENTQUESTINDEX);
		ES2.Save<int>(DayManager.Get()._DayNumber, savePrefix + __SAVE_TAG_CURRENTDAY);
		ES2.Save<int>(DayManager.Get()._TimeOfDay, savePrefix + __SAVE_TAG_CURRENTTIMEOFDAY);
		ES2.Save<int>(WaterSupplies.Get().Value, savePrefix + __SAVE_TAG_WATERSUPPLIES);

		CampEntity _Planeentity = Logic.Get().CampRoom.GetCampEntity("PlaneEntity");
		if(_Planeentity != null)
		{
			CampEntityAction _planeAction = _Planeentity._Action;
			// Writes 0 when the plane entity or its action is missing, so the tag always exists
			// for LoadMisc.
			ES2.Save<int>(_planeAction != null ? _planeAction.NbUses : 0, savePrefix + __SAVE_TAG_REMAININGPLANEUSES);
		}
		else ES2.Save<int>(0, savePrefix + __SAVE_TAG_REMAININGPLANEUSES);
			
		FireCampEntity _Fireentity = Logic.Get().CampRoom.GetCampEntity("FireCampEntity") as FireCampEntity;
		// The as-cast yields null for a missing entity or one of another type, and 0 is stored in
		// both cases.
		ES2.Save<float>(_Fireentity != null ? _Fireentity.Intensity : 0f, savePrefix + __SAVE_TAG_FIREINTENSITY);

		Dictionary<string, float> campEntitiesConditions = new Dictionary<string, float>();
		for(int i = 0; i < Logic.Get().CampRoom.CampEntitiesExecutionOrder.Length; i ++)
		{
			if(Logic.Get().CampRoom.CampEntitiesExecutionOrder[i] != null)
				campEntitiesConditions.Add(Logic.Get().CampRoom.CampEntitiesExecutionOrder[i].name, Logic.Get().CampRoom.CampEntitiesExecutionOrder[i].Condition);
				
		}
		ES2.Save<string, float>(campEntitiesConditions, savePrefix + __SAVE_TAG_CAMPENTITIES_CONDITION);

		// Stored as an int and cast back to E_GameMode on load.
		ES2.Save<int>((int)Logic.Get().GameMode, savePrefix + __SAVE_TAG_GAMEMODE);

		ES2.Save<int>(CharacterEntity.__NbCharactersAlive, savePrefix + __SAVE_TAG_NB_SURVIVORS);

		ES2.Save<string>(QuestManager.Get()._CurrentQuestId, savePrefix + __SAVE_TAG_CURRENTQUEST_ID);	// Save quest id instead of quest index, since this depends on script execution of each mission, hence who knows if an upgrade will offset the quest indexes and so on.
	
		DateTime dt = DateTime.Now;
		ES2.Save<string>(string.Format("{0} {1}", dt.ToShortDateString(), dt.ToShortTimeString()), savePrefix + __SAVE_TAG_TIMESTAMP);	// Only used as debug for now.
	}

	public void SaveRooms()
	{
		if(_extendedDebug.Logs) TPDebug.Log("________ Saving Rooms ________", this);

		int w = LevelData.Get()._Rooms.GetLength(0);
		int h = LevelData.Get()._Rooms.GetLength(1);
		// The saved grid keeps the level's full width and height, and empty cells stay null, so
		// indices match on load.
		SavedData_Room[,] savedDataRooms = new SavedData_Room[w, h];
		for(int i = 0; i < w; i ++)
		{
			for(int j = 0; j < h; j ++)
			{
				var e = LevelData.Get()._Rooms[i,j];
				if(e != null)	savedDataRooms[i,j] = e._SavedData;
				else			savedDataRooms[i,j] = null;
			}
		}
		
		ES2.Save2DArray<SavedData_Room>(savedDataRooms, savePrefix + __SAVE_TAG_ROOMS);

		if(Logic.Get().CurrentlyExploredRoom != null)	ES2.Save<Vector2>(Logic.Get().CurrentlyExploredRoom.MapPosition, savePrefix + __SAVE_TAG_CURRENTLYEXPOLOREDROOM);
		else if(ES2.Exists(savePrefix + __SAVE_TAG_CURRENTLYEXPOLOREDROOM)) ES2.Delete(savePrefix + __SAVE_TAG_CURRENTLYEXPOLOREDROOM);
	}

	public void SaveDialogues()
	{
		if(_extendedDebug.Logs) TPDebug.Log("________ Saving Dialogues ________", this);

		Dictionary<int, bool> dialoguesStates = DataLookup.GetAlreadyPlayedDialoguesIds();
		ES2.Save<int, bool>(dialoguesStates, savePrefix + __SAVE_TAG_DIALOGUES);
	}

	public void SaveCraft()
	{
		if(_extendedDebug.Logs) TPDebug.Log("________ Saving Craft ________", this);

		ES2.Save<SavedData_Craft>(Crafting.Get()._SavedData, savePrefix + __SAVE_TAG_CRAFT);
	}

	public void SaveCharacters()
	{
		if(_extendedDebug.Logs) TPDebug.Log("________ Saving Characters ________", this);

		Dictionary<string, SavedData_Character> chars = new Dictionary<string, SavedData_Character>();
		for(int i = 0; i < CharacterEntity.__Characters.Count; i ++)
		{
			if(CharacterEntity.__Characters[i] != null)
				chars.Add(CharacterEntity.__Characters[i].Name, CharacterEntity.__Characters[i]._SavedData);
		}
		
		ES2.Save<string, SavedData_Character>(chars, savePrefix + __SAVE_TAG_CHARACTERS);
	}

    // Load
    void Load(int checkpointNb)
    {
		SetSaveId(checkpointNb);

		// On vérifie qu'il le fichier est bien ok
		if(!ES2.Exists(saveFile)) return;

		LoadRooms();
		LoadGameFlags();
		LoadCharacters();
		LoadInventory();
		LoadDialogues();
		LoadCraft();
		LoadMisc();
	}
	
	void LoadGameFlags()
	{
		if(_extendedDebug.Logs) TPDebug.Log("________ Loading Game Flags ________", this);

		// Flags that are already initialised take the value through Load. Otherwise ValueOnStart
		// is set so they start with the saved value. Saved names with no matching flag are skipped
		// in both branches.
		if(GameFlags.Get()._IsInited)
		{
			if(_extendedDebug.Logs) TPDebug.Log("(with GameFlags already inited)", this);
			// Load values
			Dictionary<string, bool> gameflags = ES2.LoadDictionary<string, bool>(savePrefix + __SAVE_TAG_GAMEFLAGS);
			foreach(KeyValuePair<string, bool> kvp in gameflags)
			{
				GameFlag _flag = GameFlags.Get().GetFlag(kvp.Key);
				if(_flag != null) _flag.Load(kvp.Value);
			}   
		}
		else
		{			
			if(_extendedDebug.Logs) TPDebug.Log("(with GameFlags NOT inited)", this);
			Dictionary<string, bool> gameflags = ES2.LoadDictionary<string, bool>(savePrefix + __SAVE_TAG_GAMEFLAGS);
			foreach(KeyValuePair<string, bool> kvp in gameflags)
			{
				GameFlag _flag = GameFlags.Get().GetFlag(kvp.Key);
				if(_flag != null) _flag.ValueOnStart = kvp.Value;
			}  
		}
	}
	
	void LoadInventory()
	{
		if(_extendedDebug.Logs) TPDebug.Log("________ Loading Inventory ________", this);

		Inventory.Get().Load(ES2.LoadList<DataInventoryEntry>(savePrefix + __SAVE_TAG_INVENTORY));
	}
	
	void LoadMisc()
	{
		if(_extendedDebug.Logs) TPDebug.Log("________ Loading Misc Stuff ________", this);

		QuestManager.Get().Load(ES2.Load<int>(savePrefix + __SAVE_TAG_CURRENTQUESTINDEX));

		DayManager.Get().Load(ES2.Load<int>(savePrefix + __SAVE_TAG_CURRENTDAY), ES2.Load<int>(savePrefix + __SAVE_TAG_CURRENTTIMEOFDAY));

		WaterSupplies.Get().Load(ES2.Load<int>(savePrefix + __SAVE_TAG_WATERSUPPLIES));
		
		// Plane uses and fire intensity are only staged on Logic for camp entities to pick up, not
		// applied here.
		Logic.Get().PlaneUsesOnLoad = ES2.Load<int>(savePrefix + __SAVE_TAG_REMAININGPLANEUSES);

		Logic.Get().FireCampIntensityOnLoad = ES2.Load<float>(savePrefix + __SAVE_TAG_FIREINTENSITY);

		// These two tags are checked first, so files that lack them still load, keeping current
		// values and logging a warning.
		if(ES2.Exists(savePrefix + __SAVE_TAG_CAMPENTITIES_CONDITION))
			Logic.Get().LoadedCampEntitiesConditions = ES2.LoadDictionary<string, float>(savePrefix + __SAVE_TAG_CAMPENTITIES_CONDITION);
		else TPDebug.LogWarning("__SAVE_TAG_CAMPENTITIES_CONDITION tag doesn't exist yet!");

		if(ES2.Exists(savePrefix + __SAVE_TAG_GAMEMODE))
			Logic.Get().GameMode = (E_GameMode)ES2.Load<int>(savePrefix + __SAVE_TAG_GAMEMODE);
		else TPDebug.LogWarning("__SAVE_TAG_GAMEMODE tag doesn't exist yet!");
	}

	void LoadRooms()
	{
		if(_extendedDebug.Logs) TPDebug.Log("________ Loading Rooms ________", this);

		// Rooms and characters are likewise handed to LevelData and Logic as loaded data, for
		// later use.
		LevelData.Get().LoadedDataRooms = ES2.Load2DArray<SavedData_Room>(savePrefix + __SAVE_TAG_ROOMS);
		
		if(ES2.Exists(savePrefix + __SAVE_TAG_CURRENTLYEXPOLOREDROOM)) Logic.Get().CurrentlyExploredRoomAtStartupPos = ES2.Load<Vector2>(savePrefix + __SAVE_TAG_CURRENTLYEXPOLOREDROOM);
	}

	void LoadDialogues()
	{
		if(_extendedDebug.Logs) TPDebug.Log("________ Loading Dialogues ________", this);

		Logic.Get().LoadedDialoguesStates = ES2.LoadDictionary<int, bool>(savePrefix + __SAVE_TAG_DIALOGUES);
	}

	void LoadCraft()
	{
		if(_extendedDebug.Logs) TPDebug.Log("________ Loading Craft ________", this);

		Crafting.Get().Load(ES2.Load<SavedData_Craft>(savePrefix + __SAVE_TAG_CRAFT));
	}

	void LoadCharacters()
	{
		if(_extendedDebug.Logs) TPDebug.Log("________ Loading Characters ________", this);

		Logic.Get().LoadedDataCharacters = ES2.LoadDictionary<string, SavedData_Character>(savePrefix + __SAVE_TAG_CHARACTERS);
	}

	void SetSaveId(int checkpointNumber = -1)
	{
		// -1 gives the unsuffixed main slot. Otherwise the number is zero-padded to three digits,
		// for example 7 becomes "_007".
		_saveId = checkpointNumber != -1 ? string.Format("_{0:000}", checkpointNumber) : string.Empty;
	}
	
	// Delete
    public void Delete(int checkpointNumber = -1)
    {
		// Deletion is disabled along with saving by the DontSave debug setting.
		if(CustomDebug.AutoSaveType == SaveManagerDebug.E_SaveType.DontSave) return;
		
		// Entête de fichier de sauvegarde
		SetSaveId(checkpointNumber);
		
		if(ES2.Exists(saveFile)) ES2.Delete(saveFile);
		
		// After the file is gone, a profile folder left with no files is removed as well.
		if(ProfileExist(_profileId) && IsProfileEmpty(_profileId)) DeleteProfile(_profileId);
    }  

    // Profiles
	public bool ProfileExist(int profile = 0)
	{
		// Side effect: this and the next two methods overwrite _profileId, so later saves and
		// loads use the profile passed here.
		_profileId = profile;
		return ES2.Exists(profileFolder);
	}
	
	bool IsProfileEmpty(int profile = 0)
	{
		_profileId = profile;
		return _ProfileSavesIds.Length == 0;
	}
	
	public void DeleteProfile(int profile = 0)
	{
		_profileId = profile;
		if(ES2.Exists(profileFolder)) ES2.Delete(profileFolder);
	}
		
	// Gets
	string savePrefix { get { return saveFile + "?tag="; } }
	
	// Steam change
	string saveFile { get { return string.Concat(profileFolder, "/", __SAVE_PREFIX, _saveId, __SAVE_EXTENSION); } }
	/// <summary>
	/// On Steam builds profiles sit under a folder named by the user's Steam ID, so each account
	/// gets separate saves. For example, profile 0 becomes "&lt;id&gt;/Profile0", or plain
	/// "Profile0" without Steam.
	/// </summary>
	string profileFolder { get { return string.Concat((_isSteamVersion ? Steamworks.SteamUser.GetSteamID().ToString() + "/" : string.Empty),
	                                                  "Profile", _profileId); } }
	/// <summary>
	/// Lists the files in the current profile folder, which IsProfileEmpty uses to decide whether
	/// the folder can go.
	/// </summary>
	public string[] _ProfileSavesIds { get { return ES2.GetFiles(profileFolder); } }

	// Debug
	protected override void OnApplicationQuit()
	{
		// Saves the main slot only, with the same guards as any other call, so quitting at night
		// or after game over writes nothing.
		Save();
	}

	protected override void DebugInputs()
   {
		base.DebugInputs();

		if (Input.GetKeyDown(KeyCode.S))
		{
			Save();
		}
	}
	
	[ContextMenu("Save GameFlags")]
	void DebugSaveGameFlags()
	{
		TPDebug.Log("--Debug Command-- DebugSaveGameFlags", this);
		SaveGameFlags();
	}
	
	[ContextMenu("Save Inventory")]
	void DebugSaveInventory()
	{
		TPDebug.Log("--Debug Command-- DebugSaveInventory", this);
		SaveInventory();
	}
	
	[ContextMenu("Save Misc")]
	void DebugSaveMisc()
	{
		TPDebug.Log("--Debug Command-- DebugSaveMisc", this);
		SaveMisc();
	}

	[ContextMenu("Save Rooms")]
	void DebugSaveRooms()
	{
		TPDebug.Log("--Debug Command-- DebugSaveRooms", this);
		SaveRooms();
	}

	[ContextMenu("Save Dialogues")]
	void DebugSaveDialogues()
	{
		TPDebug.Log("--Debug Command-- DebugSaveDialogues", this);
		SaveDialogues();
	}

	[ContextMenu("Save Craft")]
	void DebugSaveCraft()
	{
		TPDebug.Log("--Debug Command-- DebugSaveCraft", this);
		SaveCraft();
	}

	[ContextMenu("Save Characters")]
	void DebugSaveCharacters()
	{
		TPDebug.Log("--Debug Command-- DebugSaveCharacters", this);
		SaveCharacters();
	}
}
