// Replacement for HOTween (tween engine): tweens named fields/properties of an object over the engine's simulated time.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;

namespace Holoville.HOTween.Core
{
	public static class TweenDelegate
	{
		public delegate void TweenCallback();
	}
}

namespace Holoville.HOTween
{
	public enum EaseType { Linear, EaseOutQuad, EaseInOutSine, EaseInOutQuad }

	public static class HOTween
	{
		/// <summary>
		/// All three arguments are ignored. The call only creates the hidden runner, whereas
		/// HOTween uses them to set up its own instance.
		/// </summary>
		public static void Init(bool permanentInstance, bool renameInstanceToCountTweens, bool allowOverloading) { HOTweenRunner.Get(); }

		public static Tweener To(object target, float duration, TweenParms parms)
		{
			var t = new Tweener(target, duration, parms);
			HOTweenRunner.Get().Tweens.Add(t);
			return t;
		}
	}

	public class TweenParms
	{
		internal struct PropParm { public string Name; public object End; public bool Relative; }
		internal readonly List<PropParm> Props = new List<PropParm>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal bool speedBased;
		internal TweenDelegate.TweenCallback onComplete, onUpdate;

		/// <summary>
		/// The id is dropped, so a tween cannot later be found or killed by id, unlike in HOTween,
		/// which stores it on the tween.
		/// </summary>
		public TweenParms Id(string id) { return this; }
		public TweenParms Prop(string propName, object endVal, bool isRelative = false) { Props.Add(new PropParm { Name = propName, End = endVal, Relative = isRelative }); return this; }
		public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
		public TweenParms SpeedBased(bool speedBased) { this.speedBased = speedBased; return this; }
		/// <summary>
		/// Ignored. Every finished tween is removed from the runner, while HOTween keeps a
		/// completed tween alive when AutoKill is false.
		/// </summary>
		public TweenParms AutoKill(bool active) { return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback function) { onComplete = function; return this; }
		public TweenParms OnUpdate(TweenDelegate.TweenCallback function) { onUpdate = function; return this; }
	}

	public class Tweener
	{
		class Plug { public MemberInfo Member; public object Start, End; }

		readonly object _target;
		readonly TweenParms _p;
		readonly List<Plug> _plugs = new List<Plug>();
		float _elapsed;

		public float duration { get; private set; }
		public bool isComplete { get; private set; }
		internal bool killed;

		internal Tweener(object target, float duration, TweenParms p)
		{
			_target = target; _p = p; this.duration = duration;
			float distance = 0f;
			foreach (var pp in p.Props)
			{
				MemberInfo m = FindMember(target.GetType(), pp.Name) ?? throw new ArgumentException("HOTween: no field or property '" + pp.Name + "' on " + target.GetType().Name);
				object start = GetValue(m), end = pp.End is int i && start is float ? (float)i : pp.End;
				if (pp.Relative) end = Lerp(start, end, 1f, true);
				_plugs.Add(new Plug { Member = m, Start = start, End = end });
				distance = Math.Max(distance, Distance(start, end));
			}
			if (p.speedBased) this.duration = duration > 0f ? distance / duration : 0f;
		}

		static MemberInfo FindMember(Type t, string name)
		{
			const BindingFlags f = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (; t != null; t = t.BaseType)
			{
				MemberInfo m = (MemberInfo)t.GetProperty(name, f) ?? t.GetField(name, f);
				if (m != null) return m;
			}
			return null;
		}

		object GetValue(MemberInfo m) => m is PropertyInfo p ? p.GetValue(_target) : ((FieldInfo)m).GetValue(_target);

		void SetValue(MemberInfo m, object v)
		{
			if (m is PropertyInfo p) p.SetValue(_target, v); else ((FieldInfo)m).SetValue(_target, v);
		}

		// add: a + b (relative end values); else a + (b - a) * t
		static object Lerp(object a, object b, float t, bool add = false)
		{
			// Only float, int, Vector2, Vector3 and Color values can be tweened, and any other
			// type throws. HOTween's plugins also cover further types, such as Quaternion.
			switch (a)
			{
				case float f: { float e = Convert.ToSingle(b); return add ? f + e : f + (e - f) * t; }
				case int n: { int e = Convert.ToInt32(b); return add ? n + e : (int)Math.Round(n + (e - n) * t); }
				case Vector2 v: { var e = (Vector2)b; if (add) e = new Vector2(v.x + e.x, v.y + e.y); return new Vector2(v.x + (e.x - v.x) * t, v.y + (e.y - v.y) * t); }
				case Vector3 v: { var e = (Vector3)b; if (add) e = new Vector3(v.x + e.x, v.y + e.y, v.z + e.z); return new Vector3(v.x + (e.x - v.x) * t, v.y + (e.y - v.y) * t, v.z + (e.z - v.z) * t); }
				case Color c: { var e = (Color)b; if (add) e = new Color(c.r + e.r, c.g + e.g, c.b + e.b, c.a + e.a); return new Color(c.r + (e.r - c.r) * t, c.g + (e.g - c.g) * t, c.b + (e.b - c.b) * t, c.a + (e.a - c.a) * t); }
			}
			throw new NotSupportedException("HOTween: cannot tween a " + a?.GetType().Name);
		}

		static float Distance(object a, object b)
		{
			switch (a)
			{
				case float f: return Math.Abs(Convert.ToSingle(b) - f);
				case int n: return Math.Abs(Convert.ToInt32(b) - n);
				case Vector2 v: { var e = (Vector2)b; return new Vector2(e.x - v.x, e.y - v.y).magnitude; }
				case Vector3 v: { var e = (Vector3)b; return new Vector3(e.x - v.x, e.y - v.y, e.z - v.z).magnitude; }
			}
			return 0f;
		}

		static float Ease(EaseType e, float t)
		{
			switch (e)
			{
				case EaseType.EaseOutQuad: return -t * (t - 2f);
				case EaseType.EaseInOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
				case EaseType.EaseInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
				default: return t;
			}
		}

		internal bool TargetDestroyed => _target is UnityEngine.Object o && o == null;

		// Advances by dt; true when finished (or killed)
		internal bool Advance(float dt)
		{
			if (killed || isComplete) return true;
			if (TargetDestroyed) { killed = true; return true; }
			_elapsed += dt;
			if (_elapsed >= duration) { Complete(); return true; }
			Apply(Ease(_p.ease, _elapsed / duration));
			_p.onUpdate?.Invoke();
			return false;
		}

		void Apply(float t) { foreach (var pl in _plugs) SetValue(pl.Member, Lerp(pl.Start, pl.End, t)); }

		public void Complete()
		{
			if (killed || isComplete) return;
			isComplete = true;
			if (TargetDestroyed) return;
			Apply(1f);
			_p.onUpdate?.Invoke();
			_p.onComplete?.Invoke();
		}

		public void Kill() { killed = true; }
	}

	// Hidden driver: advances every tween by Time.deltaTime each frame.
	internal class HOTweenRunner : MonoBehaviour
	{
		static HOTweenRunner _instance;
		internal readonly List<Tweener> Tweens = new List<Tweener>();

		internal static HOTweenRunner Get()
		{
			if (_instance == null)
			{
				var go = new GameObject("HOTween");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<HOTweenRunner>();
			}
			return _instance;
		}

		void Update()
		{
			foreach (var t in Tweens.ToArray())
				if (t.Advance(Time.deltaTime)) Tweens.Remove(t);
		}
	}
}
