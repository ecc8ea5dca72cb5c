// Stand-in for the Unity engine (UnityEngine.Application, Resources, TextAsset): scene loading, data folder, assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Application
	{
		public static void LoadLevel(string name) { Engine.CheckScene(name); Engine._pendingScene = name; }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			Engine.CheckScene(name);
			return Engine._pendingAsync = new AsyncOperation { _scene = name };
		}
		public static void Quit() { Engine.QuitRequested = true; Console.Out.WriteLine("Application.Quit"); }
		public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				// Unlike Unity, the path is GAME_DATA_PATH or a fixed folder under the user
				// profile, created on each read.
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "CampGame");
				Directory.CreateDirectory(p);
				return p;
			}
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; } = "";
		internal static TextAsset FromFile(string file) => new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
	}

	public static class Resources
	{
		internal static readonly Dictionary<(string, Type), Object> _loaded = new Dictionary<(string, Type), Object>();

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		/// <summary>
		/// Unlike Unity, which returns null for a missing asset, ScriptableObject and other types
		/// get a new instance.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = Engine.LoadPrefab(path);
				if (prefab != null) return type == typeof(Object) || type == typeof(GameObject) ? prefab : prefab.GetComponent(type);
				if (type != typeof(Object)) return null;
			}
			if (type == typeof(Object)) type = typeof(TextAsset);
			if (_loaded.TryGetValue((path, type), out Object o) && o) return o;
			if (type == typeof(TextAsset))
			{
				string dir = Path.Combine(Engine.ResourcesFolder, Path.GetDirectoryName(path) ?? "");
				string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
				o = file == null ? null : TextAsset.FromFile(file);
			}
			else if (typeof(ScriptableObject).IsAssignableFrom(type)) o = ScriptableObject.CreateInstance(type);
			else o = (Object)Serialization.New(type);
			if (o == null) return null;
			o.name = Path.GetFileName(path);
			return _loaded[(path, type)] = o;
		}
		/// <summary>
		/// Frees nothing here, unlike Unity.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { _isDone = true };
	}
}
