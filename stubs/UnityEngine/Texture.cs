// Stand-in for the Unity engine (UnityEngine.Texture, Texture2D, RenderTexture, Sprite): blank images with their sizes, no pixels.
namespace UnityEngine
{
	public enum RenderTextureFormat { Default = 7 }
	public enum RenderTextureReadWrite { Linear = 1 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public int depth;
		public RenderTextureFormat format;
		public int antiAliasing = 1;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
		{
			this.width = width; this.height = height; this.depth = depth; this.format = format;
		}
		public bool Create() => true;
	}

	// A blank sprite: rect and pivot in pixels, bounds in world units (pixels / pixelsPerUnit, around the pivot).
	public sealed class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;
		public float pixelsPerUnit = 100f;

		public Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(rect.width, rect.height, 0f) / pixelsPerUnit;
				Vector3 center = new Vector3(rect.width / 2f - pivot.x, rect.height / 2f - pivot.y, 0f) / pixelsPerUnit;
				return new Bounds(center, size);
			}
		}

		// pivot is normalized here (0..1), as Unity's Sprite.Create.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
			=> new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
	}
}
