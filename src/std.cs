#pragma warning disable CS8981 // the lowercase name is the one DataLookup.cs uses
namespace CalvoRo.Utils.Unity
{
	/// <summary>
	/// Constants usable in const initializers.
	/// </summary>
	public static class std
	{
		public const float one = 1f;
	}
}
