// Stand-in for the Steam client (Steamworks.NET's SteamManager script): Initialized is true when env STEAM_RUNNING is "1" or "true".
using System;

public static class SteamManager
{
	public static bool Initialized
	{
		get { string v = Environment.GetEnvironmentVariable("STEAM_RUNNING"); return v == "1" || string.Equals(v, "true", StringComparison.OrdinalIgnoreCase); }
	}
}
