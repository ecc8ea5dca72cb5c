/*
 * A button for a single CAction in the actions popup. Assigning CAction fills in the label, the
 * uses count and the icon, and disables the button when the action's conditions are not met.
 * OnClick hides the popup held by Logic and then advances the action to its next step. OnTooltip
 * shows the action's tooltip text or clears the tooltip.
 */
using UnityEngine;
using System;


public class CActionButton : TPBehavior
{
    #region Fields & Properties

    public UILabel Lbl;
    [SerializeField] protected UILabel _nbUsesLbl;
    public UISprite Icon;
    public UIButton Button;
    [SerializeField] protected Color _colorOnDestroyEntity = Color.red;

    protected CAction _cAction;
    public CActionButtonDebug CustomDebug;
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

    public CAction CAction
    {
        get { return _cAction; }
        set
        {
            _cAction = value;

            Lbl.text = _cAction._Name;

            // Actions that remove all CActions on use always read "(x1)" in _colorOnDestroyEntity.
            // Other actions show a count only when NbUses is above zero, so 3 gives "(x3)" and 0
            // gives an empty label.
            if (_cAction.RemoveAllCActionsOnUse)
            {
                _nbUsesLbl.text = "(x1)";
                _nbUsesLbl.color = _colorOnDestroyEntity;
            }
            else
                _nbUsesLbl.text = _cAction.NbUses > 0 ? string.Format("(x{0})", _cAction.NbUses) : string.Empty;

            // Uses a default icon when none is set. MakePixelPerfect then resizes the widget to
            // the sprite's native size.
            Icon.spriteName = string.IsNullOrEmpty(_cAction.IconSpriteName) ? "actionWheel_icon1" : _cAction.IconSpriteName;
            Icon.MakePixelPerfect();
            // Disable the button if the action's conditions are not met.
            if (_cAction == null || !_cAction.AreConditionsMet())
                Button.isEnabled = false;
        }
    }

    public void OnClick()
    {
        if (CAction != null)
        {
            Logic.Get().CActionsPopup.Hide();
            CAction.GoToNextStep();
        }
    }

    void OnTooltip(bool show)
    {
        if(show && CAction != null)
        {
            string tooltip = CAction._Tooltip;
            // An empty tooltip leaves the current tooltip unchanged. Passing null hides it.
            if (tooltip != string.Empty)
                UITooltip.ShowText(tooltip);
        }
        else
            UITooltip.ShowText(null);
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion

    #region Debug
    [System.Serializable]
    public class CActionButtonDebug
    {

    }
    #endregion
}
