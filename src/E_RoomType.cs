// Used as an array index by LevelData: None (0) rooms never get entities; Camp..Unreachable map to the level codes c b s j l r !.
public enum E_RoomType
{
	None,
	Camp,
	Beach,
	Shore,
	Jungle,
	Lake,
	Rocky,
	Unreachable,
	Unknown,
	Error
}
