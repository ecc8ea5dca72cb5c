using UnityEngine;

/// <summary>
/// One row of the overview's skills page: a survivor's name, portrait and skill gauges, with a
/// shortcut to that survivor's skills page.
/// </summary>
public class CharSkillsOverview : TPBehavior
{
    #region External references
    public UILabel NameLbl;
    public UISprite PortraitSprite;
    [SerializeField]
    protected UIButton _charSheetBtn;

    protected CharacterSkillGauge[] _skillGauges;
    #endregion

    public CharacterEntity _AssignedChar { get; protected set; }

    protected override void Awake()
    {
        base.Awake();

        _skillGauges = GetComponentsInChildren<CharacterSkillGauge>();
    }

    /// <summary>
    /// A null character keeps the row as it was.
    /// </summary>
    public void SetValue(CharacterEntity character)
    {
        if (character == null)
            return;

        _AssignedChar = character;
        NameLbl.text = character._Name;
        PortraitSprite.spriteName = character._Portrait;

        for (int i = 0; i < _skillGauges.Length; i++)
        {
            if (_skillGauges[i] != null)
                _skillGauges[i].SetValue(character);
        }

        if (_charSheetBtn != null)
            _charSheetBtn.isEnabled = !character._IsDead;
    }

    public void OnClickCharSheetBtn()
    {
        Logic.Get(false).OverviewPopup.HideAndOpenCharSheetToCharacter(_AssignedChar, true);
    }
}
