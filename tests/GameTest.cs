using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays in a fresh engine with its own data folder, driven with the start's own typed
/// commands (Program.Execute) on the real scenes, with fixed rolls (the player seeds them from the clock).
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
		Engine.Reset();
		UnityEngine.Random.seed = 0;
	}

	public void Dispose()
	{
		Engine.Reset();
		Directory.Delete(DataPath, true);
	}

	protected static void Do(params string[] lines)
	{
		foreach (string line in lines)
		{
			Program.Execute(line);
		}
	}

	protected static string Screen
	{
		get { return Program.Screen(); }
	}

	/// <summary>What the game prints meanwhile.</summary>
	protected static string Output(Action act)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			act();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	/// <summary>From the main menu to the Game scene through a new game in the first profile slot.</summary>
	protected static void NewGame()
	{
		Program.Boot();
		Do("click NewGameBtn", "click Slot1Btn", "wait 10");
		Assert.Equal("Game", Engine.CurrentScene);
	}

	/// <summary>A new game through the menu (NewGame's path, waiting only as long as needed); in free play the intro and the first tip are closed.</summary>
	protected static void Play(bool skipTuto = true)
	{
		if (skipTuto)
		{
			PlayerPrefs.SetInt("SkipTuto", 1);
		}
		Program.Boot();
		Do("click NewGameBtn", "click Slot1Btn");
		Until(() => Engine.CurrentScene == "Game" && Logic.Get(true) != null && Logic.Get().DialogPopup.Visible, 15f);
		if (skipTuto)
		{
			CloseDialogue();
			Until(() => Logic.Get().TutoPopup.Visible, 3f);
			Do("click TutoPopup/OkBtn");
		}
	}

	protected static void CloseDialogue()
	{
		for (int i = 0; i < 10 && Logic.Get().DialogPopup.Visible; i++)
		{
			// A question takes its last answer.
			Do(Screen.Contains("DialogPopup/ChoiceBtn1/Text") ? "click DialogPopup/ChoiceBtn1" : "click DialogPopup/NextBtn");
		}
	}

	/// <summary>Runs the command (half a second of frames by default) until done, failing with the screen after that many seconds.</summary>
	protected static void Until(Func<bool> done, float seconds = 30f, string command = "wait 0.5")
	{
		bool ok;
		for (float t = 0f; !(ok = done()) && t < seconds; t += 0.5f)
		{
			Do(command);
		}
		Assert.True(ok, "still waiting after " + seconds + " s:\n" + Screen);
	}

	protected static CharacterEntity Char(string name) { return CharacterEntity.GetCharacter(name); }

	/// <summary>The save files of a profile folder, by name.</summary>
	protected string[] SaveFiles(string profile = "0/Profile0")
	{
		string folder = Path.Combine(DataPath, profile);
		return Directory.Exists(folder) ? Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal).ToArray() : new string[0];
	}
}
