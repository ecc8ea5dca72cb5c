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
		public void SetColor(string n, Color v) => _props[n] = v;
		public Color GetColor(string n) => Get(n, default(Color));
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, object> _globals = new Dictionary<string, object>();

		/// <summary>
		/// Only stored, never read; in Unity, shaders using this global property get the colour.
		/// </summary>
		public static void SetGlobalColor(string n, Color c) => _globals[n] = c;
	}
}
