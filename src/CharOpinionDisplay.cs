/*
 * A row that shows another character's name, portrait and opinion gauge as seen by an assigned
 * character. SetValue hides the row when both characters are the same. Otherwise it stores the
 * pair and remaps their total relationship score onto the gauge. Clicking opens the character
 * sheet for the other character, and the tooltip shows the assigned character's opinion text about
 * them. OnTooltipShow and OnTooltipHide wrap OnTooltip for callers that cannot pass a bool.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CharOpinionDisplay : TPBehavior
{
    #region FIelds & Properties

    [SerializeField] protected UILabel _nameLbl;
    [SerializeField] protected UISprite _portraitSprt;
    [SerializeField] protected UIProgressBar _valueGauge;
    private CharacterEntity _assignedCharacter;
    private CharacterEntity _targetCharacter;

    public CharOpinionDisplayDebug CustomDebug;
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

    public void SetValue(CharacterEntity character, CharacterEntity targetCharacter)
    {
        // Returns without changing visibility or the stored characters.
        if (character == null || _nameLbl == null || _valueGauge == null)
            return;

        if (character == targetCharacter)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        _assignedCharacter = character;
        _targetCharacter = targetCharacter;
        _nameLbl.text = targetCharacter._Name;
        _portraitSprt.spriteName = targetCharacter._Portrait;
        float score = CharacterEntity.GetTotalRelationshipScore(new List<CharacterEntity>() { character, targetCharacter });
        // For example, a score of -20 gives (-20 + 100) / 200 = 0.4.
        _valueGauge.value = (score - -100f) / 200f; // Remap (-100 to 100 scale to 0 to 1)
    }

    public void OnClicked()
    {
        // Nothing happens until SetValue has stored a target character.
        if (_targetCharacter == null)
            return;

        Logic.Get().CharacterSheetPopup.SetContent(_targetCharacter);
    }

    void OnTooltip(bool show)
    {
        if (show && _assignedCharacter != null && _targetCharacter != null)
            UITooltip.ShowText(_assignedCharacter.GetOpinionTooltipText(_targetCharacter));
        else
            UITooltip.ShowText(null);
    }

    public void OnTooltipShow()
    {
        OnTooltip(true);
    }

    public void OnTooltipHide()
    {
        OnTooltip(false);
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion

    #region Debug
    [System.Serializable]
    public class CharOpinionDisplayDebug
    {

    }
    #endregion
}
