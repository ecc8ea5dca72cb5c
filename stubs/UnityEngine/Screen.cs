// Stand-in for the Unity engine (UnityEngine.Screen, Resolution, SleepTimeout): a 1280x720 window by default, SetResolution changes it;
// as the standalone player, the last size and fullscreen mode are kept at quit (persistentDataPath/Screen.json) and restored on the next run.
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public struct Resolution
	{
		public int width, height, refreshRate;
		public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		class Mode
		{
			public int Width { get; set; } = 1280;
			public int Height { get; set; } = 720;
			public bool FullScreen { get; set; }
		}
		static Mode _mode;
		static string FilePath => Path.Combine(Application.persistentDataPath, "Screen.json");
		static Mode M => _mode ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Mode>(File.ReadAllText(FilePath)) : new Mode();

		public static int width => M.Width;
		public static int height => M.Height;
		public static bool fullScreen { get => M.FullScreen; set => M.FullScreen = value; }
		public static int sleepTimeout = SleepTimeout.SystemSetting;

		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
		public static Resolution[] resolutions => new[] { R(1024, 768), R(1280, 720), R(1280, 800), R(1366, 768), R(1600, 900), R(1920, 1080) };
		static Resolution R(int w, int h) => new Resolution { width = w, height = h, refreshRate = 60 };

		public static void SetResolution(int width, int height, bool fullscreen) { M.Width = width; M.Height = height; M.FullScreen = fullscreen; }
		internal static void Save() { if (_mode != null) File.WriteAllText(FilePath, JsonSerializer.Serialize(_mode)); }
		internal static void Unload() => _mode = null;
	}
}
