/*
 * A popup that shows a camp entity's condition and spends its associated resource to raise that
 * condition. Display looks the entity up in Logic's CampRoom and calls the base Display only when
 * it is found, so _campEntity is already set when OnPopupDisplay binds the item stock and resource
 * sprite and then calls SetContent. Manual camera scrolling is turned off while the popup is open
 * and turned back on when it hides. ConvertResourceToCondition removes one unit of the resource,
 * adds a random amount of condition and refreshes the content.
 */
using UnityEngine;

public class CampEntityConditionPopup : ScalingPopup
{
    #region Fields & Properties

    /// <summary>
    /// The size given to the longer side of the entity sprite.
    /// </summary>
    const int __spritesInCircleSize = 288; // NGUI units

    [SerializeField] protected UILabel _titleLbl;
    [SerializeField] protected UILabel _descLbl;
    [SerializeField] protected UILabel _conditionLbl;
    [SerializeField] protected ItemStock _convertionItemStock;
    [SerializeField] protected UILabel _convertionResultLbl;
    [SerializeField] protected UIButton _convertionBtn;
    [SerializeField] protected UISprite _entitySprt;
    [SerializeField] protected UISprite _conversionResourceSprt;
    protected CampEntity _campEntity;
    #endregion

    #region Monobehaviour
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

    #region Methods

    public void Display(string campEntityId)
    {
        _campEntity = Logic.Get().CampRoom.GetCampEntity(campEntityId);
        if(_campEntity == null)
        {
            TPDebug.LogError(string.Format("Can't find campEntity with id {0}. Aborting...", campEntityId), this);
            return;
        }

        base.Display();
    }

    public void SetContent()
    {
        _titleLbl.text = _campEntity._Name;
        _descLbl.text = Localization.Get("CampEntityConditionDesc");
        _convertionResultLbl.text = Localization.Format("CampEntityConditionConvertionResult", Mathf.RoundToInt(_campEntity.ConvertResourceIntoConditionRange.x), Mathf.RoundToInt(_campEntity.ConvertResourceIntoConditionRange.y));
        _conditionLbl.text = string.Format("{0}%", Mathf.RoundToInt(_campEntity.Condition));
        _convertionItemStock.RefreshContent();
        // Enabled only when the resource is in the inventory and the condition is below the
        // maximum.
        _convertionBtn.isEnabled = TPSingleton<Inventory>.Get().IsItemInInventory(_campEntity.ConditionAssociatedResourceId) && _campEntity.Condition < CampEntity.__MAX_CONDITION;
        // The sprite name is "i" followed by the result of TPHelpers.RemoveFirstOccurrence applied
        // to the entity's GameObject name.
        _entitySprt.spriteName = "i" + TPHelpers.RemoveFirstOccurrence(_campEntity.name, "Entity");
        _entitySprt.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        _entitySprt.MakePixelPerfect();
        // With Free aspect, MakePixelPerfect gives the native size, and the longer side is then
        // fixed to 288. For example, a 400x200 sprite has an aspect ratio of 2, so its width
        // becomes 288 and BasedOnWidth makes its height 144.
        if (_entitySprt.aspectRatio >= 1f)
        {
            _entitySprt.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            _entitySprt.width = __spritesInCircleSize;
        }
        else
        {
            _entitySprt.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            _entitySprt.height = __spritesInCircleSize;
        }
    }

    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();
        ParallaxScrollingCam.Get().EnableManualScrolling(false);

        _convertionItemStock.AssignedItemId = _campEntity.ConditionAssociatedResourceId;
        _conversionResourceSprt.spriteName = DataLookup.GetItem(_campEntity.ConditionAssociatedResourceId)._SpriteName;

        SetContent();
    }

    public override void OnPopupHide()
    {
        base.OnPopupHide();
        ParallaxScrollingCam.Get().EnableManualScrolling(true);
    }

    public void ConvertResourceToCondition()
    {
        // Removes one unit of the associated resource.
        CActionEffect.GiveItem(_campEntity.ConditionAssociatedResourceId, -1);
        // Unity's float Random.Range includes both ends, and the result is rounded. For example, a
        // range of (10, 20) adds a whole number from 10 to 20.
        CActionEffect.AddToEntityCondition(_campEntity, Mathf.RoundToInt(UnityEngine.Random.Range(_campEntity.ConvertResourceIntoConditionRange.x, _campEntity.ConvertResourceIntoConditionRange.y)));
        SetContent();
    }
    #endregion
}
