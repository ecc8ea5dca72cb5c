using UnityEngine;



/// <summary>
/// Sets the quest text labels from the current quest and plays their sounds, through public
/// methods.
/// </summary>
public class SetQuestText : TPBehavior
{
	#region Attributes
	
	// Exposed References
	[SerializeField] protected UILabel						_questText;
	[SerializeField] protected UILabel						_signQuestText;
	[SerializeField] protected UILocalize					_questLoc;
	[SerializeField] protected UILocalize					_signQuestLoc;
	[SerializeField] protected UIPlaySound					_swipeSfx;
	[SerializeField] protected UIPlaySound					_checkSfx;


	// Internal members
	public SetQuestTextDebug		CustomDebug;
	
	#endregion
	
	#region Unity
	
	// Called only once, right when this GameObject is created
	protected override void Awake ()
	{
		base.Awake();
	}

	// Called before the first Update()
	protected override void Start ()
	{
		base.Start();
	}

	// Called once per frame
	protected override void Update ()
	{
		base.Update();
	}

	// Called when the script is enabled
	protected override void OnEnable()
	{
		base.OnEnable();
	}

	// Called when the script is disabled
	protected override void OnDisable()
	{
		base.OnDisable();
	}
	
	#endregion
	
	public void SetText()
	{
		// Both labels read the same current quest text key from QuestManager.
		_questText.SetLocalizeKey(TPSingleton<QuestManager>.Get()._CurrentQuestText);
	}

	public void SetSignText()
	{
		_signQuestText.SetLocalizeKey(TPSingleton<QuestManager>.Get()._CurrentQuestText);
	}

	/// <summary>
	/// A missing swipe sound is skipped so the caller does not fail when none is assigned.
	/// </summary>
	public void PlaySwipeSfx()
	{
		if(_swipeSfx == null)
			return;

		_swipeSfx.Play();
	}
	
	/// <summary>
	/// A missing check sound is skipped so the caller does not fail when none is assigned.
	/// </summary>
	public void PlayCheckSfx()
	{
		if (_checkSfx != null)
			_checkSfx.Play();
	}
	
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	
	#region Internal use
	[System.Serializable]
	public class SetQuestTextDebug
	{
		
	}
	#endregion
}
