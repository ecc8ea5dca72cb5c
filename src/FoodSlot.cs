/*
 * One food slot shows an item's sprite and inventory count and can be dropped on a character to
 * feed them. With touch id -2, which the code treats as the mouse, a click or drag start begins a
 * simulated drag and the next click ends it. Other ids use the drag start and end callbacks
 * directly. Starting registers the item and slot in DayManager and ends any other slot's simulated
 * drag; ending feeds the hovered character, if any, and clears DayManager's drag state.
 */
using UnityEngine;

public class FoodSlot : TPBehavior
{
    public UISprite ItemSprite;
    public UILabel QuantityLbl;
    [SerializeField]
    protected bool _negativeIfZero = false;
    [SerializeField]
    protected string _assignedItemId;
    [SerializeField]
    protected UIButton _btn;

    /// <summary>
    /// True while a mouse-driven drag is simulated; changed through SimulateDrag so StartDrag and
    /// EndDrag run once per change.
    /// </summary>
    protected bool _simulateDrag;

    #region DEBUG
    public FoodSlotDebug CustomDebug;
    [System.Serializable]
    public class FoodSlotDebug
    {
    }
    #endregion

    #region Unity API
    protected override void Awake()
    {
        base.Awake();

        _simulateDrag = false;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    protected void LateUpdate()
    {
        if (_simulateDrag)
        {
            UpdateDrag();
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        RefreshContent();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }
    #endregion

    #region Init
    public override void Init()
    {
        base.Init();
    }
    #endregion
    #region Behaviour
    public void RefreshContent()
    {
        // Sprite and count come from the item data and the inventory for _assignedItemId on each
        // refresh.
        ItemSprite.spriteName = DataLookup.GetItem(_assignedItemId)._SpriteName;
        int quantity = TPSingleton<Inventory>.Get(false).GetItemQuantity(_assignedItemId);
        string quantityLblText = string.Format("x{0}", quantity.ToString());
        // NGUI color tag, so a zero count reads "[FF0000]x0".
        if (quantity == 0 && _negativeIfZero)
        {
            quantityLblText = string.Format("{0}{1}", "[FF0000]", quantityLblText);
        }
        QuantityLbl.text = quantityLblText;
        // An empty slot's button is disabled.
        _btn.isEnabled = quantity > 0;
    }

    public bool SimulateDrag
    {
        get
        {
            return _simulateDrag;
        }
        set
        {
            // Setting the current value does nothing, so clearing a slot that is not in a
            // simulated drag does not run its EndDrag.
            if (_simulateDrag == value) { return; }

            _simulateDrag = value;

            if (_simulateDrag)
            {
                StartDrag();
            }
            else
            {
                EndDrag();
            }
        }
    }

    public void StartDrag()
    {
        if (_extendedDebug.Logs)
        {
            TPDebug.Log("OnDragStart", this);
        }

        // Reset prev dragged slot if still in drag mode
        if (TPSingleton<DayManager>.Get(false).CurrentlyDraggedFoodSlot != null)
        {
            TPSingleton<DayManager>.Get(false).CurrentlyDraggedFoodSlot.SimulateDrag = false;
        }

        TPSingleton<DayManager>.Get(false).CurrentlyDraggedFoodId = _assignedItemId;
        TPSingleton<DayManager>.Get(false).CurrentlyDraggedFoodSlot = this;

        TPSingleton<SoundManager>.Get(false).PlayDragSound();
    }

    public void UpdateDrag()
    {
    }

    public void EndDrag()
    {
        if (_extendedDebug.Logs)
        {
            TPDebug.Log("OnDragEnd", this);
        }

        // Feeding happens only while a character is hovered, and the count is refreshed
        // afterwards.
        if (TPSingleton<DayManager>.Get(false).CurrentlyHoveredCharacter != null)
        {
            TPSingleton<SoundManager>.Get(false).PlayEatFoodSound();

            TPSingleton<DayManager>.Get(false).CurrentlyHoveredCharacter.Feed(_assignedItemId);

            RefreshContent();
        }
        else
        {
            TPSingleton<SoundManager>.Get(false).PlayDropFailSound();
        }

        // DayManager's drag state is cleared whether or not feeding happened.
        TPSingleton<DayManager>.Get(false).CurrentlyHoveredCharacter = null;

        TPSingleton<DayManager>.Get(false).CurrentlyDraggedFoodId = null;
        TPSingleton<DayManager>.Get(false).CurrentlyDraggedFoodSlot = null;
    }
    #endregion
    #region Callbacks
    private void OnClick()
    {
        if (_extendedDebug.Logs)
        {
            TPDebug.Log("Clicked", this);
        }

        // A click during a simulated drag ends it; a mouse click with none running starts one.
        if (_simulateDrag)
        {
            SimulateDrag = false;
        }
        else if (UICamera.currentTouchID == -2)
        {
            // Clicked by mouse, start simulation
            SimulateDrag = true;
        }
    }

    /// <summary>
    /// Mouse drags become simulated drags instead of real ones.
    /// </summary>
    private void OnDragStart()
    {
        if (UICamera.currentTouchID != -2)
        {
            StartDrag();
        }
        else
        {
            // Simulate normal drag & drop
            SimulateDrag = true;
        }
    }

    /// <summary>
    /// For id -2 the drag end is ignored, so the simulated drag lasts until the next click.
    /// </summary>
    private void OnDragEnd()
    {
        if (UICamera.currentTouchID != -2)
        {
            EndDrag();
        }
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
