/*
 * Ties a game object's active state to a named GameFlag. Awake looks up the flag and subscribes to
 * it. It applies the current value at once if GameFlags has already initialized; otherwise it
 * waits for the event that flag initialization raises. OnDestroy unsubscribes.
 */
using UnityEngine;

public class FlaggedEntity : TPBehavior
{
	public string FlagName;
	public bool KeepEntityWhenFlaggedOut;
	
	protected Entity _myEntity;
	protected GameFlag _gameFlag;
	
	public FlaggedEntityDebug CustomDebug;


	#region TPBehavior
	protected override void Awake()
	{
		GameFlag gameFlag = TPSingleton<GameFlags>.Get(false).GetFlag(FlagName);
		if (gameFlag == null)
		{
			TPDebug.LogError(string.Format("Couldn't find the flag \"{0}\" in GameFlags! Disabling self...", FlagName), this);
			// A flag name that isn't found disables this component, and nothing is subscribed.
			enabled = false;
			return;
		}
		_myEntity = GetComponent<Entity>();
		_gameFlag = gameFlag;
		gameFlag.ValueChanged += OnFlagValueChanged;
		if (TPSingleton<GameFlags>.Get(false)._IsInited)
		{
			OnFlagValueChanged(gameFlag.value);
		}
	}
	
	private void OnDestroy()
	{
		// The flag can outlive this object, so it must stop calling it.
		if (_gameFlag != null)
		{
			_gameFlag.ValueChanged -= OnFlagValueChanged;
		}
	}
	
	
	private void OnFlagValueChanged(bool val)
	{
		// True activates the object; false deactivates it unless KeepEntityWhenFlaggedOut is set.
		// The entity is notified either way.
		if (val || !KeepEntityWhenFlaggedOut)
		{
			gameObject.SetActive(val);
		}
		if (_extendedDebug.Logs)
		{
			TPDebug.Log(string.Format("OnFlagValueChanged => {0}", val), this);
		}

		if (_myEntity != null)
		{
			_myEntity.OnEntityFlagValueChanged(val);
		}
	}
	#endregion
	
	#region Classes
	[System.Serializable]
	public class FlaggedEntityDebug
	{

	}
	#endregion
}
