/*
 * Plays the intro video full screen as soon as the scene starts, then hands off to the loading
 * screen. The next scene's id is written to PlayerPrefs under "SceneToLoad" before "LoadingScreen"
 * is loaded, and LoadingScreenLogic reads that key to pick what to load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IntroLogic : TPSingleton<IntroLogic>
{
	#region Members
    [SerializeField]
    protected Renderer _movieTextureHolder;
    /// <summary>
    /// Passed as the movie path to Handheld.PlayFullScreenMovie.
    /// </summary>
    public string _videoName;

    [SerializeField]
    protected string _nextLevelId = "Game";

    protected float _lastRegisteredClickTime = 0.0f;

    protected float _max_time_for_double_tap = 1.0f;

    /// <summary>
    /// Holds the enumerator started in Start.
    /// </summary>
    public IEnumerator _videoCoroutine
    {
        get;
        protected set;
    }

	public IntroLogicDebug CustomDebug;

    private bool _wantToPlayMovie = false;
    private bool _movieStarted = false;
	#endregion
	
	#region Init
	protected override void Awake()
	{
        base.Awake();
        _movieStarted = false;
    }

    
    protected override void Start()
	{
        base.Start();
        _videoCoroutine = this.PlayStreamingVideo(_videoName);
        StartCoroutine(_videoCoroutine);

    }

    protected IEnumerator PlayStreamingVideo(string url)
    {
        // CancelOnInput lets the player skip the movie by touching the screen.
        Handheld.PlayFullScreenMovie(url, Color.black, FullScreenMovieControlMode.CancelOnInput);

        // Waits for two end-of-frame points after the movie call before changing scene.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        OnScreenFadeOutFinish();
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
	
	
    public void PlayMovie()
    {
    }

    public void OnScreenFadeInFinish()
    {
    }

    public void OnScreenFadeOutFinish()
    {
        PlayerPrefs.SetString("SceneToLoad", _nextLevelId);
        Application.LoadLevel("LoadingScreen");
    }
    #endregion
    
    #region Utilities
    protected override void DebugInputs()
	{
		base.DebugInputs ();
	}
	#endregion
	
	#region Classes
	[System.Serializable]
	public class IntroLogicDebug
	{
		
	}
	#endregion
}
