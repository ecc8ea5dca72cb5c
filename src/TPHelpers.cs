using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The studio's helpers; most are also extension methods.
/// </summary>
public static class TPHelpers
{
	// Marks "no value" where a Vector2 is returned or passed.
	public static readonly Vector2 __VECTOR2_ERROR = new Vector2(float.MinValue, float.MinValue);

	#region Comparison
	public enum E_GenericComparison
	{
		Equal,
		NotEqual,
		Less,
		LessOrEqual,
		Greater,
		GreaterOrEqual
	}

	public static bool GenericComparison(float a, float b, E_GenericComparison comparison)
	{
		switch (comparison)
		{
			case E_GenericComparison.Equal: return a == b;
			case E_GenericComparison.NotEqual: return a != b;
			case E_GenericComparison.Less: return a < b;
			case E_GenericComparison.LessOrEqual: return a <= b;
			case E_GenericComparison.Greater: return a > b;
			default: return a >= b;
		}
	}

	public static bool IsApproxEqual(float a, float b, float tolerance)
	{
		return Mathf.Abs(a - b) <= tolerance;
	}
	#endregion

	#region Enums
	// Position of the value among the enum's values, in the order of their numeric values.
	public static int EnumAsIndex<T>(T value) where T : struct
	{
		return Array.IndexOf(Enum.GetValues(typeof(T)), value);
	}

	public static T HighestValueInEnum<T>() where T : struct
	{
		return Enum.GetValues(typeof(T)).Cast<T>().Max();
	}
	#endregion

	#region Hierarchy
	// The first T on the object itself or on one of its ancestors.
	public static T FindInParents<T>(this GameObject go) where T : Component
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	// Depth-first search of the descendants for the given name.
	public static Transform RecursiveFind(this Transform parent, string name)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name == name) return child;
			Transform found = child.RecursiveFind(name);
			if (found != null) return found;
		}
		return null;
	}

	// Appends the T components of t and of all its descendants to result.
	public static void RecursiveGetComponents<T>(Transform t, ref T[] result) where T : Component
	{
		T[] own = t.GetComponents<T>();
		if (own.Length > 0)
		{
			int count = result.Length;
			Array.Resize(ref result, count + own.Length);
			own.CopyTo(result, count);
		}
		for (int i = 0; i < t.childCount; i++)
			RecursiveGetComponents<T>(t.GetChild(i), ref result);
	}

	// Objects whose layer is in ignoredLayers keep it; their children are still visited.
	public static void SetLayerRecursively(GameObject go, int layer, List<int> ignoredLayers = null)
	{
		if (ignoredLayers == null || !ignoredLayers.Contains(go.layer)) go.layer = layer;
		for (int i = 0; i < go.transform.childCount; i++)
			SetLayerRecursively(go.transform.GetChild(i).gameObject, layer, ignoredLayers);
	}
	#endregion

	#region Sprites and colors
	// The pivot as a fraction of the sprite's size (0,0 = bottom left); centered for an empty sprite.
	public static Vector2 GetSpritePivot(this Sprite sprite)
	{
		Bounds b = sprite.bounds;
		return new Vector2(b.size.x == 0f ? 0.5f : -b.min.x / b.size.x, b.size.y == 0f ? 0.5f : -b.min.y / b.size.y);
	}

	// h, s and v in 0..1; v is clamped.
	public static Color HSVToRGB(float h, float s, float v)
	{
		v = Mathf.Clamp01(v);
		h = (h - Mathf.Floor(h)) * 6f;
		int sector = (int)h;
		float f = h - sector, p = v * (1f - s), q = v * (1f - s * f), t = v * (1f - s * (1f - f));
		switch (sector)
		{
			case 0: return new Color(v, t, p);
			case 1: return new Color(q, v, p);
			case 2: return new Color(p, v, t);
			case 3: return new Color(p, q, v);
			case 4: return new Color(t, p, v);
			default: return new Color(v, p, q);
		}
	}

	public static void RGBToHSV(Color c, out float h, out float s, out float v)
	{
		float max = Mathf.Max(c.r, Mathf.Max(c.g, c.b)), delta = max - Mathf.Min(c.r, Mathf.Min(c.g, c.b));
		v = max;
		s = max > 0f ? delta / max : 0f;
		if (delta == 0f) h = 0f;
		else if (max == c.r) h = ((c.g - c.b) / delta + 6f) % 6f / 6f;
		else if (max == c.g) h = ((c.b - c.r) / delta + 2f) / 6f;
		else h = ((c.r - c.g) / delta + 4f) / 6f;
	}
	#endregion

	#region NGUI formatting
	// NGUI colour-coded values: green when good, red when bad; a zero stays plain unless colorZero
	// (it then counts as positive).
	public static string NguiFormattedColoredStringDisplay(string text, Color color)
	{
		return string.Format("[{0}]{1}[-]", NGUIText.EncodeColor(color), text);
	}

	public static string NguiFormattedColoredFloatDisplay(float value, bool positiveIsBad = true, bool colorZero = false)
	{
		return NguiColoredValue(value.ToString(), value, positiveIsBad, colorZero);
	}

	public static string NguiFormattedColoredIntDisplay(int value, bool positiveIsBad = true, bool colorZero = false)
	{
		return NguiColoredValue(value.ToString(), value, positiveIsBad, colorZero);
	}

	// Like the above with a "+" before positive values and a "%" after when percent.
	public static string NguiFormattedSignedAndColoredFloatDisplay(float value, bool positiveIsBad = false, bool colorZero = false, bool percent = true)
	{
		return NguiColoredValue((value > 0f ? "+" : "") + value + (percent ? "%" : ""), value, positiveIsBad, colorZero);
	}

	public static string NguiFormattedSignedAndColoredIntDisplay(int value, bool positiveIsBad = false, bool colorZero = false, bool percent = true)
	{
		return NguiFormattedSignedAndColoredFloatDisplay(value, positiveIsBad, colorZero, percent);
	}

	private static string NguiColoredValue(string text, float value, bool positiveIsBad, bool colorZero)
	{
		if (value == 0f && !colorZero) return text;
		return NguiFormattedColoredStringDisplay(text, (value >= 0f) != positiveIsBad ? Color.green : Color.red);
	}

	// Sets the UILocalize key of the label's object and shows its text now.
	public static void SetLocalizeKey(this UILabel label, string key)
	{
		UILocalize localize = label.GetComponent<UILocalize>();
		if (localize == null) localize = label.gameObject.AddComponent<UILocalize>();
		localize.key = key;
		label.text = Localization.Get(key);
	}
	#endregion

	#region Collections and strings
	// Fisher-Yates with UnityEngine.Random, so a seeded run repeats.
	public static void Shuffle<T>(IList<T> list)
	{
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			T tmp = list[i];
			list[i] = list[j];
			list[j] = tmp;
		}
	}

	public static string RemoveFirstOccurrence(this string s, string toRemove)
	{
		int index = s.IndexOf(toRemove, StringComparison.Ordinal);
		return index < 0 ? s : s.Remove(index, toRemove.Length);
	}
	#endregion
}
