/*
 * Shows a title and a description. Prepare writes both labels and hides the OK button. Each
 * display resets the description scroll. Once the popup is hidden, it runs follow-up game checks,
 * provided Logic has finished initializing.
 */
using UnityEngine;

public class SequencedActionResultPopup : ScalingPopup
{
    #region UI referencess
    public UILabel TitleLbl;
    public UILabel DescLbl;
    public UIScrollView DescScrollView;
    public UIButton OkBtn;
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

    #region Public methods
    public void Prepare(string title, string desc)
    {
        TitleLbl.text = title;
        DescLbl.text = desc;

        //show/hide
        OkBtn.gameObject.SetActive(false);
    }
    #endregion

    #region PopUp
    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();

        // Rewinds the scroll view so a long text is not shown mid-scroll from an earlier result.
        DescScrollView.ResetPosition();
    }

    public override void OnPopupHide()
    {
        base.OnPopupHide();
    }

    public override void OnPopupHidden()
    {
        base.OnPopupHidden();

        // Before Logic is initialized, the post-close checks are skipped entirely.
        if (!Logic.Get(false)._IsInited)
        {
            return;
        }

        // Deaths are checked only after the player closes the result, and a pending drunk camera
        // effect starts only then.
        CharacterEntity.CheckForRecentlyDeceasedCharacters();
        if (ParallaxScrollingCam.Get(false)._WaitingToBeDrunk)
        {
            ParallaxScrollingCam.Get(false).StartBeingDrunk();
        }
    }
    #endregion

    #region Debug
    [System.Serializable]
    public class SequencedActionResultPopupDebug
    {
    }

    public SequencedActionResultPopupDebug CustomDebug;
    #endregion

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
