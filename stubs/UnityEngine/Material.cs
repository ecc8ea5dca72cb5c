// Stand-in for the Unity engine (UnityEngine.Material, Shader): keep the properties set, shade nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, object> _props = new Dictionary<string, object>();
		public Shader shader;
		public int renderQueue = -1;

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) { shader = source.shader; name = source.name; renderQueue = source.renderQueue; foreach (var p in source._props) _props[p.Key] = p.Value; }

		T Get<T>(string n, T def) => _props.TryGetValue(n, out object v) && v is T t ? t : def;
		public bool HasProperty(string n) => _props.ContainsKey(n);
		public void SetFloat(string n, float v) => _props[n] = v;
		public float GetFloat(string n) => Get(n, 0f);
		public void SetInt(string n, int v) => _props[n] = (float)v;
		public int GetInt(string n) => (int)Get(n, 0f);
		public void SetColor(string n, Color v) => _props[n] = v;
		public Color GetColor(string n) => Get(n, default(Color));
		public void SetVector(string n, Vector4 v) => _props[n] = v;
		public Vector4 GetVector(string n) => Get(n, Vector4.zero);
		public void SetTexture(string n, Texture v) => _props[n] = v;
		public Texture GetTexture(string n) => Get<Texture>(n, null);

		public Color color { get => Get("_Color", Color.white); set => SetColor("_Color", value); }
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, object> _globals = new Dictionary<string, object>();

		// Any name is found: the shaders are not drawn here.
		public static Shader Find(string name) => new Shader { name = name };

		public static void SetGlobalColor(string n, Color c) => _globals[n] = c;
		public static Color GetGlobalColor(string n) => _globals.TryGetValue(n, out object v) && v is Color c ? c : default;
		public static void SetGlobalFloat(string n, float f) => _globals[n] = f;
		public static float GetGlobalFloat(string n) => _globals.TryGetValue(n, out object v) && v is float f ? f : 0f;
	}
}
