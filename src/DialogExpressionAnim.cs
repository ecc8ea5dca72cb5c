/*
 * Controls one dialogue face portrait: it slides in and out with a TweenPosition, switches between
 * speaker and listener looks, and runs or freezes the eyebrow and mouth animations. Prepare sets
 * the look for the role, and Transition moves the portrait between an offscreen x of ±720 and the
 * centre. When an outward tween finishes, the face is handed back to DialogFacesStorage. UnPrepare
 * stops the animations and the tween and clears the outgoing flag.
 */
using UnityEngine;

/// <summary>
/// holds the logic for expression animation management
/// </summary>
public class DialogExpressionAnim : TPBehavior
{
    #region Serialized Private
    [SerializeField]
    protected Animator _eyebrowsAnimator;
    [SerializeField]
    protected UI2DSpriteAnimation _mouthAnimation;
    [SerializeField]
    protected UI2DSprite _mouth2dSprt;
    #endregion

    #region Non Serialize Private
    /// <summary>
    /// Listener tint: half brightness on RGB with full alpha, applied to every collected sprite.
    /// </summary>
    private static Color __TINT_LISTENER = new Color(0.5f, 0.5f, 0.5f);
    protected TweenPosition _tweenPosition;
    protected bool _transitionningOut;

    protected Sprite _mouthExpressionFrame;
    protected UI2DSprite[] _sprtRenderers;
    #endregion

    public DialogExpressionAnimDebug CustomDebug;

    #region Custom datatypes
    [System.Serializable]
    public class DialogExpressionAnimDebug
    {
    }
    #endregion 

    protected override void Awake()
    {
        base.Awake();
        _tweenPosition = GetComponent<TweenPosition>();
        // The finish callback is registered once here and fires for inward and outward tweens
        // alike; onTweenPositionFinished filters by _transitionningOut.
        _tweenPosition.SetOnFinished(new EventDelegate.Callback(onTweenPositionFinished));

        // The mouth's initial sprite is kept as the resting expression frame that StopSpeakerAnims
        // restores.
        _mouthExpressionFrame = _mouth2dSprt.sprite2D;
        _sprtRenderers = new UI2DSprite[0];
        // Collects every UI2DSprite under this transform so Prepare can tint the whole face.
        TPHelpers.RecursiveGetComponents<UI2DSprite>(_transform, ref _sprtRenderers);
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        if (_tweenPosition.enabled)
        {
            _tweenPosition.enabled = false;
        }
    }

    #region API

    public void Prepare(bool isSpeaker, bool dontAnim = false)
    {
        if (isSpeaker)
        {
            if (!dontAnim)
            {
                PlaySpeakerAnims();
            }
            else
            {
                StopSpeakerAnims();
            }
            _transform.localScale = new Vector3(1f, 1f, 1f);
            for (int i = 0; i < _sprtRenderers.Length; ++i)
            {
                _sprtRenderers[i].color = Color.white;
            }
        }
        else
        {
            StopSpeakerAnims();
            // Listeners are mirrored horizontally with an x scale of -1 and darkened.
            _transform.localScale = new Vector3(-1f, 1f, 1f);
            for (int i = 0; i < _sprtRenderers.Length; ++i)
            {
                _sprtRenderers[i].color = __TINT_LISTENER;
            }
        }

    }

    public void UnPrepare()
    {
        StopSpeakerAnims();
        _tweenPosition.enabled = false;
        _transitionningOut = false;
    }

    public void Transition(bool isSpeaker, bool transitionIn)
    {
        if (transitionIn)
        {
            // Speakers enter from x -720 and listeners from 720, and the tween carries them to the
            // origin.
            _transform.localPosition = new Vector3(isSpeaker ? -720 : 720, 0f, 0f);

            _tweenPosition.SetStartToCurrentValue();
            _tweenPosition.to = Vector3.zero;
            _tweenPosition.ResetToBeginning();
            _tweenPosition.PlayForward();
        }
        else
        {
            // Leaving starts from the portrait's current position, so an interrupted entry still
            // exits toward the side it came from.
            _tweenPosition.SetStartToCurrentValue();
            _tweenPosition.to = new Vector3(isSpeaker ? -720 : 720, 0f, 0f);
            _tweenPosition.ResetToBeginning();
            _tweenPosition.PlayForward();
        }
        TPSingleton<SoundManager>.Get().PlayPopupSwipeSound();
        // Set after the tween starts; the finish callback checks it, so only outward transitions
        // return the face.
        _transitionningOut = !transitionIn;
    }

    public void PlaySpeakerAnims()
    {
        if (_eyebrowsAnimator != null)
        {
            _eyebrowsAnimator.enabled = true;
        }
        if (_mouthAnimation != null)
        {
            _mouthAnimation.enabled = true;
        }
    }

    public void StopSpeakerAnims()
    {
        if (_eyebrowsAnimator != null)
        {
            _eyebrowsAnimator.enabled = false;
        }
        if (_mouthAnimation != null)
        {
            _mouthAnimation.enabled = false;
        }
        // Disabling the mouth animation can leave any frame showing, so the mouth is reset to the
        // expression frame.
        SetMouthFrameToExpression();
    }

    public void SetMouthFrameToExpression()
    {
        _mouth2dSprt.sprite2D = _mouthExpressionFrame;
    }

    #endregion

    public void onTweenPositionFinished()
    {
        if (_transitionningOut)
        {
            TPSingleton<DialogFacesStorage>.Get().ReturnFace(this);
        }
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
