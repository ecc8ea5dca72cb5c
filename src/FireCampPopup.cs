/*
 * Shows the camp fire's state and lets the player burn wood to raise its intensity. On display it
 * chooses the lit or unlit content from the FireCamp flag. Only for a lit fire does it fill the
 * conversion text and refresh intensity, wood stock and button state. ConvertWoodIntoIntensity
 * spends one wood, adds a random gain, refreshes and records the conversion. On hide it restores
 * camera scrolling and, during the TUTO_FIRE_INTENSITY quest, validates the quest flag.
 */
using UnityEngine;

public class FireCampPopup : ScalingPopup
{
    [SerializeField]
    protected UILabel _descLbl;
    [SerializeField]
    protected UILabel _intensityLbl;
    [SerializeField]
    protected ItemStock _convertionItemStock;
    [SerializeField]
    protected UILabel _convertionResultLbl;
    [SerializeField]
    protected UIButton _convertionBtn;
    [SerializeField]
    protected GameObject _fireOnContentGO;
    [SerializeField]
    protected GameObject _fireOffContentGO;

    /// <summary>
    /// Reset on each display and set by ConvertWoodIntoIntensity; OnPopupHide reads it for the
    /// tutorial quest.
    /// </summary>
    bool _didConvert;

    #region DEBUG
    public EndOfDayPopupDebug CustomDebug;
    [System.Serializable]
    public class EndOfDayPopupDebug
    {
    }
    #endregion

    #region Unity API
    protected override void Awake()
    {
        base.Awake();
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
    }
    #endregion

    #region Behaviour
    public void SetContent()
    {
        // Intensity is read from the camp's fire entity and shown with a percent sign, so 40 reads
        // "40%".
        float campIntensity = (TPSingleton<Logic>.Get(false).CampRoom.GetCampEntity("FireCampEntity") as FireCampEntity).Intensity;

        _intensityLbl.text = string.Format("{0}%", campIntensity);

        _convertionItemStock.RefreshContent();
        // Conversion needs at least one wood and an intensity below the maximum; the Intensity
        // setter clamps the gain, so one wood never pushes it past the maximum.
        _convertionBtn.isEnabled = TPSingleton<Inventory>.Get(false).IsItemInInventory("Wood") && campIntensity < FireCampEntity.__MAX_INTENSITY;
    }

    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();

        TPSingleton<ParallaxScrollingCam>.Get(false).EnableManualScrolling(false, false);

        _didConvert = false;

        bool fireLit = TPSingleton<GameFlags>.Get(false).GetFlag("FireCamp").value;
        _fireOnContentGO.SetActive(fireLit);
        _fireOffContentGO.SetActive(!fireLit);
        // The description shows the overnight decrease range, each bound rounded to a whole
        // number.
        _descLbl.text = Localization.Format("FireCampDesc", Mathf.RoundToInt(DataLookup.__FIRE_INTENSITY_OVERNIGHT_DECREASE_RANGE.x), Mathf.RoundToInt(DataLookup.__FIRE_INTENSITY_OVERNIGHT_DECREASE_RANGE.y));

        // Fire intensity conversion
        if (fireLit)
        {
            _convertionResultLbl.text = Localization.Format("FireCampIntensityConvertionResult", Mathf.RoundToInt(DataLookup.__CONVERT_WOOD_INTO_FIRE_INTENSITY_RANGE.x), Mathf.RoundToInt(DataLookup.__CONVERT_WOOD_INTO_FIRE_INTENSITY_RANGE.y));
            // Intensity, stock and button are refreshed only for a lit fire.
            SetContent();
        }
    }

    public override void OnPopupHide()
    {
        base.OnPopupHide();

        TPSingleton<ParallaxScrollingCam>.Get(false).EnableManualScrolling(true, false);

        // Validate quest (purpose) for tuto quest
        if (TPSingleton<QuestManager>.Get(false)._CurrentQuestId == "TUTO_FIRE_INTENSITY")
        {
            // Validate if did convert
            if (_didConvert
				|| TPSingleton<Inventory>.Get(false).GetItemQuantity("Wood") == 0)
            {
                // Running out of wood also validates, so a player with no wood left can still
                // finish the step.
                TPSingleton<QuestManager>.Get(false).ValidateCurrentQuestFlag();
            }
        }
    }

    public void ConvertWoodIntoIntensity()
    {
        CActionEffect.GiveItem("Wood", -1);
        // Spends one wood and adds a random gain from the conversion range, rounded to an int;
        // with a range of 10 to 20, a roll of 14.6 adds 15.
        CActionEffect.AddToEntityIntensity(TPSingleton<Logic>.Get(false).CampRoom.GetCampEntity("FireCampEntity"), Mathf.RoundToInt(Random.Range(DataLookup.__CONVERT_WOOD_INTO_FIRE_INTENSITY_RANGE.x, DataLookup.__CONVERT_WOOD_INTO_FIRE_INTENSITY_RANGE.y)));
        // Refreshing disables the button once the wood runs out or the intensity reaches the
        // maximum.
        SetContent();
        _didConvert = true;
    }
    #endregion

    #region Utils
    #endregion

    #region Utils Debug
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion
}
