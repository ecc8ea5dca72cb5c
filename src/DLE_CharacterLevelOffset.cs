/// <summary>
/// Levels a character gained.
/// </summary>
public class DLE_CharacterLevelOffset : DynamicLogEntry
{
	protected readonly int _offset;

	public DLE_CharacterLevelOffset(CharacterEntity character, int offset) : base(character)
	{
		_offset = offset;
	}

	public override string _Text {
		get {
			// The signed offset comes first, then the localized level word, separated by one
			// space.
			return string.Format("{0} {1}", Signed(_offset), Localization.Get(Constants.__LOC_LEVEL_EXCLAMATIVE));
		}
	}

	/// <summary>
	/// Replaces the base sound: every entry of this kind plays the level-up sound.
	/// </summary>
	protected override void PlaySound()
	{
		TPSingleton<SoundManager>.Get().PlayDLELevelUpSound();
	}
}
