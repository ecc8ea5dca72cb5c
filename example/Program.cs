// The start: plays the Unity player's part for the game's scenes.
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
