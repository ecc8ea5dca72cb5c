/*
 * Holds every GameFlag in one array. Init initializes each named flag, which fires its
 * ValueChanged event, and only then sets _IsInited. FlaggedEntity checks _IsInited to decide
 * whether to apply a flag's value immediately or wait for that event.
 */
using UnityEngine;

public class GameFlags : TPSingleton<GameFlags>
{
	public GameFlag[] Flags;
	
	public bool _IsInited { get; protected set; }

	public GameFlags.GameFlagsDebug CustomDebug;
	#region Init
	protected override void Awake()
	{
		base.Awake();
		_IsInited = false;
	}
	
	
	protected override void Start()
	{
		base.Start();
	}
	#endregion
	
	#region Functions
	public override void Init()
	{
		base.Init();
		for (int i = 0; i < this.Flags.Length; i++)
		{
			// Null entries and entries without a name are skipped and keep their current value.
			if (this.Flags[i] != null && !string.IsNullOrEmpty(this.Flags[i].Name))
			{
				if (_extendedDebug.Logs)
					TPDebug.Log("-> " + this.Flags[i].Name + " to " + this.Flags[i].ValueOnStart, null);
				this.Flags[i].Init();
			}
		}
		if (_extendedDebug.Logs)
			Debug.Log("Flags init done\n------------------");
		_IsInited = true;
	}
	
	
	/// <summary>
	/// Returns the first flag whose Name matches exactly, or null if none does.
	/// </summary>
	public GameFlag GetFlag(string name)
	{
		return System.Array.Find<GameFlag>(this.Flags, delegate(GameFlag flag) {
			return flag.Name == name;
		});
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
	public class GameFlagsDebug
	{
		public string FlagName;
	}
	#endregion
}
