/// <summary>
/// Masking of a camp slot; the fire camp's slots get FullMask.
/// </summary>
public enum E_MaskingType
{
	None,
	FullMask,
	MaskBlocker
}
