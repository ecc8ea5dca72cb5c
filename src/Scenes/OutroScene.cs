/// <summary>The ending movie once the game is complete, then the credits.</summary>
public static class OutroScene
{
	public static void Build()
	{
		IntroScene.BuildMovie("Outro.mp4", "Credits");
	}
}
