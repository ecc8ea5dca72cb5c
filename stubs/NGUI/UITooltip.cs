// Replacement for NGUI: UITooltip, the one tooltip of the interface: ShowText puts the text on its label
// (alpha 1) or hides it (null or empty: alpha 0).
using UnityEngine;

public class UITooltip : MonoBehaviour
{
	public UILabel text;
	static UITooltip mInstance;

	void Awake() { mInstance = this; }
	void OnDestroy() { if (mInstance == this) mInstance = null; }

	public static void ShowText(string tooltipText)
	{
		if (mInstance == null || mInstance.text == null) return;
		bool show = !string.IsNullOrEmpty(tooltipText);
		mInstance.text.text = show ? tooltipText : "";
		mInstance.text.alpha = show ? 1f : 0f;
	}
}
