/// <summary>
/// Facing of a camp slot: even slot indexes Left, odd Right.
/// </summary>
public enum E_CharacterDirection
{
	Left,
	Right
}
