/*
 * Popup for sharing food. On each display it lays out the perishable and non-perishable food
 * objects and the title for the screen's aspect ratio, and clears the dragged food id in
 * DayManager. Awake records the food objects' starting positions, so any ratio other than 4:3 or
 * 16:10 restores them. Once the popup is fully shown, it validates the current quest flag if the
 * night tutorial quest is active.
 */
using UnityEngine;

public class ShareTheFoodPopup : TranslatingPopup
{
    #region External references
    public Color CharacterHoveredTint = Color.green;
    
    // Might not be used, we can just get them from logic at start
    public GameObject _perishableFoodGO;
    public GameObject _nonPerishableFoodGO;
    public UILabel _titleLabel;
    #endregion

    #region LocalVariables
    /// <summary>
    /// Captured once in Awake and used only as the fallback layout in
    /// RefreshPopupForAspectRatioSupport.
    /// </summary>
    private Vector3 _perishableFoodStartingPos;
    private Vector3 _nonPerishableFoodStartingPos;
    #endregion

    #region Unity
    protected override void Awake()
    {
        // Keep that order!
        base.Awake();

        // Keep track of some pos at start
        if(_perishableFoodGO != null)
        {
            _perishableFoodStartingPos = _perishableFoodGO.transform.localPosition;
        }
        if(_nonPerishableFoodGO != null)
        {
            _nonPerishableFoodStartingPos = _nonPerishableFoodGO.transform.localPosition;
        }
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

    #region PopUp
    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();

        RefreshPopupForAspectRatioSupport();
        // No food counts as being dragged when the popup opens.
        DayManager.Get(false).CurrentlyDraggedFoodId = null;
    }

    public override void OnPopupDisplayed()
    {
        base.OnPopupDisplayed();

        // Only the TUTO_NIGHT quest is advanced by this popup appearing.
        if (QuestManager.Get(false)._CurrentQuestId == "TUTO_NIGHT")
        {
            QuestManager.Get(false).ValidateCurrentQuestFlag(false);
        }
    }
    #endregion

    protected void RefreshPopupForAspectRatioSupport()
    {
        // Custom modification for 4:3 & 16:10 Aspect Ratios
        Vector2 currentBounds = Logic.Get(false).GetNGuiRootCurrentBounds();
        // The aspect ratio is compared as a two-decimal string in invariant culture. For example,
        // 1024/768 = 1.3333 formats to "1.33" and matches 4:3, and the decimal separator does not
        // vary with the system locale.
        if (Camera.main.aspect.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) == "1.33")
        {
            _perishableFoodGO.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            _perishableFoodGO.transform.localPosition = new Vector3(-360f, -284f, _perishableFoodGO.transform.localPosition.z);

            _nonPerishableFoodGO.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            _nonPerishableFoodGO.transform.localPosition = new Vector3(210f, -284f, _nonPerishableFoodGO.transform.localPosition.z);

            // On 4:3, both food objects shrink to 0.9 and the title to 0.8, with fixed positions
            // for the food.
            _titleLabel.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
        else if (Camera.main.aspect.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) == "1.60")
        {
            _perishableFoodGO.transform.localScale = new Vector3(1f, 1f, 1f);
            _perishableFoodGO.transform.localPosition = new Vector3(-400f, -278f, _perishableFoodGO.transform.localPosition.z);

            _nonPerishableFoodGO.transform.localScale = new Vector3(1f, 1f, 1f);
            _nonPerishableFoodGO.transform.localPosition = new Vector3(246, -278f, _nonPerishableFoodGO.transform.localPosition.z);

            _titleLabel.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else
        {
            _perishableFoodGO.transform.localScale = new Vector3(1f, 1f, 1f);
            _perishableFoodGO.transform.localPosition = _perishableFoodStartingPos;

            _nonPerishableFoodGO.transform.localScale = new Vector3(1f, 1f, 1f);
            _nonPerishableFoodGO.transform.localPosition = _nonPerishableFoodStartingPos;

            _titleLabel.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        // Places the title's center half its scaled width to the right of the root's left edge.
        // Example: bounds.x 1600, width 400 and scale 0.8 give -800 + 160 = -640. Runs after the
        // scale is chosen, because it uses the title's scale.
        _titleLabel.transform.localPosition = new Vector3(-currentBounds.x / 2 + _titleLabel.width * _titleLabel.transform.localScale.x / 2, _titleLabel.transform.localPosition.y, _titleLabel.transform.localPosition.z);
    }

    #region Debug
    [System.Serializable]
    public class ShareTheFoodPopupDebug
    {
    }

    public ShareTheFoodPopupDebug CustomDebug;
    #endregion

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
