// Stand-in for the Unity engine (UnityEngine.Handheld): a full-screen movie is only announced on the console.
using System;

namespace UnityEngine
{
	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Console.WriteLine("[Movie] " + path + " (" + controlMode + ")");
			return true;
		}
	}
}
