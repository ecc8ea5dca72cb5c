using UnityEngine;
using System;

/// <summary>
/// The click-catching overlay behind popups: shown by Display, hidden by Hide; a click on it hides
/// it and runs the delegate set last (once).
/// </summary>
public class TPOverlay : TPSingleton<TPOverlay>
{
	protected Action _onClick;

	#region Unity API
	protected override void Awake()
	{
		base.Awake();
		// Registered above while active, then hidden until a popup needs it.
		Hide();
	}
	#endregion

	#region Behaviour
	public void SetOnClickDelegate(Action onClick, bool display)
	{
		_onClick = onClick;
		if (display) Display();
	}

	public void Display()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	// NGUI message.
	protected void OnClick()
	{
		Action onClick = _onClick;
		_onClick = null;
		Hide();
		if (onClick != null) onClick();
	}
	#endregion
}
