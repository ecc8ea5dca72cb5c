using UnityEngine;
using DialoguerTypes;

/// <summary>
/// Shows the dialogue Dialoguer plays: it opens when a dialogue starts, shows each line with the
/// speaker's name and face, and closes when the dialogue ends. A click continues (or picks a choice).
/// </summary>
public class DialogPopup : ScalingPopup
{
    #region External references
    [SerializeField]
    protected UILabel _nameLbl;
    [SerializeField]
    protected UILabel _textLbl;
    [SerializeField]
    protected Transform _faceContainerTR;
    // One button per possible choice; its child label shows the choice text.
    [SerializeField]
    protected UIButton[] _choiceBtns = new UIButton[0];
    #endregion

    #region Local variables
    protected DialogExpressionAnim _speakerFace;
    protected bool _waitingForChoice;
    #endregion

    public DialoguerDialogues CurrentDialogId { get; set; }

    #region Unity
    protected override void Awake()
    {
        base.Awake();

        for (int i = 0; i < _choiceBtns.Length; i++)
        {
            int choice = i;
            _choiceBtns[i].onClick = new System.Collections.Generic.List<EventDelegate>() { new EventDelegate(() => OnClickChoice(choice)) };
        }

        Dialoguer.events.onStarted += OnDialogueStarted;
        Dialoguer.events.onTextPhase += OnDialogueTextPhase;
        Dialoguer.events.onEnded += OnDialogueEnded;
    }

    protected void OnDestroy()
    {
        Dialoguer.events.onStarted -= OnDialogueStarted;
        Dialoguer.events.onTextPhase -= OnDialogueTextPhase;
        Dialoguer.events.onEnded -= OnDialogueEnded;
    }
    #endregion

    #region Dialoguer events
    protected void OnDialogueStarted()
    {
        if (_extendedDebug.Logs)
            TPDebug.Log("Dialogue started: " + CurrentDialogId, this);

        Display();
    }

    protected void OnDialogueTextPhase(DialoguerTextData data)
    {
        _nameLbl.text = data.name;
        _textLbl.text = data.text;

        // A new face slides in, the former one slides out (and goes back to the storage).
        if (_speakerFace != null && _speakerFace.name != data.portrait)
        {
            _speakerFace.Transition(true, false);
            _speakerFace = null;
        }
        if (_speakerFace == null && !string.IsNullOrEmpty(data.portrait))
        {
            _speakerFace = TPSingleton<DialogFacesStorage>.Get().GetFace(data.portrait, _faceContainerTR);
            if (_speakerFace != null)
            {
                _speakerFace.Prepare(true);
                _speakerFace.Transition(true, true);
            }
        }
        else if (_speakerFace != null)
        {
            _speakerFace.Prepare(true);
        }

        _waitingForChoice = data.choices.Length > 0;
        for (int i = 0; i < _choiceBtns.Length; i++)
        {
            bool used = i < data.choices.Length;
            _choiceBtns[i].gameObject.SetActive(used);
            if (used)
                _choiceBtns[i].GetComponentInChildren<UILabel>().text = data.choices[i];
        }

        // The overlay runs its delegate once, so it is set again for every line.
        if (UseOverlay)
            TPOverlay.Get().SetOnClickDelegate(OnClickOverlay, true);
    }

    protected void OnDialogueEnded()
    {
        Hide();
    }
    #endregion

    #region UI callbacks
    /// <summary>
    /// Goes to the next line; a line with choices waits for a choice button instead.
    /// </summary>
    public void OnClickOverlay()
    {
        if (!Visible || _waitingForChoice)
        {
            if (UseOverlay && Visible)
                TPOverlay.Get().SetOnClickDelegate(OnClickOverlay, true);
            return;
        }

        Dialoguer.ContinueDialogue();
    }

    public void OnClickChoice(int choice)
    {
        _waitingForChoice = false;
        Dialoguer.ContinueDialogue(choice);
    }
    #endregion

    #region PopUp
    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();

        if (UseOverlay)
            TPOverlay.Get().SetOnClickDelegate(OnClickOverlay, true);

        // Deactivate free camera movement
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

        // Faces still shown (or still sliding out) go back to the storage.
        _speakerFace = null;
        foreach (DialogExpressionAnim face in _faceContainerTR.GetComponentsInChildren<DialogExpressionAnim>())
            TPSingleton<DialogFacesStorage>.Get().ReturnFace(face);
    }
    #endregion
}
