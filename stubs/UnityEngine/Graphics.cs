// Stand-in for the Unity engine (UnityEngine.GL, QualitySettings, ParticleSystem): settings kept, nothing drawn.
namespace UnityEngine
{
	public static class GL
	{
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}

	public static class QualitySettings
	{
		public static int antiAliasing;
	}

	public sealed class ParticleSystem : Component
	{
		public bool enableEmission = true;
	}
}
