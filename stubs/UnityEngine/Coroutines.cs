// Stand-in for the Unity engine (YieldInstruction, WaitForSeconds, WaitForEndOfFrame, AsyncOperation, Coroutine).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal string _scene;
		internal bool _isDone;
		public bool isDone => _isDone;
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal object _wait;
		internal double _resumeAt;
		internal int _stepFrame;
		internal bool _done;
		internal readonly List<Coroutine> _waiters = new List<Coroutine>();
	}
}
