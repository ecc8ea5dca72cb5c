// Replacement for Easy Save 2 (ES2): typed values in JSON files under Application.persistentDataPath, addressed "path?tag=name"; serialization by LitJson.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using LitJson;
using UnityEngine;

public static class ES2
{
	// A T[,] as LitJson can write it: dimensions and the cells row after row.
	public class Grid<T> { public int w, h; public T[] items; }

	static ES2()
	{
		JsonMapper.RegisterExporter<Vector2>((v, w) => WriteFloats(w, "x", v.x, "y", v.y));
		JsonMapper.RegisterExporter<Vector3>((v, w) => WriteFloats(w, "x", v.x, "y", v.y, "z", v.z));
		JsonMapper.RegisterExporter<Color>((c, w) => WriteFloats(w, "r", c.r, "g", c.g, "b", c.b, "a", c.a));
		JsonMapper.RegisterImporter<double, float>(d => (float)d);
		JsonMapper.RegisterImporter<int, float>(i => i);
	}

	static void WriteFloats(JsonWriter w, params object[] nameValues)
	{
		w.WriteObjectStart();
		for (int i = 0; i < nameValues.Length; i += 2) { w.WritePropertyName((string)nameValues[i]); w.Write((float)nameValues[i + 1]); }
		w.WriteObjectEnd();
	}

	public static void Init() { Directory.CreateDirectory(Application.persistentDataPath); }

	#region Paths and files
	// "Profile0" and "Profile0/" name the same folder; relative paths are under persistentDataPath.
	static string FullPath(string path) => Path.Combine(Application.persistentDataPath, path.Replace('\\', '/').TrimEnd('/'));

	static string Split(string identifier, out string tag)
	{
		int q = identifier.IndexOf("?tag=", StringComparison.Ordinal);
		tag = q < 0 ? null : identifier.Substring(q + 5);
		return FullPath(q < 0 ? identifier : identifier.Substring(0, q));
	}

	static JsonData ReadFile(string file)
	{
		if (!File.Exists(file)) return null;
		JsonData d = JsonMapper.ToObject(File.ReadAllText(file));
		return d.IsObject ? d : null;
	}

	/// <summary>
	/// Values are stored as JSON text, so files written by Easy Save 2 itself, which uses its own
	/// binary format, cannot be read here, nor can Easy Save 2 read these.
	/// </summary>
	static void Put(object value, string identifier)
	{
		string file = Split(identifier, out string tag);
		JsonData d = (tag != null ? ReadFile(file) : null) ?? NewObject();
		d[tag ?? ""] = JsonMapper.ToObject(JsonMapper.ToJson(new[] { value }))[0];
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, d.ToJson());
	}

	static T Get<T>(string identifier)
	{
		string file = Split(identifier, out string tag);
		JsonData d = ReadFile(file) ?? throw new FileNotFoundException("ES2: no save file at " + file, file);
		if (!d.ContainsKey(tag ?? "")) throw new KeyNotFoundException("ES2: no tag '" + tag + "' in " + file);
		JsonData arr = new JsonData();
		arr.SetJsonType(JsonType.Array);
		arr.Add(d[tag ?? ""]);
		return JsonMapper.ToObject<T[]>(arr.ToJson())[0];
	}

	static JsonData NewObject() { var d = new JsonData(); d.SetJsonType(JsonType.Object); return d; }
	#endregion

	#region Save
	public static void Save<T>(T value, string identifier) => Put(value, identifier);
	public static void Save<T>(List<T> value, string identifier) => Put(value, identifier);
	public static void Save<TKey, TValue>(Dictionary<TKey, TValue> value, string identifier) => Put(value, identifier);

	public static void Save2DArray<T>(T[,] value, string identifier)
	{
		int w = value.GetLength(0), h = value.GetLength(1);
		var g = new Grid<T> { w = w, h = h, items = new T[w * h] };
		for (int i = 0; i < w; i++) for (int j = 0; j < h; j++) g.items[i * h + j] = value[i, j];
		Put(g, identifier);
	}
	#endregion

	#region Load
	public static T Load<T>(string identifier) => Get<T>(identifier);
	public static List<T> LoadList<T>(string identifier) => Get<List<T>>(identifier);

	// JSON keys are strings: read them as such, then convert to TKey.
	public static Dictionary<TKey, TValue> LoadDictionary<TKey, TValue>(string identifier)
	{
		var res = new Dictionary<TKey, TValue>();
		foreach (var kv in Get<Dictionary<string, TValue>>(identifier))
			res.Add(typeof(TKey).IsEnum ? (TKey)Enum.Parse(typeof(TKey), kv.Key) : (TKey)Convert.ChangeType(kv.Key, typeof(TKey), CultureInfo.InvariantCulture), kv.Value);
		return res;
	}

	public static T[,] Load2DArray<T>(string identifier)
	{
		Grid<T> g = Get<Grid<T>>(identifier);
		var res = new T[g.w, g.h];
		for (int i = 0; i < g.w; i++) for (int j = 0; j < g.h; j++) res[i, j] = g.items[i * g.h + j];
		return res;
	}
	#endregion

	#region Files and folders
	public static bool Exists(string identifier)
	{
		string path = Split(identifier, out string tag);
		if (tag == null) return File.Exists(path) || Directory.Exists(path);
		JsonData d = ReadFile(path);
		return d != null && d.ContainsKey(tag);
	}

	// A tag is removed from its file; a file is deleted; a folder is deleted with everything in it.
	public static void Delete(string identifier)
	{
		string path = Split(identifier, out string tag);
		if (tag != null)
		{
			JsonData d = ReadFile(path);
			if (d != null && d.Remove(tag)) File.WriteAllText(path, d.ToJson());
		}
		else if (File.Exists(path)) File.Delete(path);
		else if (Directory.Exists(path)) Directory.Delete(path, true);
	}

	// Names of the files in the folder (no path), sorted; empty when the folder does not exist.
	public static string[] GetFiles(string folder)
	{
		string path = FullPath(folder);
		if (!Directory.Exists(path)) return new string[0];
		return Directory.GetFiles(path).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
	}
	#endregion
}
