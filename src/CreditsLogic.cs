/*
 * Runs the credits scene. Awake reads two PlayerPrefs flags, and Start uses them to hide the skip
 * label and either disable a set of objects or rescale and pin them to the screen's bottom
 * corners, then fades in from black. Pressing Escape (only when coming from the menu) or calling
 * Finish starts a single fade-out, whose callback stores the next level id and loads the loading
 * scene.
 */
using UnityEngine;

public class CreditsLogic : TPSingleton<CreditsLogic> 
{
	#region Inspector vars
	[SerializeField] protected UILabel 		_escapeToSkipLbl			= null;
	[SerializeField] protected GameObject[] _toDisableIfNotFinished		= null;
	[SerializeField] protected string		_nextLevelId				= "MainMenu";
	#endregion

	#region Public vars
	public Camera _cameraAspectRatioToCheck			= null;
	#endregion

	#region Private vars
	bool 	_comesFromMainMenu 	= true;
	bool 	_creditsUpgraded	= false;
	bool	_isFinished			= false;
	#endregion

	#region MonoBehaviour funcs
	protected override void Awake ()
	{
		base.Awake();
		
		// A missing key defaults to 1, so the scene counts as reached from the main menu unless
		// told otherwise.
		_comesFromMainMenu =  PlayerPrefs.GetInt("ComingFromMenu", 1) == 1;
		_creditsUpgraded = PlayerPrefs.GetInt("CreditsUpg", 0) == 1;
	}
	
	protected override void Start()
	{
		base.Start();
		
		if( !_comesFromMainMenu )
			_escapeToSkipLbl.gameObject.SetActive(false);

		if (!_creditsUpgraded)
		{
			if (_toDisableIfNotFinished != null)
			{
				for (int i = 0; i < _toDisableIfNotFinished.Length; i++)
				{
					if (_toDisableIfNotFinished[i] != null)
					{
						_toDisableIfNotFinished[i].SetActive(false);
					}
				}
			}
		}
		else
		{
			float width = 0.0f, height = 0.0f;
			
			// The aspect is rounded to two decimals with the invariant culture so the string match
			// works whatever the locale's decimal separator; a 16:9 screen gives "1.78" and leaves
			// the objects as placed.
			if (_cameraAspectRatioToCheck.aspect.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) != "1.78")
			{
				// The loop stops one short, so the last array element is never rescaled or moved.
				for (int i = 0; i < _toDisableIfNotFinished.Length - 1; i++)
				{
					if (_cameraAspectRatioToCheck.aspect.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) == "1.33") // iPad 2 0.75
					    _toDisableIfNotFinished[i].transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
					else if (_cameraAspectRatioToCheck.aspect.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) == "1.60") // iPhone 3GS 0.63953488372093 (iPhone 4S = 0.66)
						_toDisableIfNotFinished[i].transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
						
					if (_toDisableIfNotFinished[i].GetComponent<SpriteRenderer>() != null)
					{
						width = _toDisableIfNotFinished[i].transform.localScale.x * _toDisableIfNotFinished[i].GetComponent<SpriteRenderer>().sprite.bounds.size.x;
						height = _toDisableIfNotFinished[i].transform.localScale.y * _toDisableIfNotFinished[i].GetComponent<SpriteRenderer>().sprite.bounds.size.y;
						
						// Even indices go to the bottom-left corner and odd ones to the
						// bottom-right, offset by half the scaled sprite size so the edge touches
						// the corner; a sprite 2 units wide sits with its centre 1 unit in from
						// the side.
						if (i % 2 == 0)
						{
							_toDisableIfNotFinished[i].transform.position = _cameraAspectRatioToCheck.ViewportToWorldPoint(new Vector3(0.0f, 0.0f, 0.0f))
								+ new Vector3(width / 2, height / 2, 10.0f);
						}
						else
						{
							_toDisableIfNotFinished[i].transform.position = _cameraAspectRatioToCheck.ViewportToWorldPoint(new Vector3(1.0f, 0.0f, 0.0f))
								+ new Vector3(-width / 2, height / 2, 10.0f);
						}
					}
				}
			}
		}

		CameraFade.StartAlphaFade(Color.black, true, 1.0f, 0.0f, OnScreenFadeInFinish, false);
		_isFinished = false;
	}
	
	protected override void Update()
	{
		base.Update();
		
		if (_comesFromMainMenu && !_isFinished && Input.GetKeyDown(KeyCode.Escape) )
			Finish();
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
	}
	#endregion
	
	#region Public funcs
	public void Finish()
	{
		if( _isFinished )
			return;

		// The flag set below makes both Escape and repeated Finish calls start only one fade-out.
		CameraFade.StartAlphaFade(Color.black, false, 1.0f, 0.0f, OnScreenFadeOutFinish, true);

		_isFinished = true;
	}

	public void OnScreenFadeInFinish() 
	{
	}
	public void OnScreenFadeOutFinish()
	{
		// The next level id is stored under SceneToLoad before the scene named LoadingScreen is
		// loaded.
		PlayerPrefs.SetString("SceneToLoad", _nextLevelId);
		Application.LoadLevel("LoadingScreen");
	}
	#endregion
}
