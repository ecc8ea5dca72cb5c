/*
 * Drives the main menu through its typed commands and checks scene changes, save files, options,
 * panel navigation, Google Play sign-in and analytics output. Saves for the menu tests are built
 * by playing a game once per process. The files are read back as bytes and written into every
 * later test's fresh data folder before booting. Tests that need saves call WithSaves as their
 * first step, because it boots the program itself. Environment overrides and the menu language are
 * put back when the test is disposed, before GameTest deletes the data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Menu-side tests: stand-in settings set per test and restored, saves made once by playing and copied, console capture.</summary>
public abstract class MenuTest : GameTest, IDisposable
{
	/// <summary>
	/// Maps each save file's path, relative to the data folder, to its bytes. Because the field is
	/// static, every MenuTest subclass shares it, and only the first WithSaves call plays a game to
	/// fill it.
	/// </summary>
	static Dictionary<string, byte[]> _saves;
	/// <summary>
	/// Holds the value each environment variable had before this test first changed it.
	/// </summary>
	readonly Dictionary<string, string> _env = new Dictionary<string, string>();

	/// <summary>
	/// Re-implementing IDisposable explicitly makes disposal run this method, and this method then
	/// calls GameTest's public Dispose at the end.
	/// </summary>
	void IDisposable.Dispose()
	{
		foreach (KeyValuePair<string, string> e in _env)
		{
			// A recorded null value removes the variable again, as it was before the test.
			Environment.SetEnvironmentVariable(e.Key, e.Value);
		}
		if (Localization.language != "English")
		{
			Localization.language = "English";
		}
		Dispose();
	}

	protected void Env(string name, string value)
	{
		// Only the first override records the original value, so a second Env call with the same
		// name cannot save the test's own value as the original.
		if (!_env.ContainsKey(name))
		{
			_env[name] = Environment.GetEnvironmentVariable(name);
		}
		Environment.SetEnvironmentVariable(name, value);
	}

	/// <summary>Main menu over a profile in slot 1: a new game played into the Game scene, then days 2 and 3 saved by its SaveManager (checkpoints 2, 3; latest save day 3); made once, then copied.</summary>
	protected void WithSaves()
	{
		if (_saves == null)
		{
			NewGame();
			// Each pass moves the day forward and then saves, giving checkpoints 2 and 3 next to
			// the main save, which is on day 3.
			for (int day = 2; day <= 3; day++)
			{
				TPSingleton<DayManager>.Get().DebugIncDay();
				TPSingleton<SaveManager>.Get().Save(true);
			}
			// The paths are stored relative to the data folder, because each test gets a different
			// folder under a new GUID.
			_saves = Directory.GetFiles(DataPath, "*.sib", SearchOption.AllDirectories).ToDictionary(f => Path.GetRelativePath(DataPath, f), File.ReadAllBytes);
			// The game played to build the saves is torn down, so the copies are loaded by a fresh
			// boot.
			Engine.Reset();
		}
		foreach (KeyValuePair<string, byte[]> f in _saves)
		{
			// A fresh data folder has no profile folders yet, so they are created before the files
			// are written.
			Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(DataPath, f.Key)));
			File.WriteAllBytes(Path.Combine(DataPath, f.Key), f.Value);
		}
		Program.Boot();
	}

	/// <summary>A new run of the program on the same data folder (player prefs not saved unless the game saved them).</summary>
	protected static void Reboot(string scene = null)
	{
		Engine.Reset();
		Program.Boot(scene);
	}

	/// <summary>The scenes passed through while the frames of the given time run.</summary>
	protected static string Scenes(float seconds)
	{
		List<string> seen = new List<string> { Engine.CurrentScene };
		// The time is turned into a whole number of frames by dividing it by the engine's frame
		// time and rounding.
		for (int frames = Mathf.RoundToInt(seconds / Engine.FrameTime); frames > 0; frames--)
		{
			Engine.Frame();
			// Only changes are recorded, so a scene that lasts many frames appears once, while a
			// scene left and entered again, such as LoadingScreen, appears each time.
			if (Engine.CurrentScene != seen[seen.Count - 1])
			{
				seen.Add(Engine.CurrentScene);
			}
		}
		return string.Join(" > ", seen);
	}

	protected static string Label(string path)
	{
		return Program.Find(path).GetComponent<UILabel>().text;
	}
}

public class MenuNewGameTests : MenuTest
{
	[Fact]
	public void NewGameInAnEmptySlotPlaysTheIntroThenTheGameSavedInThatSlot()
	{
		Program.Boot();
		Do("click NewGameBtn", "click Slot2Btn");
		// Five seconds of frames cover the loading, the intro and the second loading before the
		// Game scene.
		Assert.Equal("MainMenu > LoadingScreen > Intro > LoadingScreen > Game", Scenes(5));
		Assert.Contains("Day/DayNumber: DAY 1", Screen);
		// Slot 2 maps to the Profile1 folder, just as slot 1 maps to Profile0, the default in
		// SaveFiles.
		Engine.Quit();
		Assert.Equal(new[] { Constants.__SAVE_FILENAME + ".sib" }, SaveFiles("0/Profile1"));
	}

	[Fact]
	public void NewGameInAUsedSlotAsks_NoKeepsTheSaves_YesWipesThemAndStarts()
	{
		WithSaves();
		Do("click NewGameBtn", "click Slot1Btn");
		Assert.Contains("ConfirmationPanel/TitleLbl: NEW GAME", Screen);
		Do("click NoBtn");
		Assert.DoesNotContain("ConfirmationPanel", Screen);
		// The three files are the main save and checkpoints 2 and 3.
		Assert.Equal(3, SaveFiles().Length);
		Do("click Slot1Btn", "click YesBtn", "wait 5");
		Assert.Contains("Day/DayNumber: DAY 1", Screen);
		Assert.Empty(SaveFiles());
	}
}

public class MenuContinueTests : MenuTest
{
	[Fact]
	public void ContinueLoadsTheLatestSave()
	{
		WithSaves();
		Do("click ContinueBtn", "click CurrentSaveBtn", "wait 5");
		Assert.Equal("Game", Engine.CurrentScene);
		Assert.Contains("Day/DayNumber: DAY 3", Screen);
	}

	[Fact]
	public void AnOlderCheckpointAsks_NoKeepsTheNewerSaves_YesDeletesThemAndLoadsIt()
	{
		WithSaves();
		// Buttons list the newest checkpoint first, so #2 is checkpoint 2 and #1 is checkpoint 3.
		Do("click ContinueBtn", "click CheckpointBtn(Clone)#2");
		Assert.Contains("ConfirmationPanel/TitleLbl: LOAD CHECKPOINT", Screen);
		Do("click NoBtn");
		Assert.DoesNotContain("ConfirmationPanel", Screen);
		Assert.Equal(3, SaveFiles().Length);
		Do("click CheckpointBtn(Clone)#2", "click YesBtn", "wait 5");
		Assert.Contains("Day/DayNumber: DAY 2", Screen);
		// Loading checkpoint 2 removes both the main save and the newer checkpoint.
		Assert.Equal(new[] { Constants.__SAVE_FILENAME + "_002.sib" }, SaveFiles());
	}

	[Fact]
	public void WithoutTheMainSaveTheNewestCheckpointLoadsWithoutAskingNorReportingARollback()
	{
		WithSaves();
		File.Delete(Path.Combine(DataPath, "0", "Profile0", Constants.__SAVE_FILENAME + ".sib"));
		Do("click ContinueBtn");
		Assert.Contains("CurrentSaveBtn/EmptyContainer: EMPTY SLOT", Screen);
		// No analytics line is printed while this checkpoint loads, so no rollback is reported.
		Assert.DoesNotContain("[Analytics]", Output(() => Do("click CheckpointBtn(Clone)#1")));
		Assert.DoesNotContain("ConfirmationPanel", Screen);
		Assert.Equal(3, PlayerPrefs.GetInt("LoadCheckpointIndex"));
		// Both checkpoints remain, because only the main save was deleted.
		Assert.Equal(2, SaveFiles().Length);
	}

	[Fact]
	public void ContinueNeedsAProfileAndOffersOnlyUsedSlots()
	{
		Program.Boot();
		Do("click ContinueBtn");
		Assert.DoesNotContain("SlotsPanel", Screen);
		// The first boot had no profile, so it is reset before WithSaves copies saves in and boots
		// again.
		Engine.Reset();
		WithSaves();
		// Moving the profile to Profile1 makes slot 2 the only used slot, so slot 1 opens no saves
		// panel.
		Directory.Move(Path.Combine(DataPath, "0", "Profile0"), Path.Combine(DataPath, "0", "Profile1"));
		Reboot();
		Do("click ContinueBtn", "click Slot1Btn");
		Assert.DoesNotContain("SavesPanel", Screen);
		Do("click Slot2Btn");
		Assert.Contains("SavesPanel/CurrentSaveBtn/InfoContainer/DayLbl: DAY 3", Screen);
	}
}

public class MenuOptionsTests : MenuTest
{
	static string Options()
	{
		// The value labels are joined in this row order, separated by spaces.
		return string.Join(" ", new[] { "MusicVolume", "SfxVolume", "DisplayMode", "Resolution", "Language", "SkipTuto" }.Select(row => Label("OptionsPanel/" + row + "/ValueLbl")));
	}

	[Fact]
	public void OptionsChangedInTheMenuAreKeptForTheNextRun()
	{
		Program.Boot();
		Do("click OptionsBtn");
		Assert.Equal("7 5 Windowed 1280x720 English No", Options());
		// Each arrow moves one step: music 7 to 8, effects 5 to 4, Windowed to Fullscreen, and
		// 1280x720 to 1280x800.
		Do("click MusicVolume/RightBtn", "click SfxVolume/LeftBtn", "click DisplayMode/RightBtn", "click Resolution/RightBtn");
		Assert.Equal("8 4 Fullscreen 1280x800 English No", Options());
		Do("click OptionsPanel/BackBtn", "click QuitBtn");
		// The run ends and a new one starts on the same data folder, so the values can only come
		// from what the game stored.
		Engine.Quit();
		Reboot();
		Do("click OptionsBtn");
		Assert.Equal("8 4 Fullscreen 1280x800 English No", Options());
	}

	[Fact]
	public void ChoosingDeutschInTheOptionsPutsTheMenuInGerman()
	{
		Program.Boot();
		// Two steps to the right go from English to Deutsch.
		Do("click OptionsBtn", "click Language/RightBtn", "click Language/RightBtn", "click OptionsPanel/BackBtn");
		Assert.Contains("NewGameBtn/Lbl: NEUES SPIEL", Screen);
	}

	[Fact]
	public void VolumeArrowsSetTheMusicSourceAndTheListenerWithinZeroToTen()
	{
		Program.Boot();
		Do("click OptionsBtn", "click MusicVolume/RightBtn");
		// The music source volume is the step divided by ten: step 8 gives 0.8.
		Assert.Equal(0.8f, TPSingleton<SoundManager>.Get().MusicAudioSource.volume, 3);
		// Five presses bring effects from 5 to 0. The sixth tests that the value stays at zero and
		// does not go below it.
		for (int i = 0; i < 6; i++)
		{
			Do("click SfxVolume/LeftBtn");
		}
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal("0", Label("SfxVolume/ValueLbl"));
	}

	[Fact]
	public void ResolutionArrowsResizeExceptInLetterboxedFullscreen()
	{
		Program.Boot();
		Do("click OptionsBtn", "click Resolution/LeftBtn");
		Assert.Equal("1024x768", Label("Resolution/ValueLbl"));
		Assert.Equal(1024, UnityEngine.Screen.width);
		// Once the display mode is switched to letterboxed fullscreen, the resolution arrow leaves
		// the label unchanged.
		Do("click DisplayMode/LeftBtn", "click Resolution/RightBtn");
		Assert.Equal("1024x768", Label("Resolution/ValueLbl"));
		Assert.True(UnityEngine.Screen.fullScreen);
	}

	[Fact]
	public void SkipTutorialsTogglesOnlyOnceTheTutorialHasBeenMet()
	{
		Program.Boot();
		Do("click OptionsBtn", "click SkipTuto/RightBtn");
		// With no SkipTuto key, which is taken to mean the tutorial has not been met, the arrow
		// does nothing and the key stays absent.
		Assert.False(PlayerPrefs.HasKey("SkipTuto"));
		Do("click OptionsPanel/BackBtn");
		// A stored 0 stands for a met tutorial that is not skipped, so the arrows now toggle it.
		PlayerPrefs.SetInt("SkipTuto", 0);
		Do("click OptionsBtn", "click SkipTuto/RightBtn");
		Assert.Equal("Yes", Label("SkipTuto/ValueLbl"));
		Do("click SkipTuto/LeftBtn");
		Assert.Equal(0, PlayerPrefs.GetInt("SkipTuto"));
	}
}

public class MenuNavigationTests : MenuTest
{
	[Fact]
	public void CreditsRollThenReturnToTheMainMenu()
	{
		Program.Boot();
		Do("click CreditsBtn");
		Assert.Equal("MainMenu > LoadingScreen > Credits > LoadingScreen > MainMenu", Scenes(8));
		Assert.Contains("MainPanel/NewGameBtn", Screen);
	}

	[Fact]
	public void EscapeCutsTheCreditsShort()
	{
		Program.Boot();
		Do("click CreditsBtn", "wait 1");
		Assert.Equal("Credits", Engine.CurrentScene);
		Do("key Escape");
		Assert.Equal("Credits > LoadingScreen > MainMenu", Scenes(1.5f));
	}

	[Fact]
	public void BackButtonsReturnToTheMainMenuAndQuitEndsTheGame()
	{
		Program.Boot();
		Do("click NewGameBtn", "click SlotsPanel/BackBtn");
		Assert.DoesNotContain("SlotsPanel", Screen);
		Do("click OptionsBtn", "click OptionsPanel/BackBtn");
		Assert.DoesNotContain("OptionsPanel", Screen);
		Assert.Contains("MainPanel/NewGameBtn", Screen);
		Assert.False(Engine.QuitRequested);
		Do("click QuitBtn");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void EscapeClosesOnlyTheInnermostPanelAndQuitsFromTheMainMenu()
	{
		WithSaves();
		// Escape over the confirmation closes only the confirmation and keeps the slots panel
		// open.
		Do("click NewGameBtn", "click Slot1Btn", "key Escape");
		Assert.DoesNotContain("ConfirmationPanel", Screen);
		Assert.Contains("SlotsPanel/BackBtn", Screen);
		Do("key Escape");
		Assert.DoesNotContain("SlotsPanel", Screen);
		Do("click OptionsBtn", "key Escape");
		Assert.DoesNotContain("OptionsPanel", Screen);
		Assert.False(Engine.QuitRequested);
		// From the bare main menu, Escape requests quitting.
		Do("wait 0.5", "key Escape");
		Assert.True(Engine.QuitRequested);
	}
}

public class MenuGooglePlayTests : MenuTest
{
	[Fact]
	public void SignedInPlayerSeesLogoutAndOpensTheAchievements()
	{
		// The override is undone when the test is disposed, so later tests boot signed out.
		Env("GOOGLE_PLAY_SIGNED_IN", "1");
		Program.Boot();
		Assert.Contains("GooglePlayLoginBtn/LogoutLbl", Screen);
		Assert.DoesNotContain("GooglePlayLoginBtn/LoginLbl", Screen);
		Assert.Contains("[Google Play] ShowAchievementsUI", Output(() => Do("click AchievementsBtn")));
	}

	[Fact]
	public void SigningOutHidesTheAchievementsAndStopsTheAutomaticSignIn()
	{
		Env("GOOGLE_PLAY_SIGNED_IN", "1");
		Program.Boot();
		Do("click GooglePlayLoginBtn");
		Assert.Contains("GooglePlayLoginBtn/LoginLbl", Screen);
		Assert.DoesNotContain("AchievementsBtn", Screen);
		// After signing out, a new run does not try to sign in again by itself.
		Assert.DoesNotContain("Authenticate", Output(() => Reboot()));
		Assert.DoesNotContain("LogoutLbl", Screen);
	}
}

public class MenuAnalyticsTests : MenuTest
{
	[Fact]
	public void NewGameAndLoadedCheckpointAreReported()
	{
		WithSaves();
		Do("click NewGameBtn");
		// Slot 2 is empty, so the new game starts without a confirmation and the report is printed
		// at once.
		Assert.Contains("[Analytics] NewGame", Output(() => Do("click Slot2Btn")));
		// Rebooting returns to the main menu, where Continue can list the checkpoints again.
		Reboot();
		Do("click ContinueBtn");
		Assert.Contains("[Analytics] CheckpointLoaded", Output(() => Do("click CheckpointBtn(Clone)#2", "click YesBtn")));
	}
}
