/// <summary>The Android build's splash screens (a movie) after the expansion file check, then the main menu.</summary>
public static class SplashscreensScene
{
	public static void Build()
	{
		IntroScene.BuildMovie("Splashscreens.mp4", "MainMenu");
	}
}
