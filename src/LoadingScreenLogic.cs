/*
 * Loads the scene named in PlayerPrefs "SceneToLoad" asynchronously as soon as this scene starts,
 * falling back to "MainMenu" if the key is missing. The screen is kept from sleeping during the
 * load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class LoadingScreenLogic : TPSingleton<LoadingScreenLogic>
{
	[SerializeField] private UILabel _loadingLbl;
	/// <summary>
	/// The "Game" initializer is always overwritten in Awake.
	/// </summary>
	private string _sceneToLoad = "Game";
	private AsyncOperation sceneLoading;
	
	public LoadingScreenLogicDebug CustomDebug;
	
	#region Init
	protected override void Awake()
	{
		base.Awake();
		_sceneToLoad = PlayerPrefs.GetString("SceneToLoad", "MainMenu");
	}
	
	
	protected override void Start()
	{
		base.Start();

		// Stops the device from dimming or sleeping during a long load.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		StartCoroutine(LoadNextScene());
	}
	#endregion
	
	#region Functions
	protected override void Update()
	{
		base.Update();
	}
	
	
	protected override void OnEnable()
	{
		base.OnEnable();
	}
	
	
	protected override void OnDisable()
	{
		base.OnDisable();
	}
	
	
	IEnumerator LoadNextScene()
	{
		sceneLoading = Application.LoadLevelAsync(_sceneToLoad);
		// Yielding the AsyncOperation resumes this coroutine once loading has finished.
		yield return sceneLoading;

		// Hands screen sleep back to the system setting.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}
	#endregion
	
	#region Utilities
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	#endregion
	
	#region Classes
	[System.Serializable]
	public class LoadingScreenLogicDebug
	{
		
	}
	#endregion
}
