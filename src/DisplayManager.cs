using UnityEngine;

/**
 * [Singleton] Display mode and resolution chosen in the options, applied through Screen. The mode
 * is kept in the player preferences; the player keeps the resolution itself.
 */
public class DisplayManager : TPSingleton<DisplayManager>
{
	public enum E_DisplayMode
	{
		Windowed,
		Fullscreen,
		/// <summary>
		/// Fullscreen at the desktop's resolution, the cameras kept to __LETTERBOX_ASPECT by black
		/// bands; no resolution to choose.
		/// </summary>
		FullscreenLetterboxed
	}

	protected const float __LETTERBOX_ASPECT = 16f / 9f;

	/// <summary>
	/// A scene that must not be letterboxed while it loads sets it; the game's Logic clears it
	/// when loaded.
	/// </summary>
	[SerializeField]
	protected bool _dontLetterboxUntilToldTo;

	protected Resolution[] _resolutions;
	protected int _resolutionIndex;

	public E_DisplayMode DisplayMode { get; protected set; }


	#region Unity Methods
	protected override void Awake()
	{
		base.Awake();

		DisplayMode = (E_DisplayMode)PlayerPrefs.GetInt(Constants.__PLAYER_PREF_DISPLAY_MODE, (int)(Screen.fullScreen ? E_DisplayMode.Fullscreen : E_DisplayMode.Windowed));

		// Starts on the resolution the player restored, else the largest.
		_resolutions = Screen.resolutions;
		_resolutionIndex = _resolutions.Length - 1;
		for(int i = 0; i < _resolutions.Length; i++) {
			if(_resolutions[i].width == Screen.width && _resolutions[i].height == Screen.height) _resolutionIndex = i;
		}
	}

	protected override void Start()
	{
		base.Start();

		Apply();
	}
	#endregion


	#region Public Methods
	public void NextDisplayMode()
	{
		DisplayMode = (E_DisplayMode)Mathf.Repeat((int)DisplayMode + 1, 3);
		Apply();
	}

	public void PreviousDisplayMode()
	{
		DisplayMode = (E_DisplayMode)Mathf.Repeat((int)DisplayMode - 1, 3);
		Apply();
	}

	public void NextResolution()
	{
		_resolutionIndex = (int)Mathf.Repeat(_resolutionIndex + 1, _resolutions.Length);
		Apply();
	}

	public void PreviousResolution()
	{
		_resolutionIndex = (int)Mathf.Repeat(_resolutionIndex - 1, _resolutions.Length);
		Apply();
	}

	public Resolution _ChosenResolution {
		get {
			return _resolutions[_resolutionIndex];
		}
	}

	public bool DontLetterboxUntilToldTo {
		get {
			return _dontLetterboxUntilToldTo;
		}
		set {
			_dontLetterboxUntilToldTo = value;
			ApplyLetterbox();
		}
	}
	#endregion


	#region Apply
	protected void Apply()
	{
		PlayerPrefs.SetInt(Constants.__PLAYER_PREF_DISPLAY_MODE, (int)DisplayMode);

		Resolution resolution = (DisplayMode == E_DisplayMode.FullscreenLetterboxed) ? Screen.currentResolution : _ChosenResolution;
		Screen.SetResolution(resolution.width, resolution.height, DisplayMode != E_DisplayMode.Windowed);
		ApplyLetterbox();
	}

	protected void ApplyLetterbox()
	{
		Rect rect = new Rect(0f, 0f, 1f, 1f);
		if(DisplayMode == E_DisplayMode.FullscreenLetterboxed && !_dontLetterboxUntilToldTo) {
			// Bands above and below on a taller screen, on the sides on a wider one.
			float height01 = ((float)Screen.width / Screen.height) / __LETTERBOX_ASPECT;
			rect = (height01 < 1f) ? new Rect(0f, (1f - height01) * 0.5f, 1f, height01) : new Rect((1f - 1f / height01) * 0.5f, 0f, 1f / height01, 1f);
		}
		foreach(Camera cam in Camera.allCameras) {
			cam.rect = rect;
		}
	}
	#endregion
}
