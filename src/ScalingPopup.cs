/*
 * Base for popups shown and hidden by a TweenScale, which RequireComponent adds to the same
 * GameObject. A popup counts as visible only while the tweened object's scale is positive on all
 * three axes, so (1, 0, 1) reads as hidden.
 */
using UnityEngine;



[RequireComponent(typeof(TweenScale))]
public abstract class ScalingPopup : TweeningPopup<TweenScale>
{
    #region Properties
    public override bool Visible
    {
        get { return Tweener.gameObject.transform.localScale.x > 0 && Tweener.gameObject.transform.localScale.y > 0 && Tweener.gameObject.transform.localScale.z > 0; }
    }

    public override TweenScale Tweener
    {
        // Cast with as, so this is null when _mainTweener is not a TweenScale.
        get { return _mainTweener as TweenScale; }
    }
    #endregion


    #region Initialization
    protected override void Awake()
    {
        base.Awake();
    }


    protected override void Start()
    {
        base.Start();
    }
    #endregion


    #region Update
    protected override void Update()
    {
        base.Update();
    }
    #endregion


    protected override void OnEnable()
    {
        base.OnEnable();
    }


    protected override void OnDisable()
    {
        base.OnDisable();
    }


    /// <summary>
    /// Refresh the popup panel based on the actual aspect ratio
    /// </summary>
    protected virtual void RefreshPopupForAspectRatioSupport()
    {

    }
}
