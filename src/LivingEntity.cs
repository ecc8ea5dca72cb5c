/*
 * Tracks a living entity's death once: later Kill calls are ignored, and the cause defaults to
 * "Unknown". While camp actions execute, death is only marked and _IsDeathFinalized stays false;
 * otherwise OnDeath runs at once and sets it.
 */
using UnityEngine;

public class LivingEntity : Entity
{
	public LivingEntity() { }

	public bool _IsDead { get; protected set; }
	public bool _IsDeathFinalized { get; protected set; } // To know if this finalization has to be done during update, or when in camp player interface (different scenario, inventory, etc.)
	public string _DeathCause { get; protected set; }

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



	public override void Init()
	{
		base.Init();
		_IsDeathFinalized = false;
	}

	/// <summary>
	/// Declared beside Entity.Kill() rather than overriding it, this does not remove the entity
	/// from its room.
	/// </summary>
	public void Kill(string deathCause = "Unknown")
	{
		if (_IsDead)
			return;

		if (_extendedDebug.Logs)
			TPDebug.Log(string.Format("!!! DEAD IN BERMUDA !!! {0}", deathCause), this);

		_IsDead = true;
		_DeathCause = deathCause;
		if (TPSingleton<DayManager>.Get()._ExecutingCampActions)
			return;

		OnDeath();
	}

	protected virtual void OnDeath()
	{
		_IsDeathFinalized = true;
	}


	

	#region Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();

	}

	[System.Serializable]
	public class LivingEntityDebug
	{
	}
	#endregion
}
