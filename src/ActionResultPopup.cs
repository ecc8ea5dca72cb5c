using UnityEngine;

/// <summary>
/// Shows the result of an action, an event or the night: a title, a description, a picture (a
/// character's portrait, an entity's sprite or an interface sprite); the effects log's text follows
/// the description.
/// </summary>
public class ActionResultPopup : ScalingPopup
{
    #region External references
    [SerializeField]
    protected UILabel _titleLbl;
    [SerializeField]
    protected UILabel _descLbl;
    [SerializeField]
    protected UIScrollView _scrollView;
    // Atlas picture: portraits and interface sprites.
    [SerializeField]
    protected UISprite _pictureSprt;
    // Entity picture.
    [SerializeField]
    protected UI2DSprite _entity2DSprt;
    #endregion

    protected string _desc;
    protected bool _isEventResult;

    #region Prepare
    public void PrepareForCharacter(CharacterEntity character, string title, string desc)
    {
        PrepareForOther(character._Portrait, title, desc);
    }

    public void PrepareForEntity(Entity entity, string title, string desc)
    {
        if (entity is CharacterEntity)
        {
            PrepareForCharacter((CharacterEntity)entity, title, desc);
            return;
        }

        Prepare(title, desc);
        _pictureSprt.gameObject.SetActive(false);
        _entity2DSprt.gameObject.SetActive(entity != null && entity.OptionalActionResultPopupSprite != null);
        if (entity != null)
            _entity2DSprt.sprite2D = entity.OptionalActionResultPopupSprite;
    }

    /// <summary>
    /// An empty sprite name shows no picture.
    /// </summary>
    public void PrepareForOther(string spriteName, string title, string desc)
    {
        Prepare(title, desc);
        _entity2DSprt.gameObject.SetActive(false);
        _pictureSprt.gameObject.SetActive(!string.IsNullOrEmpty(spriteName));
        _pictureSprt.spriteName = spriteName;
    }

    public void PrepareForItemUsed(string itemId, CharacterEntity character)
    {
        DataItem item = DataLookup.GetItem(itemId);
        PrepareForCharacter(character, item._Name, item._Description);
    }

    public void PrepareForNight()
    {
        PrepareForOther("HUD_night", Localization.Get("NightResults"), Localization.Format("NightResults_Desc", TPSingleton<DayManager>.Get()._DayNumber));
    }

    /// <summary>
    /// The end of the event is signalled once this popup is closed.
    /// </summary>
    public void PrepareForEventResult(string title)
    {
        PrepareForOther(string.Empty, title, string.Empty);
        _isEventResult = true;
    }

    protected void Prepare(string title, string desc)
    {
        _titleLbl.text = title;
        _desc = desc;
        _isEventResult = false;
    }
    #endregion

    #region PopUp
    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();

        // The lines logged since the last flush, after the description (as the sequenced popup).
        EffectsLog log = TPSingleton<EffectsLog>.Get();
        _descLbl.text = log._IsEmpty ? _desc : string.IsNullOrEmpty(_desc) ? log._Text : _desc + "\n\n" + log._Text;
        _scrollView.ResetPosition();

        ParallaxScrollingCam.Get(false).EnableManualScrolling(false, false);
    }

    public override void OnPopupHide()
    {
        base.OnPopupHide();

        ParallaxScrollingCam.Get(false).EnableManualScrolling(true, false);
    }

    public override void OnPopupHidden()
    {
        base.OnPopupHidden();

        if (_isEventResult)
        {
            _isEventResult = false;
            TPSingleton<QuestManager>.Get(false).ExecuteQuestChangeTransition(true);
        }

        if (!Logic.Get(false)._IsInited)
            return;

        // Deaths queued during the action are shown one by one after its result (each shows this
        // popup again); the drunk camera starts only after that.
        CharacterEntity.CheckForRecentlyDeceasedCharacters();
        if (!Visible && ParallaxScrollingCam.Get(false)._WaitingToBeDrunk)
            ParallaxScrollingCam.Get(false).StartBeingDrunk();
    }
    #endregion
}
