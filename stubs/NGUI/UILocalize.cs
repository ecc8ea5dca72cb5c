// Replacement for NGUI: UILocalize, puts Localization's text for its key on the label of its object.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
	public string key;
	bool mStarted;

	void OnEnable() { if (mStarted) OnLocalize(); }

	void Start()
	{
		mStarted = true;
		OnLocalize();
	}

	void OnLocalize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null) return;
		if (string.IsNullOrEmpty(key)) key = label.text;
		if (!string.IsNullOrEmpty(key)) label.text = Localization.Get(key);
	}
}
