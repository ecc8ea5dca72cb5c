// Stand-in for the Unity engine (the player itself): host API, scene/prefab registry, lifecycle, frame loop, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> _prefabs = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> _prefabAssets = new Dictionary<string, GameObject>();
		static readonly List<GameObject> _objects = new List<GameObject>();
		static List<GameObject> _pending = new List<GameObject>();
		static int _loading;
		static bool _assetMode, _compact;
		internal static readonly List<Object> _toDestroy = new List<Object>();
		static readonly List<(Object obj, double at)> _delayedDestroy = new List<(Object, double)>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		internal static string _pendingScene;
		internal static AsyncOperation _pendingAsync;
		internal static double _time, _realTime;
		internal static int _frame;

		public static string CurrentScene { get; private set; }
		public static bool QuitRequested { get; internal set; }
		public static float FrameTime = 1f / 30f;
		public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static void RegisterScene(string name, Action build) => _scenes[name] = build;
		public static void RegisterPrefab(string resourcesPath, Func<GameObject> build) { _prefabs[resourcesPath] = build; _prefabAssets.Remove(resourcesPath); }

		public static T Set<T>(this T target, string field, object value) where T : Object { Serialization.SetField(target, field, value); return target; }

		public static GameObject[] AllObjects()
		{
			if (_compact) { _objects.RemoveAll(g => g._destroyed); _compact = false; }
			return _objects.Where(g => g._live && !g._destroyed).ToArray();
		}

		#region Building
		internal static void Register(GameObject go)
		{
			if (_assetMode) { go._asset = true; return; }
			_objects.Add(go);
			if (_loading > 0) _pending.Add(go); else go._live = true;
		}
		internal static GameObject LoadPrefab(string path)
		{
			if (_prefabAssets.TryGetValue(path, out GameObject asset)) return asset;
			if (!_prefabs.TryGetValue(path, out Func<GameObject> build)) return null;
			bool was = _assetMode;
			_assetMode = true;
			try { asset = build(); }
			finally { _assetMode = was; }
			asset.name = Path.GetFileName(path);
			return _prefabAssets[path] = asset;
		}
		internal static T Loading<T>(Func<T> build)
		{
			_loading++;
			try { return build(); }
			finally
			{
				if (--_loading == 0)
				{
					List<GameObject> list = _pending;
					_pending = new List<GameObject>();
					foreach (GameObject go in list) go._live = true;
					foreach (GameObject go in list)
						foreach (Component c in go._components.ToArray()) Sync(c);
				}
			}
		}
		#endregion

		#region Lifecycle
		internal static void Sync(Component c)
		{
			GameObject go = c._gameObject;
			if (c._destroyed || go == null || !go._live || go._asset) return;
			if (go.activeInHierarchy && !c._awoken) { c._awoken = true; Messages.Call(c, "Awake"); }
			bool want = !c._destroyed && go.activeInHierarchy && (!(c is Behaviour b) || b._enabled);
			if (want && !c._enabledCalled) { c._enabledCalled = true; Messages.Call(c, "OnEnable"); }
			else if (!want && c._enabledCalled) { c._enabledCalled = false; Messages.Call(c, "OnDisable"); }
			if (!go.activeInHierarchy && c is MonoBehaviour mb) StopCoroutines(mb, co => true);
		}
		internal static void SyncTree(GameObject go)
		{
			if (!go._live) return;
			foreach (Component c in go._components.ToArray()) Sync(c);
			foreach (Transform t in go.transform._children.ToArray()) SyncTree(t.gameObject);
		}

		static IEnumerable<GameObject> Subtree(GameObject go) => new[] { go }.Concat(go.transform._children.ToArray().SelectMany(t => Subtree(t.gameObject)));

		internal static void DestroyLater(Object obj, double at) => _delayedDestroy.Add((obj, at));
		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj._destroyed) return;
			if (obj is GameObject go)
			{
				List<GameObject> all = Subtree(go).ToList();
				foreach (GameObject g in all)
					foreach (Component c in g._components.ToArray()) EndComponent(c);
				foreach (GameObject g in all) g._destroyed = true;
				go.transform._parent?._children.Remove(go.transform);
				_compact = true;
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (obj is Component c) { EndComponent(c); c._gameObject._components.Remove(c); }
			else
			{
				obj._destroyed = true;
				if (obj is ScriptableObject) { Messages.Call(obj, "OnDisable"); Messages.Call(obj, "OnDestroy"); }
			}
		}
		static void EndComponent(Component c)
		{
			if (c._destroyed) return;
			if (c._enabledCalled) { c._enabledCalled = false; Messages.Call(c, "OnDisable"); }
			if (c._awoken) Messages.Call(c, "OnDestroy");
			c._destroyed = true;
			if (c is MonoBehaviour mb) { StopCoroutines(mb, co => true); }
		}
		#endregion

		#region Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner._gameObject.activeInHierarchy || owner._destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { _owner = owner };
			co._routine = routine;
			_coroutines.Add(co);
			Step(co);
			return co;
		}
		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine co in _coroutines)
				if (co._owner == (object)owner && !co._done && match(co)) co._done = true;
		}
		static void Step(Coroutine co)
		{
			co._stepFrame = _frame;
			while (!co._done)
			{
				object y;
				try
				{
					if (!co._routine.MoveNext()) { Finish(co); return; }
					y = co._routine.Current;
				}
				catch (Exception e) { Debug.LogException(e); Finish(co); return; }
				co._wait = y;
				if (y is WaitForSeconds w) co._resumeAt = _time + w.m_Seconds - 1e-6;
				else if (y is IEnumerator inner) co._wait = y = StartCoroutine(co._owner, inner);
				if (y is Coroutine nested)
				{
					if (nested._done) continue;
					nested._waiters.Add(co);
				}
				return;
			}
		}
		static void Finish(Coroutine co)
		{
			co._done = true;
			foreach (Coroutine w in co._waiters) if (!w._done && w._wait == co) Step(w);
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in _coroutines.ToArray())
			{
				if (co._done) continue;
				object w = co._wait;
				bool eof = w is WaitForEndOfFrame;
				if (endOfFrame != eof) continue;
				if (!eof && co._stepFrame == _frame) continue;
				if (w is WaitForSeconds && _time < co._resumeAt) continue;
				if (w is AsyncOperation op && !op.isDone) continue;
				if (w is Coroutine) continue;
				Step(co);
			}
			_coroutines.RemoveAll(c => c._done);
		}
		#endregion

		#region Frame loop
		static List<Component> LiveBehaviours() => AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g._components).Where(c => c is Behaviour).ToList();
		static bool Ready(Component c) => !c._destroyed && ((Behaviour)c)._enabled && c._gameObject.activeInHierarchy;

		static void Phase(List<Component> list, string message)
		{
			foreach (Component c in list) if (c._started && Ready(c)) Messages.Call(c, message);
		}

		/// <summary>
		/// One frame runs Start, Update, coroutines, Animator ticks, LateUpdate and end-of-frame
		/// coroutines. Unlike Unity's player loop, it has no FixedUpdate, physics step or
		/// rendering.
		/// </summary>
		public static void Frame()
		{
			foreach (Component c in LiveBehaviours())
				if (!c._started && c._awoken && Ready(c)) { c._started = true; Messages.Call(c, "Start"); }
			Phase(LiveBehaviours(), "Update");
			RunCoroutines(false);
			foreach (Component c in LiveBehaviours()) if (c is Animator a && Ready(a)) a.Tick();
			Phase(LiveBehaviours(), "LateUpdate");
			RunCoroutines(true);
			foreach (var d in _delayedDestroy.Where(d => d.at <= _time + 1e-6).ToList()) { _delayedDestroy.Remove(d); Object.Destroy(d.obj); }
			while (_toDestroy.Count > 0)
			{
				Object[] list = _toDestroy.ToArray();
				_toDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			if (_pendingScene != null) { string s = _pendingScene; _pendingScene = null; LoadScene(s); }
			if (_pendingAsync != null)
			{
				AsyncOperation op = _pendingAsync;
				if (op.allowSceneActivation) { _pendingAsync = null; LoadScene(op._scene); op._isDone = true; }
			}
			// Game time moves by a fixed step each frame, scaled by timeScale, where Unity
			// measures the real time elapsed.
			_time += FrameTime * Time.timeScale;
			_realTime += FrameTime;
			_frame++;
			Input.EndFrame();
		}
		public static void Run(float seconds)
		{
			double end = _realTime + seconds - 1e-6;
			while (_realTime < end) Frame();
		}

		public static void LoadScene(string name)
		{
			if (!_scenes.TryGetValue(name, out Action build)) throw new ArgumentException("Scene '" + name + "' is not registered.");
			foreach (GameObject go in AllObjects())
				if (go.transform._parent == null && !go._dontDestroy) DestroyNow(go);
			_pendingScene = null;
			CurrentScene = name;
			Loading(() => { build(); return 0; });
		}
		internal static void CheckScene(string name)
		{
			if (!_scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered.");
		}

		public static void Quit()
		{
			foreach (GameObject go in AllObjects())
				foreach (Component c in go._components.ToArray()) if (c is MonoBehaviour && go.activeInHierarchy) Messages.Call(c, "OnApplicationQuit");
			PlayerPrefs.Save();
			Screen.Save();
		}

		public static void Reset()
		{
			foreach (GameObject go in AllObjects()) if (go.transform._parent == null) DestroyNow(go);
			_objects.Clear(); _pending.Clear(); _loading = 0; _assetMode = false;
			_toDestroy.Clear(); _delayedDestroy.Clear(); _coroutines.Clear();
			_pendingScene = null; _pendingAsync = null; CurrentScene = null; QuitRequested = false;
			_time = _realTime = 0; _frame = 0; Time.timeScale = 1f;
			Input.Clear();
			PlayerPrefs.Unload();
			_prefabAssets.Clear();
			Resources._loaded.Clear();
			Screen.Unload(); AudioListener.volume = 1f; Social.Active = null;
		}

		public static void PressKey(KeyCode key) => Input._pressed.Add(key);
		public static Vector3 MousePosition { get => Input._mousePosition; set => Input._mousePosition = value; }
		#endregion
	}
}
