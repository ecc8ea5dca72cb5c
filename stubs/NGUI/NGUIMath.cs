// Replacement for NGUI: NGUIMath, the spring that slows a scrolling momentum down.
using UnityEngine;

public static class NGUIMath
{
	// Slows velocity by e^(-strength * deltaTime) and returns the distance covered meanwhile.
	public static Vector2 SpringDampen(ref Vector2 velocity, float strength, float deltaTime)
	{
		Vector3 v = velocity;
		Vector3 moved = SpringDampen(ref v, strength, deltaTime);
		velocity = v;
		return moved;
	}

	public static Vector3 SpringDampen(ref Vector3 velocity, float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		float keep = (float)System.Math.Exp(-strength * deltaTime);
		Vector3 moved = strength > 0f ? velocity * ((1f - keep) / strength) : velocity * deltaTime;
		velocity = velocity * keep;
		return moved;
	}
}
