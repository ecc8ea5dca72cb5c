/*
 * Runs a gathering-tools camp spot whose focus lives in game flags: clearing it sets
 * CAMP_Gather_Nothing and unsets each specific gathering flag. While enabled, it listens for the
 * day manager's day start and clears focus when nobody is assigned. Its action runs only if the
 * base conditions hold and the focus is not nothing.
 */
using UnityEngine;

public class GatheringToolsCampEntity : CampEntity
{
	public GatheringToolsCampEntityDebug CustomDebug;
	
	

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
		// Without a day manager the subscription is skipped; OnDisable mirrors this so no handler
		// stays attached to a disabled object.
		if (TPSingleton<DayManager>.Get(true) != null)
		{
			TPSingleton<DayManager>.Get().OnDayStarted += OnDayStarted;
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if (TPSingleton<DayManager>.Get(true) != null)
		{
			TPSingleton<DayManager>.Get().OnDayStarted -= OnDayStarted;
		}
	}

	public void ClearFocus()
	{
		CActionEffect.SetFlag("CAMP_Gather_Nothing", true);
		CActionEffect.SetFlag("CAMP_Gather_Wood", false);
		CActionEffect.SetFlag("CAMP_Gather_Stone", false);
		CActionEffect.SetFlag("CAMP_Gather_Rope", false);
		CActionEffect.SetFlag("CAMP_Gather_MedicinalPlants", false);
		CActionEffect.SetFlag("CAMP_Gather_All", false);
	}

	public void OnDayStarted()
	{
		if (!_HasAssignedCharacters)
		{
			ClearFocus();
		}
	}


	public override bool _NeedsToExecuteAction
	{
		get { return base._NeedsToExecuteAction && !TPSingleton<GameFlags>.Get().GetFlag("CAMP_Gather_Nothing").value; }
	}
	

	#region Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	
	[System.Serializable]
	public class GatheringToolsCampEntityDebug
	{
	}
	#endregion
}
