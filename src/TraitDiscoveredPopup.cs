/*
 * Announces a character's newly found trait. Display(character, traitId) looks the trait up, fills
 * in the portrait, description and trait view, then opens the popup. While the popup is shown,
 * manual camera scrolling is off. Opening resets both tweens, and once the popup is fully
 * displayed it plays the transition sound and the trait scale tween.
 */
using UnityEngine;

public class TraitDiscoveredPopup : ScalingPopup
{
    #region External references
    [SerializeField]
    protected UILabel _textLbl;
    [SerializeField]
    protected UISprite _portraitSprt;
    [SerializeField]
    protected CharacterTraitDisplay _traitDisplay;
    [SerializeField]
    protected TweenScale _traitTweener;
    [SerializeField]
    protected TweenAlpha _effectsTweener;
    [SerializeField]
    protected UIPlaySound _transitionSfx;
    #endregion

    #region Unity
    protected override void Awake()
    {
        // Keep that order!
        base.Awake();
    }

    protected override void Start()
    {
        // Keep that order!
        base.Start();
    }

    protected override void Update()
    {
        // Keep that order!
        base.Update();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }
    #endregion

    #region Setters
    public void Display(CharacterEntity character, string traitId)
    {
        DataTrait data = DataLookup.GetTrait(traitId);
        // An unknown trait id opens nothing and leaves the previous content in place.
        if (data == null)
        {
            return;
        }

        _portraitSprt.spriteName = character._Portrait;
        _textLbl.text = data.GetDesc("[9E393A]");
        _traitDisplay.SetValue(traitId, true);

        Display();
    }
    #endregion

    #region PopUp
    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();

        // Deactivate free camera movement
        ParallaxScrollingCam.Get(false).EnableManualScrolling(false, false);

        // Reset animations
        _traitTweener.ResetToBeginning();
        // Both tweens rewind on each opening so a later discovery replays from the start; only the
        // trait tween is started, in OnPopupDisplayed.
        _effectsTweener.ResetToBeginning();
    }

    public override void OnPopupDisplayed()
    {
        base.OnPopupDisplayed();

        if (_transitionSfx != null)
        {
            _transitionSfx.Play();
        }

        // Start transition animation
        _traitTweener.PlayForward();
    }

    public override void OnPopupHide()
    {
        base.OnPopupHide();

        // Re-activate free camera movement
        ParallaxScrollingCam.Get(false).EnableManualScrolling(true, false);
    }

    public override void OnPopupHidden()
    {
        base.OnPopupHidden();
    }
    #endregion
}
