// Stand-in for the Unity engine (Animator, RuntimeAnimatorController, AnimatorStateInfo): a state machine driven by controller data the scenes set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		internal class State { public string name, endEvent, next; public float length; public Action<GameObject> apply; public readonly List<(float time, string method)> events = new List<(float, string)>(); }
		internal class Transition { public string from, parameter, to; public bool value; }
		internal readonly Dictionary<string, State> _states = new Dictionary<string, State>();
		internal readonly List<Transition> _transitions = new List<Transition>();
		public string defaultState;

		// A state: its clip length in seconds (0 = loops forever), the animation event sent when the clip ends, and the state that follows.
		public RuntimeAnimatorController AddState(string name, float length = 0f, string endEvent = null, string next = null)
		{
			_states[name] = new State { name = name, length = length, endEvent = endEvent, next = next };
			defaultState ??= name;
			return this;
		}
		// fromState null = any state; parameter = a trigger, or a bool that must equal boolValue.
		public RuntimeAnimatorController AddTransition(string fromState, string parameter, string toState, bool boolValue = true)
		{
			_transitions.Add(new Transition { from = fromState, parameter = parameter, to = toState, value = boolValue });
			return this;
		}
		// What the state's clip sets on the object when the state starts (e.g. a panel's alpha).
		public RuntimeAnimatorController AddCurve(string state, Action<GameObject> apply)
		{
			_states[state].apply = apply;
			return this;
		}
		// An animation event sent at the given time of a state's clip.
		public RuntimeAnimatorController AddEvent(string state, float time, string method)
		{
			_states[state].events.Add((time, method));
			return this;
		}
	}

	public struct AnimatorStateInfo
	{
		internal string _name;
		public bool IsName(string name) => _name == name;
	}

	public class Animator : Behaviour
	{
		[NonSerialized] readonly HashSet<string> _triggers = new HashSet<string>();
		[NonSerialized] readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
		[NonSerialized] RuntimeAnimatorController.State _state;
		[NonSerialized] float _stateTime;
		[NonSerialized] bool _ended;
		RuntimeAnimatorController _controller;

		public RuntimeAnimatorController runtimeAnimatorController { get => _controller; set { _controller = value; Enter(value?.defaultState); } }

		public void SetTrigger(string name) { if (_gameObject.activeInHierarchy) _triggers.Add(name); }
		public void ResetTrigger(string name) => _triggers.Remove(name);
		public void SetBool(string name, bool value) { if (_gameObject.activeInHierarchy) _bools[name] = value; }
		public bool GetBool(string name) => _bools.TryGetValue(name, out bool v) && v;

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { _name = _state?.name };

		void Enter(string name)
		{
			_state = name != null && _controller != null && _controller._states.TryGetValue(name, out var s) ? s : null;
			_stateTime = 0f;
			_ended = false;
			_state?.apply?.Invoke(gameObject);
		}

		void OnEnable() => Enter(_controller?.defaultState);
		void OnDisable() { if (!_gameObject.activeInHierarchy) { _triggers.Clear(); _bools.Clear(); } }

		internal void Tick()
		{
			if (_controller == null) return;
			foreach (var t in _controller._transitions)
			{
				if (t.from != null && t.from != _state?.name) continue;
				if (_triggers.Contains(t.parameter)) _triggers.Remove(t.parameter);
				else if (!_bools.TryGetValue(t.parameter, out bool b) || b != t.value || (t.from == null && t.to == _state?.name)) continue;
				Enter(t.to);
				break;
			}
			var state = _state;
			if (state == null) return;
			float before = _stateTime;
			_stateTime += Time.deltaTime;
			foreach (var (time, method) in state.events)
				if (time >= before && time < _stateTime && _state == state && isActiveAndEnabled) SendMessage(method, SendMessageOptions.DontRequireReceiver);
			if (_ended || _state != state || (state.length > 0f && _stateTime < state.length) || (state.length <= 0f && state.endEvent == null && state.next == null)) return;
			_ended = true;
			if (state.endEvent != null) SendMessage(state.endEvent, SendMessageOptions.DontRequireReceiver);
			if (state.next != null && _state == state) Enter(state.next);
		}
	}
}
