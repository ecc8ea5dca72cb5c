/*
 * Keeps one persistent instance that, on start, chooses a game language from the Steam client's UI
 * language when no language preference is stored. Awake destroys duplicates and keeps the survivor
 * across scene loads. Start then calls SetLanguageToSteamDefault, which hands the Steam id to
 * SetLanguage.
 */
using UnityEngine;
using System;

public class SteamChecker : TPSingleton<SteamChecker>
{
	public SteamCheckerDebug	CustomDebug;
	
	[Serializable]
	public class SteamCheckerDebug
	{
	}
	
	

	
	protected override void Awake()
	{
		base.Awake();
		
		// Prevent duplicate instance of this singleton
		if (TPSingleton<SteamChecker>.Get(false) != this) {
			if (_extendedDebug.Logs) { Debug.Log("I am not the one!", this); }
			Destroy(gameObject);
			return;
		}
		
		DontDestroyOnLoad(gameObject);
	}


	protected override void Start()
	{
		base.Start();
		
		SetLanguageToSteamDefault();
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
	
	
	public void SetLanguageToSteamDefault()
	{
		// A missing key reads as "None", so this also runs on a first launch.
		if (PlayerPrefs.GetString("Language", "None") == "None") {
			SetLanguage(Steamworks.SteamUtils.GetSteamUILanguage());
		}
	}
	
	
	// Sets the default language to the steam server's language (but leave the player free to change it afterwards)
	// Taken from http://partner.steamgames.com/documentation/loc_and_intl?l=english
	public void SetLanguage(string steamLanguageId)
	{
		if (string.IsNullOrEmpty(steamLanguageId )) {
			TPDebug.LogError("Can't set language because steamLanguageId is null or empty! Aborting..", this);
			return;
		}
		
		if (Localization.knownLanguages == null) {
			TPDebug.LogError("Can't set language because Localization.knownLanguages is null! Aborting..", this);
			return;
		}
		
		string languageId = null;
		// Column 0 holds Steam ids and column 1 game ids; the first matching row wins.
		for (int i = 0; i < Constants.__LANGUAGES.GetLength(0); ++i) {
			if (Constants.__LANGUAGES[i, 0] == steamLanguageId) {
				languageId = Constants.__LANGUAGES[i, 1];
				break;
			}
		}
		if (string.IsNullOrEmpty(languageId)) {
			if (_extendedDebug.Logs) { TPDebug.Log(string.Format("Language with steamLanguageId {0} is not supported in the game; defaulting to English", steamLanguageId), this); }
			// Unmatched ids fall back to the first row's game id.
			languageId = Constants.__LANGUAGES[0, 1];
		}
		
		// Ids not in knownLanguages change nothing. Before localization is set, only the
		// preference is written; afterwards the live language is switched.
		if (Array.IndexOf(Localization.knownLanguages, languageId) != -1) {
			if (!Localization.localizationHasBeenSet) {
				PlayerPrefs.SetString("Language", languageId);
			}
			else {
				Localization.language = languageId;
			}
		}
	}
	
	
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
