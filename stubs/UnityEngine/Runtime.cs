// Stand-in for the Unity engine (internals): messages by name, serialization defaults, Instantiate's deep copy, Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Time
	{
		public static float time => (float)Engine._time;
		public static float deltaTime => Engine.FrameTime * timeScale;
		public static float realtimeSinceStartup => (float)Engine._realTime;
		public static float timeScale { get; set; } = 1f;
	}

	internal static class Messages
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

		// args: 0 = prefer no parameter, 1 = prefer one parameter; either is accepted.
		internal static MethodInfo Find(Type type, string name, int args)
		{
			if (_methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				MethodInfo[] ms = t.GetMethods(Declared).Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters).ToArray();
				found = ms.FirstOrDefault(m => m.GetParameters().Length == args) ?? ms.FirstOrDefault();
			}
			return _methods[(type, name, args)] = found;
		}

		internal static bool Call(object target, string name, object arg = null, bool hasArg = false)
		{
			MethodInfo m = Find(target.GetType(), name, hasArg ? 1 : 0);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
				else if (arg is IConvertible && !pt.IsInstanceOfType(arg) && (pt.IsPrimitive || pt == typeof(string))) arg = Convert.ChangeType(arg, pt);
				args = new[] { arg };
			}
			try
			{
				object r = m.Invoke(target, args);
				if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			bool any = false;
			foreach (Component c in go._components.ToArray())
				if (c is MonoBehaviour && !c._destroyed) any |= Call(c, name, value, value != null);
			return any;
		}
	}

	internal static class Serialization
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly HashSet<Type> Bases = new HashSet<Type> { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(GameObject) };

		// Own fields of the type and its bases, down to (not including) the engine's base classes.
		internal static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && !Bases.Contains(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared)) yield return f;
		}

		internal static bool IsSerializableClass(Type t) =>
			!t.IsAbstract && !t.IsGenericType && !t.IsPrimitive && !t.IsEnum && t.Assembly != typeof(object).Assembly
			&& !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType && t.Namespace == "UnityEngine") return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			return IsSerializableClass(t);
		}

		internal static bool IsSerialized(FieldInfo f) =>
			!f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType);

		internal static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		internal static void ApplyDefaults(object obj, int depth = 0)
		{
			if (depth > 7) return;
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				if (!IsSerialized(f)) continue;
				Type t = f.FieldType;
				object v = f.GetValue(obj);
				if (v == null)
				{
					if (t == typeof(string)) v = "";
					else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
					else if (t.IsGenericType) v = Activator.CreateInstance(t);
					else if (IsSerializableClass(t)) v = New(t);
					else continue;
					f.SetValue(obj, v);
				}
				if (IsSerializableClass(t)) { ApplyDefaults(v, depth + 1); if (t.IsValueType) f.SetValue(obj, v); }
			}
		}

		internal static void SetField(object target, string name, object value)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Declared);
				if (f != null) { f.SetValue(target, Convert(value, f.FieldType)); return; }
				PropertyInfo p = t.GetProperty(name, Declared);
				if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType)); return; }
			}
			throw new ArgumentException("No field '" + name + "' on " + target.GetType().Name);
		}
		static object Convert(object v, Type t)
		{
			if (v == null || t.IsInstanceOfType(v)) return v;
			if (v is GameObject go && typeof(Component).IsAssignableFrom(t)) return go.GetComponent(t);
			if (v is Component c && t == typeof(GameObject)) return c.gameObject;
			if (t.IsEnum) return Enum.ToObject(t, v);
			if (v is IEnumerable e && !(v is string))
			{
				Type et = t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : null;
				if (et != null)
				{
					object[] items = e.Cast<object>().Select(x => Convert(x, et)).ToArray();
					Array arr = Array.CreateInstance(et, items.Length);
					for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
					return t.IsArray ? arr : Activator.CreateInstance(t, arr);
				}
			}
			return System.Convert.ChangeType(v, Nullable.GetUnderlyingType(t) ?? t);
		}
	}

	internal static class Cloner
	{
		internal static Object Instantiate(Object original)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (src == null)
			{
				Object copy = (Object)Serialization.New(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			return Engine.Loading(() =>
			{
				var pairs = new List<(Component, Component)>();
				GameObject root = CloneTree(src, null, map, pairs);
				foreach (var (from, to) in pairs) CopyFields(from, to, map);
				root.name = src.name + "(Clone)";
				root.transform.localPosition = src.transform.position;
				root.transform.localRotation = src.transform.rotation;
				return (Object)map[original];
			});
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, hideFlags = src.hideFlags };
			go._activeSelf = src._activeSelf;
			Transform st = src.transform, t = go.transform;
			map[src] = go; map[st] = t;
			t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
			if (parent != null) { t._parent = parent; parent._children.Add(t); }
			foreach (Component c in src._components.Skip(1))
			{
				if (c._destroyed) continue;
				var cc = (Component)Serialization.New(c.GetType());
				cc._gameObject = go;
				if (c is Behaviour b) ((Behaviour)cc)._enabled = b._enabled;
				go._components.Add(cc);
				map[c] = cc;
				pairs.Add((c, cc));
			}
			foreach (Transform ch in st._children) CloneTree(ch.gameObject, t, map, pairs);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth = 0)
		{
			foreach (FieldInfo f in Serialization.Fields(from.GetType()))
			{
				bool all = f.DeclaringType.Assembly == typeof(Object).Assembly;
				if (f.IsStatic || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType) || (!all && !Serialization.IsSerialized(f))) continue;
				object v = f.GetValue(from), c = Copy(v, map, depth);
				if (ReferenceEquals(c, v) && v != null && !v.GetType().IsValueType && !(v is string) && !(v is Object) && f.GetValue(to) != null) continue;
				f.SetValue(to, c);
			}
		}

		static object Copy(object v, Dictionary<object, object> map, int depth)
		{
			if (v == null || v is string) return v;
			if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || depth > 10) return v;
			if (v is Array a && t.GetArrayRank() == 1)
			{
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (object x in (IList)v) r.Add(Copy(x, map, depth + 1));
				return r;
			}
			if (!Serialization.IsSerializableClass(t)) return v;
			object copy = t.IsValueType ? v : Serialization.New(t);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}
}
