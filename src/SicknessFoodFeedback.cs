/*
 * Answers NGUI's OnTooltip message. It shows the text localized from _tooltipLocId when show is
 * true and clears the tooltip otherwise.
 */
using UnityEngine;

public class SicknessFoodFeedback : TPBehavior 
{
	#region Debug class
	#pragma warning disable 1591
	// Must be public so that it is serialized
	[System.Serializable]
	public class SicknessFoodFeedbackDebug
	{
		
	};
	#pragma warning restore 1591
	#endregion

	#region Vars inspector / caches
	[SerializeField]
	private string _tooltipLocId = string.Empty;

	// PUBLIC EDITOR
	public SicknessFoodFeedbackDebug	CustomDebug = new SicknessFoodFeedbackDebug();
	#endregion

	#region Unity methods
	protected override void Awake()
	{
		base.Awake();
	}

	protected override void Start()
	{
		base.Start();
	}
	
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
	#endregion
	
	#region External methods
	/// <summary>
	/// Can stay private because NGUI reaches it by message name, not by a direct call. Passing null
	/// text to UITooltip.ShowText hides the tooltip.
	/// </summary>
	private void OnTooltip(bool show)
	{
		if (show)
		{
			UITooltip.ShowText(Localization.Get(_tooltipLocId));
		}
		else
		{
			UITooltip.ShowText(null);		
		}
	}
	#endregion

	#region Debug & Unity editor
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	#endregion
}
