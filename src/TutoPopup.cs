using UnityEngine;

public class TutoPopup : TranslatingPopup
{
    #region External references
    [SerializeField]
    protected UILabel _titleLbl;
    [SerializeField]
    protected UILabel _descLbl;
    [SerializeField]
    protected UILabel _importantLbl;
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
    public void Display(string id)
    {
        // A missing tutorial still triggers the quest transition, so the quest chain goes on
        // without the popup.
        if (!DataLookup.TutoExist(id))
        {
            TPDebug.LogError(string.Format("Tuto with id {0} not found! Aborting...", id), this);
            QuestManager.Get(false).ExecuteQuestChangeTransition(false);
            return;
        }

        _titleLbl.text = DataLookup.GetTutoTitle(id);
        _descLbl.text = DataLookup.GetTutoDesc(id);
        _importantLbl.text = DataLookup.GetTutoImportant(id);

        Display();
    }
    #endregion

    #region PopUp
    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();

        // Deactivate free camera movement
        ParallaxScrollingCam.Get(false).EnableManualScrolling(false, false);
    }

    public override void OnPopupDisplayed()
    {
        base.OnPopupDisplayed();
    }

    public override void OnPopupHide()
    {
        base.OnPopupHide();

        // Re-activate free camera movement
        ParallaxScrollingCam.Get(false).EnableManualScrolling(true, false);

        // Reactivate advance time btn after
        Logic.Get(false).AdvanceTimeBtn.gameObject.SetActive(
            Logic.Get(false)._IsInited
            && QuestManager.Get(false)._ShouldAdvanceTimeBtnBeUnlocked
            && Logic.Get(false).CurrentRoom == Logic.Get(false).CampRoom);
    }

    public override void OnPopupHidden()
    {
        base.OnPopupHidden();

        // @HACK This popup is only called from a quest for now, 
        // We do this to confirm that the popup quest is completed because it is also is a "progress" quest.
        // @NOTE This quest transition can also be used if we go to a tuto popup from an ASC popup and we want to go to the next ASC
        //       ASC can chain other ASC.
        QuestManager.Get(false).ExecuteQuestChangeTransition(false);
    }
    #endregion
}
