using UnityEngine;
using System.Collections;

/// <summary>
/// A character's state going from one value to another, shown as a tweening state gauge.
/// </summary>
public class DLE_StateChange : DynamicLogEntry
{
	protected readonly CharacterEntity _character;
	protected readonly string _stateId;
	protected readonly float _before;
	protected readonly float _after;

	/// <summary>
	/// A negative after: the state's value when the entry is played.
	/// </summary>
	public DLE_StateChange(CharacterEntity character, string stateId, float before, float after = -1f) : base(character)
	{
		_character = character;
		_stateId = stateId;
		_before = before;
		_after = after;
	}

	public float _After {
		get {
			return _after >= 0f ? _after : _character.GetStateValueFromId(_stateId);
		}
	}

	public override string _Text {
		get {
			return string.Format("{0} {1}", DataLookup.GetStateName(_stateId), Signed(Mathf.Round(_After - _before)));
		}
	}

	public override IEnumerator Play(float duration, int stackIndex)
	{
		CharacterStateGauge gauge = Spawn(__GAUGE_PREFAB, stackIndex).GetComponent<CharacterStateGauge>();
		gauge.Init(_character, _stateId);
		gauge.Value = _before;
		gauge.DestroyOnTweenEnd = true;
		if(duration > 0f) TPSingleton<SoundManager>.Get().PlayGaugeTickSound();
		yield return TPSingleton<EffectsLog>.Get().StartCoroutine(gauge.TweenTo(_After, duration * 2f / 3f, duration / 3f));
	}
}
