// Stand-in for the Unity engine (UnityEngine.Random): random numbers seeded from the clock at program start, as Unity's player; setting `seed` makes them repeatable.
namespace UnityEngine
{
	public static class Random
	{
		static int _seed = System.Environment.TickCount;
		static System.Random _rng = new System.Random(_seed);

		// Unity 4: setting the seed restarts the sequence.
		public static int seed { get => _seed; set { _seed = value; _rng = new System.Random(value); } }

		// [0, 1] inclusive, as Unity.
		public static float value => (float)(_rng.Next() / (double)(int.MaxValue - 1));

		// Max exclusive; with max < min the result lies in (max, min], as Unity.
		public static int Range(int min, int max)
			=> min == max ? min : min < max ? min + _rng.Next(max - min) : min - _rng.Next(min - max);

		// Both ends inclusive.
		public static float Range(float min, float max) => min + (max - min) * value;
	}
}
