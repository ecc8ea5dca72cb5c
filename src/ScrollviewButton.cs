/*
 * Arrow button that scrolls an NGUI scroll view. A press gives one immediate step of
 * clickStrength. Holding past clickDurationThreshold seconds scrolls continuously at
 * stickyPressStrength per second. Update does the continuous scroll and ends the press itself once
 * a scroll bar reaches the end for the button's direction, so end detection needs the view's
 * scroll bars to be assigned.
 */
using UnityEngine;

public class ScrollviewButton : TPBehavior
{
    #region External references
    public enum E_Direction
    {
        Positive,
        Negative
    }

    [SerializeField]
    private UIScrollView _scrollview;
    public E_Direction direction;
    #endregion

    #region Local variables
    private bool _beingPressed = false;
    /// <summary>
    /// -1 means no press is in progress; otherwise it holds Time.time at the moment of the press.
    /// </summary>
    private float _pressStartTime = -1.0f;
    #endregion

    #region Tweakable
    public float clickStrength = 0.1f;
    public float clickDurationThreshold = 0.2f;
    public float stickyPressStrength = 0.5f;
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

        _beingPressed = false;
        _pressStartTime = -1.0f;
    }

    protected override void Update()
    {
        // Keep that order!
        base.Update();

        if (_beingPressed)
        {
            // Activate sticky scroll (emulate touch drag)
            if (Time.time >= _pressStartTime + clickDurationThreshold)
            {
                // Scaled by deltaTime so the speed does not depend on frame rate; for example, 0.5
                // at 60 fps scrolls about 0.0083 per frame.
                _scrollview.Scroll(stickyPressStrength * Time.deltaTime * (direction == E_Direction.Positive ? 1 : -1));

                // End of max/min value reached
                if (direction == E_Direction.Positive
                    && ((_scrollview.verticalScrollBar != null && TPHelpers.IsApproxEqual(_scrollview.verticalScrollBar.value, _scrollview.verticalScrollBar.fillDirection == UIProgressBar.FillDirection.TopToBottom ? 0 : 1, 0.001f))
                        || (_scrollview.horizontalScrollBar != null && TPHelpers.IsApproxEqual(_scrollview.horizontalScrollBar.value, _scrollview.horizontalScrollBar.fillDirection == UIProgressBar.FillDirection.RightToLeft ? 1 : 0, 0.001f))))
                {
                    // Releasing here stops the sticky scroll even while the button is still held;
                    // a new press is needed to scroll again.
                    OnPress(false);
                }
                else if (direction == E_Direction.Negative
                    && ((_scrollview.verticalScrollBar != null && TPHelpers.IsApproxEqual(_scrollview.verticalScrollBar.value, _scrollview.verticalScrollBar.fillDirection == UIProgressBar.FillDirection.TopToBottom ? 1 : 0, 0.001f))
                        || (_scrollview.horizontalScrollBar != null && TPHelpers.IsApproxEqual(_scrollview.horizontalScrollBar.value, _scrollview.horizontalScrollBar.fillDirection == UIProgressBar.FillDirection.RightToLeft ? 0 : 1, 0.001f))))
                {
                    OnPress(false);
                }
            }
        }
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

    #region UI event callbacks
    public void OnPress(bool ispressed)
    {
        _beingPressed = ispressed;

        if (ispressed == false)
        {
            _pressStartTime = -1.0f;
        }
        else
        {
            _pressStartTime = Time.time;

            // Instant scroll (emulate click)
            _scrollview.Scroll(clickStrength * (direction == E_Direction.Positive ? 1 : -1));
        }
    }
    #endregion

    #region Debug
    [System.Serializable]
    public class ScrollviewButtonDebug
    {
    }

    public ScrollviewButtonDebug CustomDebug;
    #endregion

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
