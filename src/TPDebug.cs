/*
 * Holds process-wide debug switches as static properties that only the Toggle methods can change,
 * and gates the log wrappers on _LogsEnabled. Logs start on through the static constructor, while
 * the other switches keep their default of false until toggled.
 */
using UnityEngine;

/// <summary>
/// The studio's log channel (switched off as a whole by ToggleAllLogs) and the debug switches:
/// debug inputs (TPBehavior.DebugInputs), FPS and on-screen display flags (nothing is drawn).
/// </summary>
public static class TPDebug
{
	public static bool _LogsEnabled { get; private set; }
	/// <summary>
	/// TPBehavior.Update reads this every frame to decide whether DebugInputs runs.
	/// </summary>
	public static bool _InputsEnabled { get; private set; }
	public static bool _FPSDisplayed { get; private set; }
	public static bool _OnscreenDisplayed { get; private set; }

	static TPDebug()
	{
		_LogsEnabled = true;
	}

	#region Logs
	public static void Log(object message, Object context = null)
	{
		// While logs are off the message is dropped, not kept for later.
		if (_LogsEnabled) Debug.Log(message, context);
	}

	public static void LogWarning(object message, Object context = null)
	{
		if (_LogsEnabled) Debug.LogWarning(message, context);
	}

	public static void LogError(object message, Object context = null)
	{
		if (_LogsEnabled) Debug.LogError(message, context);
	}
	#endregion

	#region Toggles
	public static void ToggleAllLogs()
	{
		_LogsEnabled = !_LogsEnabled;
		// This calls Debug.Log directly rather than Log, so the switch is reported even when it
		// turns logs off.
		Debug.Log("TPDebug logs " + (_LogsEnabled ? "on" : "off"));
	}

	public static void ToggleAllInputs()
	{
		_InputsEnabled = !_InputsEnabled;
		Debug.Log("TPDebug inputs " + (_InputsEnabled ? "on" : "off"));
	}

	public static void ToggleFPS()
	{
		_FPSDisplayed = !_FPSDisplayed;
		Debug.Log("TPDebug FPS display " + (_FPSDisplayed ? "on" : "off"));
	}

	public static void ToggleOnscreenDisplay()
	{
		_OnscreenDisplayed = !_OnscreenDisplayed;
		Debug.Log("TPDebug on-screen display " + (_OnscreenDisplayed ? "on" : "off"));
	}
	#endregion
}
