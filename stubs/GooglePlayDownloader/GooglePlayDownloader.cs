// Stand-in for the Google Play expansion-file downloader (Android plug-in): device from env ANDROID_DEVICE ("1"), OBB folder from env ANDROID_OBB_PATH or <persistentDataPath>/obb.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class GooglePlayDownloader
{
	public static bool RunningOnAndroid() => Environment.GetEnvironmentVariable("ANDROID_DEVICE") == "1";

	public static string GetExpansionFilePath()
	{
		string p = Environment.GetEnvironmentVariable("ANDROID_OBB_PATH");
		return string.IsNullOrEmpty(p) ? Path.Combine(Application.persistentDataPath, "obb") : p;
	}

	// Full path of the "main.*.obb" / "patch.*.obb" file in the folder, null when there is none.
	public static string GetMainOBBPath(string expansionFilePath) => Find(expansionFilePath, "main.*.obb");
	public static string GetPatchOBBPath(string expansionFilePath) => Find(expansionFilePath, "patch.*.obb");

	static string Find(string folder, string pattern)
	{
		if (folder == null || !Directory.Exists(folder)) return null;
		return Directory.GetFiles(folder, pattern).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
	}

	public static void FetchOBB()
	{
		Console.WriteLine("[Google Play] FetchOBB: expansion files requested into " + GetExpansionFilePath());
	}
}
