/*
 * Logs whole skill points a character gained or lost. An offset of 0 plays nothing. Any other
 * offset runs the base entry on the effects log and waits for it.
 */
using System.Collections;

/// <summary>
/// Whole points a character's skill gained or lost; nothing is shown for 0.
/// </summary>
public class DLE_SkillOffset : DynamicLogEntry
{
	protected readonly CharacterEntity _character;
	protected readonly string _skillId;
	protected readonly int _offset;

	public DLE_SkillOffset(CharacterEntity character, string skillId, int offset) : base(character)
	{
		_character = character;
		_skillId = skillId;
		_offset = offset;
	}

	public override string _Text {
		get {
			// The skill's name comes from the character itself, not from DataLookup.
			return string.Format("{0} {1}", Signed(_offset), _character.GetSkillName(_skillId));
		}
	}

	public override IEnumerator Play(float duration, int stackIndex)
	{
		// With a zero offset, the coroutine ends at once without showing anything.
		if(_offset != 0) {
			yield return TPSingleton<EffectsLog>.Get().StartCoroutine(base.Play(duration, stackIndex));
		}
	}
}
