// Stand-in for the Unity engine (UnityEngine.Handheld): a full-screen movie is only announced on the console.
using System;

namespace UnityEngine
{
	public enum FullScreenMovieControlMode { CancelOnInput = 2 }

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Console.WriteLine("[Movie] " + path + " (" + controlMode + ")");
			return true;
		}
	}
}
