using UnityEngine;

/// <summary>
/// Badge showing a count (rooms to visit, skill points to spend). It shows only while enabled and
/// the count is positive, unless forced.
/// </summary>
public class Notification : TPBehavior
{
    [SerializeField]
    protected UILabel _valueLbl;

    protected int _value;
    protected bool _isEnabled = true;
    protected bool _forceDisplay;

    public int _Value
    {
        get { return _value; }
    }

    public bool _IsEnabled
    {
        get { return _isEnabled; }
        set
        {
            _isEnabled = value;
            Refresh();
        }
    }

    /// <summary>
    /// Negative counts are kept at 0 (a room visited that was never counted).
    /// </summary>
    public void Setup(int value, bool forceDisplay)
    {
        _value = Mathf.Max(0, value);
        _forceDisplay = forceDisplay;
        Refresh();
    }

    protected void Refresh()
    {
        if (_valueLbl != null)
            _valueLbl.text = _value.ToString();
        gameObject.SetActive(_isEnabled && (_value > 0 || _forceDisplay));
    }
}
