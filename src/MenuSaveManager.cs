/*
 * Builds Easy Save (ES2) paths from a current profile index and a checkpoint suffix. It uses them
 * to read save summaries, find the latest save, and delete saves or whole profiles. Both values
 * are shared fields that most public calls overwrite, so a profile or checkpoint set by one call
 * carries into any later call that omits it. On Steam builds every path sits under a folder named
 * by the user's Steam ID. Start removes profiles 0 to 2 when their folder holds no files.
 */
using UnityEngine;
using System;

public class MenuSaveManager : TPSingleton<MenuSaveManager>
{
	// ########################################
	// Private properties -----------------------
	// ########################################

	private int _profileId = 0;

	private string _saveId = null;

	// ########################################
	// Protected properties
	// ########################################

	protected bool _isSteamVersion = false;

	// ########################################
	// Exposed properties - debug
	// ########################################

	[System.Serializable]
	public class SaveManagerDebug
	{
	}

	public SaveManagerDebug CustomDebug;

	// ########################################
	// MonoBehaviour functions
	// ########################################

	//! Awake
	protected override void Awake()
	{
		base.Awake();

		ES2.Init();

		// Whether a SteamChecker instance is found decides Steam mode once for this object's life.
		_isSteamVersion = TPSingleton<SteamChecker>.Get(true) != null;

		if(_extendedDebug.Logs)
		{
			TPDebug.LogWarning("Is this STEAM build? " + _isSteamVersion, this);

			if(_isSteamVersion)
			{
				if(SteamManager.Initialized)
				{
					TPDebug.Log("Steam user ID is " + Steamworks.SteamUser.GetSteamID(), null);
				}
				else
				{
					TPDebug.LogError("It is supposed to be Steam version but SteamManager isn't initialized! This may really be dangerous towards save files...", null);
				}
			}
		}
	}

	//! Start
	protected override void Start()
	{
		base.Start();

		// Remove the profiles that do not hold any save
		for(int i = 0; i < 3; i++)
		{
			// Both calls set the current profile to i, so the loop leaves it at 2.
			if(ProfileExist(i) && IsProfileEmpty(i))
			{
				DeleteProfile(i);
			}
		}
	}

	// Update
	protected override void Update()
	{
		base.Update();
	}

	//! OnEnable
	protected override void OnEnable()
	{
		base.OnEnable();
	}

	//! OnDisable
	protected override void OnDisable()
	{
		base.OnDisable();
	}

	// ########################################
	// Public functions
	// ########################################

	public bool ProfileExist(int profile = 0)
	{
		_profileId = profile;
		return ES2.Exists(_profileFolder);
	}

	public void DeleteProfile(int profile = 0)
	{
		_profileId = profile;

		if(ES2.Exists(_profileFolder))
		{
			ES2.Delete(_profileFolder);
		}
	}

	public void SetProfileId(int profileIndex = 0)
	{
		_profileId = profileIndex;
	}

	public bool IsIdForSaveFile(string idToCheck, int checkpoint = -1)
	{
		SetSaveId(checkpoint);
		return idToCheck == _saveFileName;
	}

	public SaveSlotData LoadSaveSlotData(int checkpointNumber, int profileIndex = -1)
	{
		if(_extendedDebug.Logs)
		{
			TPDebug.Log(string.Format("________ Loading Save slot Info (profile = {0}, checkpoint = {1})________", _profileId, checkpointNumber), this);
		}

		if(profileIndex != -1)
		{
			SetProfileId(profileIndex);
		}

		SetSaveId(checkpointNumber);

		// Each value is read by tag from one save file. For profile 1 and checkpoint 7 outside
		// Steam, the first key is "Profile1/SaveInBermuda_007.sib?tag=CurrentDay".
		int days = ES2.Load<int>(_savePrefix + "CurrentDay");
		int survivors = ES2.Load<int>(_savePrefix + "Nb_Survivors");
		string questId = ES2.Load<string>(_savePrefix + "QuestId");
		string timestamp = ES2.Load<string>(_savePrefix + "Timestamp");

		return new SaveSlotData(days, survivors, questId, timestamp);
	}

	public void Delete(int checkpointNumber = -1)
	{
		SetSaveId(checkpointNumber);

		if(ES2.Exists(_saveFile))
		{
			ES2.Delete(_saveFile);
		}
	}

	public void Delete(string fileName)
	{
		if(ES2.Exists(fileName))
		{
			ES2.Delete(fileName);
		}
	}

	public void DeleteCheckpointsSuperiorTo(int checkpointNumber)
	{
		// -1 deletes nothing, while -2 wipes the whole current profile.
		if(checkpointNumber == -1)
		{
			return;
		}

		// New game : the whole profile goes
		if(checkpointNumber == -2)
		{
			DeleteProfile(_profileId);
			return;
		}

		// The unnumbered save is deleted before the file list is read, so it never appears in
		// saveIds.
		Delete(-1);

		string[] saveIds = _ProfileSavesIds;
		Array.Sort<string>(saveIds, InvertedAlphaNumercialSort);

		// Files are visited newest first and deleted until the checkpoint's own file is reached,
		// which is kept. With _003, _002 and _001 and checkpoint 2, only _003 is deleted. If no
		// file matches, all of them go.
		for(int i = 0; i < saveIds.Length; i++)
		{
			if(IsIdForSaveFile(saveIds[i], checkpointNumber))
			{
				return;
			}

			// Ids are bare file names, as the comparison against _saveFileName shows, so the
			// profile folder is put back in front.
			Delete(_profileFolder + saveIds[i]);
		}
	}

	public string LatestSaveId(string[] ids)
	{
		if(ids == null || ids.Length == 0)
		{
			return null;
		}

		// The unnumbered save counts as latest whenever it exists. Otherwise the first entry after
		// the descending sort is returned, and that sort reorders the caller's array.
		SetSaveId(-1);

		if(Array.Find<string>(ids, s => s == _saveFileName) != null)
		{
			return _saveFileName;
		}

		Array.Sort<string>(ids, InvertedAlphaNumercialSort);
		return ids[0];
	}

	public SaveSlotData LatestSave(int profile)
	{
		SetProfileId(profile);

		string latestId = LatestSaveId(_ProfileSavesIds);

		if(string.IsNullOrEmpty(latestId))
		{
			TPDebug.LogError(string.Format("LatestSave() => no save found for profile {0}! Aborting...", profile), this);
			return null;
		}

		int checkpoint;
		if(GetCheckpointIndexFromSaveName(latestId, out checkpoint))
		{
			return LoadSaveSlotData(checkpoint, -1);
		}

		return null;
	}

	public bool IsLatestSave(int checkpoint, int profile = -1)
	{
		if(profile != -1)
		{
			SetProfileId(profile);
		}

		string latestId = LatestSaveId(_ProfileSavesIds);

		if(string.IsNullOrEmpty(latestId))
		{
			TPDebug.LogError(string.Format("IsLatestSave() => no save found for profile {0}! Aborting...", profile), this);
			return false;
		}

		int latestCheckpoint;
		if(GetCheckpointIndexFromSaveName(latestId, out latestCheckpoint))
		{
			return checkpoint == latestCheckpoint;
		}

		return false;
	}

	public static int InvertedAlphaNumercialSort(string id1, string id2)
	{
		// Negating CompareTo gives descending order, e.g. "SaveInBermuda_010.sib" before
		// "SaveInBermuda_009.sib".
		return -id1.CompareTo(id2);
	}

	public bool GetCheckpointIndexFromSaveName(string saveName, out int checkpoint)
	{
		if(IsIdForSaveFile(saveName, -1))
		{
			checkpoint = -1;
			return true;
		}

		// Splitting "SaveInBermuda_012.sib" on '_' and '.' gives "SaveInBermuda", "012" and "sib";
		// element 1 parses to 12.
		return int.TryParse(saveName.Split(new char[] { '_', '.' })[1], out checkpoint);
	}

	// ########################################
	// Private functions
	// ########################################

	private bool IsProfileEmpty(int profile = 0)
	{
		_profileId = profile;
		return _ProfileSavesIds.Length == 0;
	}

	private void SetSaveId(int checkpointNumber = -1)
	{
		// Checkpoint 7 gives "_007", naming the file "SaveInBermuda_007.sib", and -1 gives the
		// unnumbered "SaveInBermuda.sib". The three-digit padding keeps string order equal to
		// number order up to 999.
		_saveId = (checkpointNumber != -1) ? string.Format("_{0:000}", checkpointNumber) : string.Empty;
	}

	// ########################################
	// Public / private properties (get/set)
	// ########################################

	private string _savePrefix
	{
		// The "?tag=" suffix addresses a named value inside the save file, so one file holds all
		// the slot fields.
		get { return _saveFile + "?tag="; }
	}

	private string _saveFileName
	{
		get { return "SaveInBermuda" + _saveId + ".sib"; }
	}

	private string _saveFile
	{
		get { return _profileFolder + _saveFileName; }
	}

	private string _profileFolder
	{
		get
		{
			// Profile 2 gives "Profile2/", or the Steam ID followed by "/Profile2/" on Steam
			// builds.
			return (_isSteamVersion ? Steamworks.SteamUser.GetSteamID().ToString() + "/" : string.Empty) + "Profile" + _profileId + "/";
		}
	}

	/// <summary>
	/// The list is read again from storage on each access, for whichever profile is current at that
	/// moment.
	/// </summary>
	public string[] _ProfileSavesIds
	{
		get { return ES2.GetFiles(_profileFolder); }
	}

	// ########################################
	// Protected functions
	// ########################################

	//! Debug input
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
