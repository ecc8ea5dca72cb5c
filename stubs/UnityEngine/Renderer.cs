// Stand-in for the Unity engine (UnityEngine.Renderer, SpriteRenderer, SkinnedMeshRenderer): keep the values set, draw nothing.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material _material;
		bool _instanced;
		bool _enabled = true;
		Bounds? _bounds;

		public bool enabled { get => _enabled; set => _enabled = value; }
		public int sortingOrder;

		// As Unity: .material gives this renderer its own copy of the shared material on first use.
		public Material material
		{
			get { if (!_instanced) { _material = _material != null ? new Material(_material) : new Material((Shader)null); _instanced = true; } return _material; }
			set { _material = value; _instanced = true; }
		}

		// World box: set by the scene, else a point at the object's position.
		public virtual Bounds bounds { get => _bounds ?? new Bounds(transform.position, Vector3.zero); set => _bounds = value; }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;

		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Bounds b = sprite.bounds; Vector3 s = transform.lossyScale;
				return new Bounds(transform.position + Vector3.Scale(b.center, s), Vector3.Scale(b.size, new Vector3(System.Math.Abs(s.x), System.Math.Abs(s.y), System.Math.Abs(s.z))));
			}
			set => base.bounds = value;
		}
	}

	public class SkinnedMeshRenderer : Renderer { }
}
