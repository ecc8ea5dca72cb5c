/// <summary>
/// A character trait; the subclasses only describe it, CharacterEntity applies it by id.
/// </summary>
public abstract class DataTrait
{
	public readonly bool _IsPositive;

	protected DataTrait(bool isPositive)
	{
		_IsPositive = isPositive;
	}

	/// <summary>
	/// The trait's description; colorTag ("[9E393A]") colors its figures, null uses green or red.
	/// </summary>
	public string GetDesc(string colorTag)
	{
		return GetDesc(Constants.__STRING_BBCODE_RESET_COLOR, colorTag ?? (_IsPositive ? Constants.__STRING_BBCODE_GREEN : Constants.__STRING_BBCODE_RED));
	}

	protected abstract string GetDesc(string resetTag, string colorTag);

	/// <summary>
	/// "(x1.5)" in the given color, as the state tooltips show it.
	/// </summary>
	protected static string MultDisplay(string resetTag, string colorTag, float mult)
	{
		return string.Format(Constants.__TOOLTIP_TRAIT_MULT_DISPLAY, resetTag, colorTag, mult);
	}
}
