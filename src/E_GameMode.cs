// Saved as its int value.
public enum E_GameMode
{
	Normal,
	Easy
}
