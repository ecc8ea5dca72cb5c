// Stand-in for the Unity engine (UnityEngine.Camera): keeps its settings, renders nothing, converts world/viewport/screen points.
using System;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Depth = 3 }

	public sealed class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public RenderTexture targetTexture;
		float _aspect = -1f;

		public bool isOrthoGraphic { get => orthographic; set => orthographic = value; }
		// Normalized viewport rect on the screen (or target texture).
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width, h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
			}
		}
		public int pixelWidth => (int)pixelRect.width;
		public int pixelHeight => (int)pixelRect.height;
		// Follows the pixel size until set, as Unity.
		public float aspect { get { Rect r = pixelRect; return _aspect > 0f ? _aspect : r.width / r.height; } set => _aspect = value; }

		public static Camera[] allCameras => FindObjectsOfType<Camera>();
		public static Camera main
		{
			get
			{
				Camera[] all = allCameras;
				foreach (Camera c in all) if (c.CompareTag("MainCamera")) return c;
				// With no camera tagged MainCamera this falls back to the first camera found,
				// where Unity returns null.
				return all.Length > 0 ? all[0] : null;
			}
		}

		/// <summary>
		/// Draws nothing, where Unity renders the camera with the replacement shader.
		/// </summary>
		public void RenderWithShader(Shader shader, string replacementTag) { }

		// Half-height of the view at distance z (in camera space).
		float HalfHeight(float z) => orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z;

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(l.z);
			return new Vector3(l.x / (h * aspect) * 0.5f + 0.5f, l.y / h * 0.5f + 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			Vector3 l = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
	}
}
