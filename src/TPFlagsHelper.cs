/// <summary>
/// Helpers for the bit masks of cached values (TPBehavior._cacheMask).
/// </summary>
public static class TPFlagsHelper
{
	public static void SetToZero(ref int mask)
	{
		mask = 0;
	}
}

// Logic.cs opens these namespaces; every framework class is global.
namespace TP.TPFlags { }
