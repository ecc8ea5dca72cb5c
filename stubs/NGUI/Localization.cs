// Replacement for NGUI: Localization, the key -> text table of the game, read from the CSV text asset
// "Localization" (Resources.Load<TextAsset>): header "KEY,<Language1>,<Language2>...", one row per key.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static string[] mLanguages;
	static readonly Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
	static int mIndex;

	// True once the table has been read.
	public static bool localizationHasBeenSet { get; private set; }

	public static string[] knownLanguages { get { Load(); return mLanguages; } }

	public static string language
	{
		get { return Load() ? mLanguages[mIndex] : PlayerPrefs.GetString("Language", ""); }
		set
		{
			if (!Load()) return;
			int i = System.Array.IndexOf(mLanguages, value);
			if (i < 0) return;
			mIndex = i;
			PlayerPrefs.SetString("Language", value);
			foreach (GameObject go in new List<GameObject>(Engine.AllObjects()))
				if (go != null && go.transform.parent == null && go.activeInHierarchy)
					go.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		}
	}

	public static bool Exists(string key)
	{
		return Load() && key != null && mDictionary.ContainsKey(key);
	}

	// The current language's text; an empty cell falls back to the first language's text; else the key.
	public static string Get(string key)
	{
		string[] row;
		if (!Load() || key == null || !mDictionary.TryGetValue(key, out row)) return key;
		if (!string.IsNullOrEmpty(row[mIndex])) return row[mIndex];
		return string.IsNullOrEmpty(row[0]) ? key : row[0];
	}

	public static string Format(string key, params object[] parameters)
	{
		return string.Format(Get(key), parameters);
	}

	static bool Load()
	{
		if (localizationHasBeenSet) return true;
		TextAsset asset = Resources.Load<TextAsset>("Localization");
		if (asset == null) return false;
		List<List<string>> rows = ParseCsv(asset.text);
		if (rows.Count == 0 || rows[0].Count < 2) return false;
		mLanguages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
		mDictionary.Clear();
		for (int r = 1; r < rows.Count; ++r)
		{
			List<string> row = rows[r];
			if (string.IsNullOrEmpty(row[0])) continue;
			string[] values = new string[mLanguages.Length];
			for (int i = 0; i < values.Length; ++i) values[i] = i + 1 < row.Count ? row[i + 1] : "";
			mDictionary[row[0]] = values;
		}
		mIndex = System.Math.Max(0, System.Array.IndexOf(mLanguages, PlayerPrefs.GetString("Language", mLanguages[0])));
		localizationHasBeenSet = true;
		return true;
	}

	// Fields split by commas, rows by line ends; a quoted field may hold commas, line ends and "" for ".
	static List<List<string>> ParseCsv(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		int start = text.Length > 0 && text[0] == '\uFEFF' ? 1 : 0;
		for (int i = start; i < text.Length; ++i)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') field.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); ++i; }
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',') { row.Add(field.ToString()); field.Clear(); }
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
				row.Add(field.ToString()); field.Clear();
				rows.Add(row); row = new List<string>();
			}
			else field.Append(c);
		}
		if (field.Length > 0 || row.Count > 0) { row.Add(field.ToString()); rows.Add(row); }
		return rows;
	}
}
