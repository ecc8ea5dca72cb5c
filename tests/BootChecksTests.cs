/*
 * Tests the boot sequence: the language picked from a stored preference or the Steam UI language,
 * save folders kept per Steam user, and the Android checks for expansion files and storage
 * permission. Each test sets environment variables with Env before booting, since boot reads them
 * to decide these paths.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class BootChecksTests : MenuTest
{
	[Fact]
	public void SteamLanguageIsAppliedWhenNoLanguageIsStored()
	{
		// The Steam name "german" must come out as the menu name "Deutsch", both as the current
		// language and under the "Language" pref.
		Env("STEAM_UI_LANGUAGE", "german");
		Program.Boot();
		Assert.Equal("Deutsch", Localization.language);
		Assert.Equal("Deutsch", PlayerPrefs.GetString("Language"));
	}

	[Fact]
	public void AStoredLanguageWinsOverSteamAndAnUnknownOneFallsBackToEnglish()
	{
		Env("STEAM_UI_LANGUAGE", "german");
		Localization.language = "Español";
		Program.Boot();
		Assert.Equal("Español", Localization.language);
		// A Steam language with no known match must give English after the reboot.
		Env("STEAM_UI_LANGUAGE", "klingon");
		Reboot();
		Assert.Equal("English", Localization.language);
	}

	[Fact]
	public void SavesGoToTheSteamUsersFolderAndOtherUsersDontSeeThem()
	{
		Env("STEAM_RUNNING", "1");
		Env("STEAM_USER_ID", "76561190000000042");
		NewGame();
		Engine.Quit();
		// After quitting, the save is a single .sib file under a folder named by STEAM_USER_ID
		// with a Profile0 subfolder.
		Assert.Equal(new[] { Constants.__SAVE_FILENAME + ".sib" }, SaveFiles("76561190000000042/Profile0"));
		Reboot();
		Do("click ContinueBtn");
		Assert.Contains("Slot1Btn/InfoContainer/GameInfoLbl: Day 1", Screen);
		Env("STEAM_USER_ID", "76561190000000043");
		Reboot();
		Do("click ContinueBtn");
		// Another user id has no save folder, so Continue opens no slots panel.
		Assert.DoesNotContain("SlotsPanel", Screen);
	}

	/// <summary>
	/// Sets up an Android boot with an empty obb folder, so each test decides which expansion files
	/// exist before booting.
	/// </summary>
	void Android(string granted)
	{
		Env("ANDROID_DEVICE", "1");
		Env("ANDROID_PERMISSION_GRANTED", granted);
		Env("ANDROID_OBB_PATH", Path.Combine(DataPath, "obb"));
		Directory.CreateDirectory(Path.Combine(DataPath, "obb"));
	}

	[Fact]
	public void AndroidBootWithBothExpansionFilesGoesOn()
	{
		Android("1");
		File.WriteAllText(Path.Combine(DataPath, "obb", "main.1.game.obb"), "data");
		File.WriteAllText(Path.Combine(DataPath, "obb", "patch.1.game.obb"), "data");
		// With both main and patch files present, the AndroidBoot scene moves straight on to
		// MainMenu.
		Program.Boot("AndroidBoot");
		Assert.Equal("MainMenu", Engine.CurrentScene);
	}

	[Fact]
	public void AndroidBootFetchesAMissingExpansionFileAndWaitsForItThenShowsTheSplashscreens()
	{
		Android("1");
		// With no expansion file, boot logs a fetch and stays in AndroidBoot.
		Assert.Contains("FetchOBB", Output(() => Program.Boot("AndroidBoot")));
		Assert.Equal("AndroidBoot", Engine.CurrentScene);
		// Writing only the main file is enough: within the 5 seconds waited below, boot notices
		// it, plays the splash movie and reaches MainMenu.
		File.WriteAllText(Path.Combine(DataPath, "obb", "main.1.game.obb"), "data");
		Assert.Contains("[Movie] Splashscreens.mp4", Output(() => Do("wait 5")));
		Assert.Equal("MainMenu", Engine.CurrentScene);
	}

	[Fact]
	public void AndroidPermissionRefusedIsExplainedAskedAgainThenQuits()
	{
		// Permission not granted: the explanation is shown first, and quitting waits for its OK.
		Android("0");
		Program.Boot("AndroidBoot");
		Assert.Contains("Boot/PermissionExplanation", Screen);
		Assert.False(Engine.QuitRequested);
		Do("click OkBtn");
		Assert.True(Engine.QuitRequested);
	}
}
