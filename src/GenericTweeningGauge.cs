using UnityEngine;

/// <summary>
/// Gauge whose bar moves toward the last value given to Init, after an optional delay.
/// </summary>
public class GenericTweeningGauge : TPBehavior
{
    [SerializeField]
    protected UIProgressBar _gauge;
    [SerializeField]
    protected UILabel _valueLbl;
    [SerializeField]
    protected UILabel _titleLbl;
    [SerializeField]
    protected float _tweenDuration = 0.5f;

    protected float _target01;
    protected float _delay;

    /// <summary>
    /// A null title keeps the current one. The bar goes to value / maxValue in _tweenDuration
    /// seconds for a full bar, starting after delay.
    /// </summary>
    public void Init(string title, float value, float maxValue, float delay)
    {
        if (title != null && _titleLbl != null)
            _titleLbl.text = title;
        if (_valueLbl != null)
            _valueLbl.text = Mathf.RoundToInt(value).ToString();

        _target01 = maxValue > 0f ? Mathf.Clamp01(value / maxValue) : 0f;
        _delay = delay;
    }

    protected override void Update()
    {
        base.Update();

        if (_delay > 0f)
        {
            _delay -= Time.deltaTime;
            return;
        }

        float step = Time.deltaTime / _tweenDuration;
        float v = _gauge.value;
        _gauge.value = v < _target01 ? Mathf.Min(v + step, _target01) : Mathf.Max(v - step, _target01);
    }
}
