using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Base of the studio's behaviours: overridable Unity messages, cached transform, per-object debug
/// settings, a cache mask, and registries of sub-components keyed by lowercase type name.
/// </summary>
public class TPBehavior : MonoBehaviour
{
	#region Debug
	[Serializable]
	public class ExtendedDebug
	{
		public bool Logs;
	}

	[SerializeField] protected ExtendedDebug _extendedDebug = new ExtendedDebug();
	#endregion

	#region Cache
	[NonSerialized] private Transform _cachedTransform;
	public Transform _transform { get { if (_cachedTransform == null) _cachedTransform = transform; return _cachedTransform; } }

	protected int _cacheMask;
	#endregion

	#region Sub-components
	public class SubComponentsList
	{
		public Component[] SubComponents;
		public int __IterationIndex;
	}

	[NonSerialized] protected Dictionary<string, SubComponentsList> AllMySubComponents = new Dictionary<string, SubComponentsList>();

	protected bool AreSubComponentsRegistered<T>() where T : Component
	{
		return AllMySubComponents.ContainsKey(SubComponentsKey<T>());
	}

	/// <summary>
	/// Registers this object's and its children's T components, replacing a previous registration.
	/// </summary>
	protected void RegisterSubComponents<T>(bool includeInactive = true) where T : Component
	{
		AllMySubComponents[SubComponentsKey<T>()] = new SubComponentsList() { SubComponents = GetComponentsInChildren<T>(includeInactive) };
	}

	/// <summary>
	/// Visits the registered T components in order, __IterationIndex holding the visited index.
	/// Nothing happens if they were never registered.
	/// </summary>
	protected void DoToAllSubComponents<T>(Action<T> action) where T : Component
	{
		SubComponentsList list;
		if (!AllMySubComponents.TryGetValue(SubComponentsKey<T>(), out list)) return;
		for (list.__IterationIndex = 0; list.__IterationIndex < list.SubComponents.Length; list.__IterationIndex++)
			action((T)list.SubComponents[list.__IterationIndex]);
	}

	private static string SubComponentsKey<T>()
	{
		return typeof(T).Name.ToLowerInvariant();
	}
	#endregion

	#region Unity API
	protected virtual void Awake()
	{
		// A fresh registry, so a copy of an already awake object never shares its original's.
		AllMySubComponents = new Dictionary<string, SubComponentsList>();
	}

	protected virtual void Start() { }

	protected virtual void Update()
	{
		if (TPDebug._InputsEnabled) DebugInputs();
	}

	protected virtual void OnEnable() { }

	protected virtual void OnDisable() { }

	protected virtual void OnApplicationQuit() { }
	#endregion

	#region Utils
	public virtual void Init() { }

	protected virtual void DebugInputs() { }
	#endregion
}
