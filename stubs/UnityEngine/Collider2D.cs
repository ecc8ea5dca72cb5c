// Stand-in for the Unity engine (UnityEngine.Collider2D): only its enabled flag; no physics.
namespace UnityEngine
{
	public class Collider2D : Behaviour { }
}
