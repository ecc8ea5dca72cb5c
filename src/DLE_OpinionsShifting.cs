/// <summary>
/// How much a character's opinions of the others moved.
/// </summary>
public class DLE_OpinionsShifting : DynamicLogEntry
{
	protected readonly int _offset;

	public DLE_OpinionsShifting(CharacterEntity character, int offset) : base(character)
	{
		_offset = offset;
	}

	public override string _Text {
		get {
			return string.Format("{0} {1}", Localization.Get(Constants.__LOC_RELATIONSHIP_CAPS), Signed(_offset));
		}
	}
}
