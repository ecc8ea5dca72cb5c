// Replacement for NGUI: UIToggle, a checkbox or (with a group) a radio button; a click switches it and
// a change runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> _list = new List<UIToggle>();

	public int group = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] bool mValue;

	public bool value
	{
		get { return mValue; }
		set
		{
			if (mValue == value) return;
			mValue = value;
			if (value && group != 0)
				foreach (UIToggle t in _list.ToArray())
					if (t != this && t.group == group) t.value = false;
			EventDelegate.Execute(onChange);
		}
	}

	void OnEnable() { _list.Add(this); }
	void OnDisable() { _list.Remove(this); }

	void OnClick()
	{
		if (enabled) value = group != 0 || !mValue;
	}
}
