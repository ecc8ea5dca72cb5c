/// <summary>
/// A sick character passing its sickness to another overnight; shown over the one infected.
/// </summary>
public class DLE_CharacterContamination : DynamicLogEntry
{
	protected readonly CharacterEntity _source;
	protected readonly CharacterEntity _target;

	public DLE_CharacterContamination(CharacterEntity source, CharacterEntity target) : base(target)
	{
		_source = source;
		_target = target;
	}

	public override string _Text {
		get {
			return Localization.Format(Constants.__LOC_LOG_CONTAMINATION, _source._Name, _target._Name);
		}
	}
}
