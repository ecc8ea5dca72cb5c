// Replacement for NGUI: UIButton, runs its onClick delegates when clicked. isEnabled false switches the
// object's events off, as NGUI did by disabling the collider.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] internal bool _receivesEvents = true;

	public bool isEnabled
	{
		get { return enabled && _receivesEvents; }
		set { _receivesEvents = value; }
	}

	void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}
