// Stand-in for the Unity engine (UnityEngine.Social, UnityEngine.SocialPlatforms): forwards to Social.Active; the default local platform prints and is never signed in.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ShowAchievementsUI();
	}

	public sealed class Local : ISocialPlatform, ILocalUser
	{
		public ILocalUser localUser => this;
		/// <summary>
		/// Always fails here; Unity's Local platform signs the user in and reports true.
		/// </summary>
		public void Authenticate(Action<bool> callback) { Console.WriteLine("[Social] Authenticate: not signed in"); callback?.Invoke(false); }
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Console.WriteLine("[Social] ReportProgress " + achievementID + " " + progress.ToString(System.Globalization.CultureInfo.InvariantCulture) + ": not signed in");
			callback?.Invoke(false);
		}
		public void ShowAchievementsUI() => Console.WriteLine("[Social] ShowAchievementsUI: not signed in");
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public sealed class GameCenterPlatform { }
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		static ISocialPlatform _active;
		public static ISocialPlatform Active { get => _active ??= new Local(); set => _active = value; }
		public static ILocalUser localUser => Active.localUser;
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
	}
}
