using System.Collections;

/// <summary>
/// A trait a character revealed while time advanced: the trait popup, waited for.
/// </summary>
public class DLE_TraitDiscovery : DynamicLogEntry
{
	protected readonly CharacterEntity _character;
	protected readonly string _traitId;

	public DLE_TraitDiscovery(CharacterEntity character, string traitId) : base(character)
	{
		_character = character;
		_traitId = traitId;
	}

	public override string _Text {
		get {
			return Localization.Format(Constants.__LOC_LOG_TRAIT_UNLOCKED, _character._Name, DataLookup.GetTraitName(_traitId));
		}
	}

	public override IEnumerator Play(float duration, int stackIndex)
	{
		TraitDiscoveredPopup popup = TPSingleton<Logic>.Get().TraitDiscoveredPopup;
		popup.Display(_character, _traitId);
		while(popup.Visible) {
			yield return null;
		}
	}
}
