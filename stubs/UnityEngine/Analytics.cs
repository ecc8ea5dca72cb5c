// Stand-in for the Unity engine (UnityEngine.Analytics): a custom event prints one line and sends nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok = 0 }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string data = eventData == null ? "" : string.Join(" ", eventData.Select(p => p.Key + "=" + Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture)));
			Console.WriteLine("[Analytics] " + customEventName + (data.Length > 0 ? " " + data : ""));
			return AnalyticsResult.Ok;
		}
	}
}
