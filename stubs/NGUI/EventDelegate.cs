// Replacement for NGUI: EventDelegate, a call kept as target + method name (so it survives cloning) or as a plain callback.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[NonSerialized] Callback mCallback;

	static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

	public EventDelegate() { }

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	public EventDelegate(Callback call)
	{
		if (call.Target is MonoBehaviour mb && call.Method.GetParameters().Length == 0) { mTarget = mb; mMethodName = call.Method.Name; }
		else mCallback = call;
	}

	public bool Execute()
	{
		if (mCallback != null)
		{
			if (mCallback.Target is UnityEngine.Object o && o == null) return false;
			mCallback();
			return true;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		MethodInfo m = FindMethod(mTarget.GetType(), mMethodName);
		if (m == null)
		{
			Debug.LogError("EventDelegate: no method " + mMethodName + "() on " + mTarget.GetType().Name);
			return false;
		}
		m.Invoke(mTarget, BindingFlags.DoNotWrapExceptions, null, null, null);
		return true;
	}

	static MethodInfo FindMethod(Type type, string name)
	{
		MethodInfo m;
		if (_methods.TryGetValue((type, name), out m)) return m;
		for (Type t = type; t != null && m == null; t = t.BaseType)
			m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
		return _methods[(type, name)] = m;
	}

	public override bool Equals(object obj)
	{
		EventDelegate d = obj as EventDelegate;
		if (d == null) return false;
		if (mCallback != null || d.mCallback != null) return mCallback == d.mCallback;
		return ReferenceEquals(mTarget, d.mTarget) && mMethodName == d.mMethodName;
	}

	public override int GetHashCode()
	{
		return mCallback != null ? mCallback.GetHashCode() : (mMethodName ?? "").GetHashCode();
	}

	/// <summary>
	/// Each entry runs once per call and stays in the list. NGUI's own version also drops entries
	/// marked one-shot, which this stub cannot mark.
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
		{
			if (d == null) continue;
			d.Execute();
		}
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		Set(list, new EventDelegate(callback));
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		list.Clear();
		list.Add(del);
	}
}
