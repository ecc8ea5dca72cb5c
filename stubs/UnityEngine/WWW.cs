// Stand-in for the Unity engine (UnityEngine.WWW): file:// URLs and plain paths read local files at once; no network.
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		public string url { get; }
		public string error { get; }
		public byte[] bytes { get; }

		public WWW(string url)
		{
			this.url = url;
			string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url;
			if (path.Contains("://")) error = "No network here: " + url;
			else if (File.Exists(path)) bytes = File.ReadAllBytes(path);
			else error = "Couldn't open file " + path;
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
		public void Dispose() { }
	}
}
