using UnityEngine;

/// <summary>
/// A popup that shows or hides by sliding (tweening its position).
/// </summary>
[RequireComponent(typeof(TweenPosition))]
public abstract class TranslatingPopup : TweeningPopup<TweenPosition>
{
    #region Properties
    public override TweenPosition Tweener
    {
        get { return _mainTweener as TweenPosition; }
    }
    #endregion
}
