// Replacement for NGUI: NGUIText, text helpers: colour markup and a fixed-width measure (a character is
// half the font size wide) of the label last handed over by UILabel.UpdateNGUIText.
using UnityEngine;

public static class NGUIText
{
	public static int fontSize = 16;
	public static float rectWidth = 1000000f;
	public static float rectHeight = 1000000f;

	// "RRGGBB", as in NGUI's [RRGGBB]text[-] markup.
	public static string EncodeColor(Color c)
	{
		return string.Format("{0:X2}{1:X2}{2:X2}", To255(c.r), To255(c.g), To255(c.b));
	}

	static int To255(float v) { return Mathf.Clamp(Mathf.RoundToInt(v * 255f), 0, 255); }

	// How many characters must go from the text for the rest to fit on one line of the label.
	public static int CalculateOffsetToFit(string text)
	{
		if (string.IsNullOrEmpty(text)) return 0;
		int fit = Mathf.FloorToInt(rectWidth / Mathf.Max(1f, fontSize * 0.5f));
		return Mathf.Max(0, text.Length - fit);
	}
}
