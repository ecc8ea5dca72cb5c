// Stand-in for NoodlePermissionGranter (Android runtime-permission plug-in): the answer comes from env ANDROID_PERMISSION_GRANTED ("0" = refused, default granted) through PermissionRequestCallback.
using System;

public static class NoodlePermissionGranter
{
	public enum NoodleAndroidPermission { ExternalStorageRead }

	public static event Action<bool> PermissionRequestCallback;

	public static void GrantPermission(NoodleAndroidPermission permission)
	{
		bool granted = Environment.GetEnvironmentVariable("ANDROID_PERMISSION_GRANTED") != "0";
		Console.WriteLine("[Android] GrantPermission " + permission + ": " + (granted ? "granted" : "refused"));
		PermissionRequestCallback?.Invoke(granted);
	}
}
