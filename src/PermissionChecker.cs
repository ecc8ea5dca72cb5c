/*
 * Asks for Android external storage read permission at Start and, once it is granted, hands
 * control to the OBB check. A first refusal shows an explanation panel, and hiding that panel asks
 * again. A second refusal quits the application. The answer arrives on a static callback that is
 * subscribed in Awake and removed in OnDestroy, so a destroyed checker receives no late answers.
 */
using UnityEngine;

public class PermissionChecker : TPBehavior 
{
	// ########################################
	// Private variables
	// ########################################
	
	// References
	
	private bool _alreadyAsked = false;
	
	// ########################################
	// Protected variables
	// ########################################
	
	// References
	[SerializeField]
	protected GameObject _explanationGo = null;
	
	[SerializeField]
	protected CheckIfObbFileExists _checkObb = null;
	
	// ########################################
	// Exposed variables for debug
	// ########################################
	
	[System.Serializable]
	public class PermissionCheckerDebug
	{
	}
	public PermissionCheckerDebug CustomDebug;
	
	// ########################################
	// MonoBehaviour functions
	// ########################################
	
	// Awake
	protected override void Awake()
	{
		base.Awake();
		
		// The panel starts hidden and appears only after a first refusal.
		_explanationGo.SetActive(false);

		// The result comes back on this callback; it is subscribed here and unsubscribed on
		// destroy.
		NoodlePermissionGranter.PermissionRequestCallback += PermissionRequestCallback;
	}
	
	// OnDestroy
	private void OnDestroy()
	{
		NoodlePermissionGranter.PermissionRequestCallback -= PermissionRequestCallback;
	}
	
	// Start
	protected override void Start()
	{
		base.Start();

		RequestPermission();
	}
	
	// OnEnable
	protected override void OnEnable()
	{
		base.OnEnable();
	}
	
	// OnDisable
	protected override void OnDisable()
	{
		base.OnDisable();
	}
	
	// ########################################
	// Public functions
	// ########################################

	public void GoToNextScene()
	{
		// Only passes control on; the OBB check decides when the next scene loads.
		_checkObb.CheckObbFile();
	}

	public void RequestPermission()
	{
		NoodlePermissionGranter.GrantPermission(NoodlePermissionGranter.NoodleAndroidPermission.ExternalStorageRead);
	}

	public void DisplayExplanation()
	{
		_explanationGo.SetActive(true);
	}

	public void HideExplanation()
	{
		_explanationGo.SetActive(false);

		RequestPermission();
	}
	
	public void PermissionRequestCallback(bool granted)
	{
		Debug.Log ("Permission callback called! Is permission granted? " + granted);
		
		if (granted)
		{
			GoToNextScene();
		}
		else
		{
			// _alreadyAsked is never reset, so once the explanation has been shown, any further
			// refusal quits.
			if(_alreadyAsked)
			{
				Application.Quit();
			}
			else
			{
				_alreadyAsked = true;
				DisplayExplanation();
			}
		}
	}

	// Debug input
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}

}
