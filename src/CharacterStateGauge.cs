using System.Collections;
using UnityEngine;

/// <summary>
/// Gauge showing one state (0..100) of a character; TweenTo animates it toward a new value over time.
/// </summary>
public class CharacterStateGauge : TPBehavior
{
    public string StateId = "Hunger";
    public bool DestroyOnTweenEnd;

    [SerializeField]
    protected UIProgressBar _gauge;
    [SerializeField]
    protected UILabel _valueLbl;

    protected CharacterEntity _character;
    protected float _value;

    public float Value
    {
        get { return _value; }
        set
        {
            _value = Mathf.Clamp(value, 0f, 100f);
            if (_gauge != null)
                _gauge.value = ValueAsPercentage01;
            if (_valueLbl != null)
                _valueLbl.text = Mathf.RoundToInt(_value).ToString();
        }
    }

    public float ValueAsPercentage01
    {
        get { return _value / 100f; }
    }

    /// <summary>
    /// Shows the character's current value of the given state, or of StateId when none is given.
    /// </summary>
    public void Init(CharacterEntity character, string stateId = null)
    {
        _character = character;
        if (stateId != null)
            StateId = stateId;
        Value = character.GetStateValueFromId(StateId);
    }

    /// <summary>
    /// Run as a coroutine, often on another object: it stops if this gauge is destroyed meanwhile.
    /// </summary>
    public IEnumerator TweenTo(float target, float duration, float delay)
    {
        if (delay > 0f)
            yield return new WaitForSeconds(delay);

        float start = _value;
        for (float t = 0f; t < duration; t += Time.deltaTime)
        {
            if (this == null)
                yield break;
            Value = Mathf.Lerp(start, target, t / duration);
            yield return null;
        }
        if (this == null)
            yield break;

        Value = target;
        if (DestroyOnTweenEnd)
            Destroy(gameObject);
    }

    private void OnTooltip(bool show)
    {
        UITooltip.ShowText(show && _character != null ? _character.GetStateTooltipText(StateId) : null);
    }
}
