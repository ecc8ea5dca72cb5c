using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lets the player pick up to MaxActors characters for an action, then runs it with them.
/// </summary>
public class ActionActorsChoicePopup : ScalingPopup
{
    #region External references
    [SerializeField]
    protected UILabel _titleLbl;
    [SerializeField]
    protected UILabel _descLbl;
    // Chosen characters and count, e.g. "Ana, Bo (2/3)".
    [SerializeField]
    protected UILabel _actorsLbl;
    // Value before and after the action with the chosen actors, for actions that have one.
    [SerializeField]
    protected UILabel _estimateLbl;
    // One button per character, in party order; its UISprite shows the portrait, its child UILabel the name.
    [SerializeField]
    protected UIButton[] _characterBtns = new UIButton[0];
    [SerializeField]
    protected UIButton _okBtn;
    #endregion

    #region Local variables
    protected CAction _action;
    protected List<CharacterEntity> _actors = new List<CharacterEntity>();
    #endregion

    protected override void Awake()
    {
        base.Awake();

        for (int i = 0; i < _characterBtns.Length; i++)
        {
            int index = i;
            _characterBtns[i].onClick = new List<EventDelegate>() { new EventDelegate(() => OnClickCharacter(index)) };
        }
    }

    public void Display(CAction action)
    {
        _action = action;
        _actors.Clear();

        // Actions not placed under an entity (e.g. a room's exploration) use their own texts.
        _titleLbl.text = action._OwnerEntity != null ? action._Name : action.Name;
        _descLbl.text = action._OwnerEntity != null ? action._Description : action.Description;

        for (int i = 0; i < _characterBtns.Length; i++)
        {
            CharacterEntity character = i < CharacterEntity.__Characters.Count ? CharacterEntity.__Characters[i] : null;
            _characterBtns[i].gameObject.SetActive(character != null);
            if (character == null)
                continue;
            _characterBtns[i].isEnabled = !character._IsDead;
            _characterBtns[i].GetComponent<UISprite>().spriteName = character._Portrait;
            _characterBtns[i].GetComponentInChildren<UILabel>(true).text = character._Name;
        }

        RefreshSelection();
        Display();
    }

    /// <summary>
    /// Chooses or un-chooses the character; no more than the action's MaxActors can be chosen.
    /// </summary>
    public void OnClickCharacter(int index)
    {
        CharacterEntity character = CharacterEntity.__Characters[index];
        if (_actors.Contains(character))
            _actors.Remove(character);
        else if (_actors.Count < _action.MaxActors && !character._IsDead)
            _actors.Add(character);

        RefreshSelection();
    }

    protected void RefreshSelection()
    {
        List<string> names = _actors.ConvertAll(actor => actor._Name);
        _actorsLbl.text = string.Format("{0} ({1}/{2})", string.Join(", ", names.ToArray()), _actors.Count, _action.MaxActors);

        float before = _action.GetValuePercentageBeforeAction();
        _estimateLbl.text = before >= 0f ? string.Format("{0}% > {1}%", Mathf.FloorToInt(before), Mathf.FloorToInt(_action.GetValuePercentageAfterAction(_actors))) : string.Empty;

        // The action needs at least one actor.
        _okBtn.isEnabled = _actors.Count > 0;
    }

    public void OnClickOK()
    {
        Hide();

        _action.PrepareAndExecute(new List<CharacterEntity>(_actors));
    }

    #region PopUp
    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();

        ParallaxScrollingCam.Get(false).EnableManualScrolling(false, false);
    }

    public override void OnPopupHide()
    {
        base.OnPopupHide();

        ParallaxScrollingCam.Get(false).EnableManualScrolling(true, false);
    }
    #endregion
}
