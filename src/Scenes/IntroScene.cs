using UnityEngine;

/// <summary>The new game's intro movie, then the game through the loading screen.</summary>
public static class IntroScene
{
	public static void Build()
	{
		BuildMovie("Intro.mp4", "Game");
	}

	/// <summary>A scene that plays a full-screen movie with IntroLogic, then loads nextLevel through the loading screen.</summary>
	internal static void BuildMovie(string video, string nextLevel)
	{
		IntroLogic logic = new GameObject("IntroLogic").AddComponent<IntroLogic>();
		logic._videoName = video;
		logic.Set("_nextLevelId", nextLevel);
	}
}
