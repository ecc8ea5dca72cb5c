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
