/*
 * Fills one character row of the overview popup. SetValue stores the character and writes its
 * name, slot and portrait. It then hands the character to each child state gauge that Awake
 * collected, so Awake must run before SetValue. The two button callbacks pass the stored character
 * to the overview popup, which hides itself and then either scrolls the camera to that character
 * or opens its sheet. For a dead character the slot label is blank and both buttons are disabled.
 */
using UnityEngine;

public class CharStatesOverview : TPBehavior
{
    #region External references
    public UILabel NameLbl;
    public UILabel SlotLbl;
    public UISprite PortraitSprite;
    [SerializeField]
    protected UIButton _charSheetBtn;
    [SerializeField]
    protected UIButton _scrollToBtn;

    // Must be ordered!
    protected CharacterStateGauge[] StateGauges;
    #endregion

    #region Main properties
    public CharacterEntity _AssignedChar { get; protected set; }
    #endregion

    #region Unity
    protected override void Awake()
    {
        // Keep that order!
        base.Awake();

        // Ordered references
        StateGauges = GetComponentsInChildren<CharacterStateGauge>();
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

    public void SetValue(CharacterEntity character)
    {
        // A null character changes nothing, so the row keeps its previous labels and its
        // previously assigned character.
        if (character == null)
        {
            return;
        }

        _AssignedChar = character;

        NameLbl.text = character._Name;
        SlotLbl.text = _AssignedChar._IsDead ? string.Empty : _AssignedChar.CurrentSlot._Name;
        PortraitSprite.spriteName = character._Portrait;

        if (StateGauges == null)
        {
            TPDebug.LogError("StateGauges is null! Aborting...", this);
            return;
        }

        for (int i = 0; i < StateGauges.Length; i++)
        {
            if (StateGauges[i] != null)
            {
                StateGauges[i].Init(_AssignedChar);
            }
        }

        // Both buttons follow the dead flag, so a dead character's row offers neither action.
        _charSheetBtn.isEnabled = !_AssignedChar._IsDead;
        _scrollToBtn.isEnabled = !_AssignedChar._IsDead;
    }

    #region UI custom callbacks
    public void OnClickAutoScrollBtn()
    {
        Logic.Get(false).OverviewPopup.HideAndAutoScrollToCharacter(_AssignedChar);
    }

    public void OnClickCharSheetBtn()
    {
        Logic.Get(false).OverviewPopup.HideAndOpenCharSheetToCharacter(_AssignedChar);
    }
    #endregion

    #region Debug
    [System.Serializable]
    public class CharSlotDebug
    {
    }

    public CharSlotDebug CustomDebug;
    #endregion

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
