using UnityEngine;

/// <summary>
/// The scene's single T. The first instance to awake is registered; a later copy (e.g. one
/// coming with the next scene while the kept one lives on) never replaces it, and the copy
/// decides itself whether to go away. Asked before any Awake, the instance is searched in the scene.
/// </summary>
public class TPSingleton<T> : TPBehavior where T : TPSingleton<T>
{
	private static T _instance;

	/// <summary>
	/// The instance, or null when there is none. mayBeAbsent: true only tests for presence;
	/// false (the default) logs an error when none is found.
	/// </summary>
	public static T Get(bool mayBeAbsent = false)
	{
		if (_instance == null) _instance = (T)FindObjectOfType(typeof(T));
		if (_instance == null && !mayBeAbsent) Debug.LogError(string.Format("TPSingleton<{0}>.Get() => no instance in the scene!", typeof(T).Name));
		return _instance;
	}

	#region Unity API
	protected override void Awake()
	{
		base.Awake();
		if (_instance == null) _instance = (T)this;
	}

	private void OnDestroy()
	{
		if (_instance == this) _instance = null;
	}
	#endregion
}
