// Stand-in for the Unity engine (UnityEngine.Screen, Resolution, SleepTimeout): a 1280x720 window by default, SetResolution changes it.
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
		static int _width = 1280, _height = 720;
		public static int width => _width;
		public static int height => _height;
		public static bool fullScreen;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static float dpi => 96f;

		public static Resolution currentResolution => new Resolution { width = _width, height = _height, refreshRate = 60 };
		public static Resolution[] resolutions => new[] { R(1024, 768), R(1280, 720), R(1280, 800), R(1366, 768), R(1600, 900), R(1920, 1080) };
		static Resolution R(int w, int h) => new Resolution { width = w, height = h, refreshRate = 60 };

		public static void SetResolution(int width, int height, bool fullscreen) { _width = width; _height = height; fullScreen = fullscreen; }
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) => SetResolution(width, height, fullscreen);
	}
}
