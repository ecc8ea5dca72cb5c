using UnityEngine;

/// <summary>
/// A popup shown and hidden by an NGUI tween: Display activates it and plays the tween forward,
/// Hide plays it back and deactivates it at the end. The hooks run before and after each tween.
/// </summary>
public abstract class TweeningPopup<T> : TPBehavior where T : UITweener
{
    #region Fields & Properties
    public bool UseOverlay;

    [SerializeField]
    protected UITweener _mainTweener;

    // True from Display until the hide tween has ended.
    protected bool _isShown;
    // True from Display until Hide: the direction the tween plays.
    protected bool _isDisplaying;

    public virtual bool Visible
    {
        get { return _isShown; }
    }

    public virtual T Tweener
    {
        get { return _mainTweener as T; }
    }
    #endregion

    #region Unity
    protected override void Awake()
    {
        base.Awake();

        if (_mainTweener == null)
            _mainTweener = GetComponent<T>();

        // A popup starts hidden: the tween waits at its start until Display plays it.
        _mainTweener.SetOnFinished(OnMainTweenerFinished);
        if (!_isShown)
        {
            _mainTweener.ResetToBeginning();
            _mainTweener.enabled = false;
        }
    }
    #endregion

    #region Display / Hide
    public virtual void Display()
    {
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);

        _isShown = true;
        _isDisplaying = true;
        OnPopupDisplay();
        _mainTweener.PlayForward();
        // The tween takes a first small step now, so the popup already counts as visible to the
        // caller (e.g. a scaling popup is no longer at scale 0).
        if (_mainTweener.tweenFactor <= 0f)
        {
            _mainTweener.tweenFactor = 0.01f;
            _mainTweener.Sample(0.01f, false);
        }
    }

    /// <summary>
    /// Does nothing on a popup that is not shown or already hiding, so it is safe to call on any popup.
    /// </summary>
    public void Hide()
    {
        if (!_isDisplaying)
            return;

        _isDisplaying = false;
        OnPopupHide();
        _mainTweener.PlayReverse();
    }

    protected void OnMainTweenerFinished()
    {
        if (_isDisplaying)
        {
            OnPopupDisplayed();
            return;
        }
        if (!_isShown)
            return;

        _isShown = false;
        OnPopupHidden();
        // OnPopupHidden may have displayed the popup again.
        if (!_isShown)
            gameObject.SetActive(false);
    }
    #endregion

    #region Hooks
    /// <summary>
    /// With UseOverlay, the overlay is shown behind the popup and a click on it hides the popup;
    /// subclasses may set another click delegate after this.
    /// </summary>
    public virtual void OnPopupDisplay()
    {
        if (UseOverlay)
            TPOverlay.Get().SetOnClickDelegate(Hide, true);
    }

    public virtual void OnPopupDisplayed()
    {
    }

    public virtual void OnPopupHide()
    {
        if (UseOverlay)
            TPOverlay.Get().Hide();
    }

    public virtual void OnPopupHidden()
    {
    }
    #endregion
}
