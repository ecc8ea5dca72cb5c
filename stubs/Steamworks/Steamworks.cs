// Stand-in for the Steam client (Steamworks.NET): answers from environment variables STEAM_USER_ID (default 0) and STEAM_UI_LANGUAGE (default "english").
using System;

namespace Steamworks
{
	public struct CSteamID
	{
		public ulong m_SteamID;
		public CSteamID(ulong id) { m_SteamID = id; }
		public override string ToString() => m_SteamID.ToString();
	}

	public static class SteamUser
	{
		public static CSteamID GetSteamID() => new CSteamID(ulong.TryParse(Environment.GetEnvironmentVariable("STEAM_USER_ID"), out ulong id) ? id : 0UL);
	}

	public static class SteamUtils
	{
		public static string GetSteamUILanguage()
		{
			string lang = Environment.GetEnvironmentVariable("STEAM_UI_LANGUAGE");
			lang = string.IsNullOrEmpty(lang) ? "english" : lang;
			Console.WriteLine("[Steam] GetSteamUILanguage: " + lang);
			return lang;
		}
	}
}
