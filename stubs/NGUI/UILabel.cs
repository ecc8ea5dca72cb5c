// Replacement for NGUI: UILabel, a widget holding its text (with NGUI's [b], [RRGGBB]...[-] markup as set) and font size.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;

	public string text { get { return mText; } set { mText = value ?? ""; } }

	public int fontSize { get { return mFontSize; } set { mFontSize = value; } }

	// Hands this label's size and font size to NGUIText, whose measuring calls follow.
	public void UpdateNGUIText()
	{
		NGUIText.fontSize = mFontSize;
		NGUIText.rectWidth = mWidth;
		NGUIText.rectHeight = mHeight;
	}
}
