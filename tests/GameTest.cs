using System;
using System.IO;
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
}
