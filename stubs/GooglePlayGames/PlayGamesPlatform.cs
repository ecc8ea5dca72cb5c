// Stand-in for the Google Play Games service (Google Play Games plug-in): sign-in answers from env GOOGLE_PLAY_SIGNED_IN ("1" = success); achievements kept in memory; each call prints one line.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = Environment.GetEnvironmentVariable("GOOGLE_PLAY_SIGNED_IN") == "1";
				Console.WriteLine("[Google Play] Authenticate: " + (authenticated ? "signed in" : "failed"));
				// The callback runs before Authenticate returns and no sign-in screen is shown,
				// unlike the plug-in, which answers only after contacting the service.
				callback?.Invoke(authenticated);
			}
		}

		static PlayGamesPlatform _instance;
		public static PlayGamesPlatform Instance => _instance ?? (_instance = new PlayGamesPlatform());

		readonly LocalUser _user = new LocalUser();
		// Achievement id -> progress (percent from ReportProgress, steps from Increment/SetStepsAtLeast).
		readonly Dictionary<string, double> _progress = new Dictionary<string, double>();

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			Console.WriteLine("[Google Play] Activate");
			return Instance;
		}

		public ILocalUser localUser => _user;

		public void SignOut()
		{
			_user.authenticated = false;
			Console.WriteLine("[Google Play] SignOut");
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Record(achievementID, Math.Max(Steps(achievementID), progress), "ReportProgress " + progress.ToString(System.Globalization.CultureInfo.InvariantCulture) + (progress >= 100.0 ? " (unlocked)" : ""), callback);
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			Record(achievementID, Steps(achievementID) + steps, "IncrementAchievement +" + steps, callback);
		}

		public void SetStepsAtLeast(string achievementID, int steps, Action<bool> callback)
		{
			Record(achievementID, Math.Max(Steps(achievementID), steps), "SetStepsAtLeast " + steps, callback);
		}

		public void ShowAchievementsUI()
		{
			Console.WriteLine("[Google Play] ShowAchievementsUI (" + _progress.Count + " achievements in progress)");
		}

		double Steps(string id) => _progress.TryGetValue(id, out double v) ? v : 0.0;

		/// <summary>
		/// Progress lives only in this object for the current run, whereas the plug-in stores it on
		/// the service.
		/// </summary>
		void Record(string id, double value, string what, Action<bool> callback)
		{
			bool ok = _user.authenticated;
			if (ok) _progress[id] = value;
			Console.WriteLine("[Google Play] " + what + " " + id + (ok ? " -> " + value.ToString(System.Globalization.CultureInfo.InvariantCulture) : " (not signed in)"));
			callback?.Invoke(ok);
		}
	}
}
