/*
 * Fills one choice button of the event popup and, when clicked, moves the popup on to the next
 * event. A SetValue overload sets the label from one of three sources and records it in
 * _eventChoice: a standard choice with an optional skill-check badge, a trait bonus choice, or
 * plain text. OnClick then works out the next event from that choice for the popup's actor and
 * runs EventPopup.NextEvent on the popup.
 */
using UnityEngine;

public class EventChoiceButton : TPBehavior
{
    //------------------------------------------------------------------
    // MEMBERS
    [UnityEngine.SerializeField]
    protected UILabel _titleLbl;
    [UnityEngine.SerializeField]
    protected GameObject _successBadge;
    [UnityEngine.SerializeField]
    protected UILabel _successLbl;
    [UnityEngine.SerializeField]
    protected DataValueToColorTable _successLblColorTable;

	/// <summary>
	/// Null after SetValue(string), in which case OnClick sends a null event id and no skill-check
	/// data.
	/// </summary>
	private DataEventChoice _eventChoice;
	
	#region DEBUG
	public EventChoiceButtonDebug CustomDebug;
	[System.Serializable]
	public class EventChoiceButtonDebug
	{
	}
	#endregion
	
	#region Unity API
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
	
	#region Getters/Setters
	#endregion

	#region Behaviour
    public void SetValue(DataEC_Standard eventChoice, CharacterEntity actor)
    {
        string choiceText = eventChoice._Text;
        _eventChoice = eventChoice;

        // SkillCheck
        bool choiceHasSkillCheck = eventChoice._SkillCheck != null;
        if (choiceHasSkillCheck)
        {
            // The skill name is appended to the text, so "Sneak" with a skill named "Stealth"
            // reads "Sneak (Stealth)".
            choiceText = string.Format("{0} ({1})", choiceText, actor.GetSkillName(eventChoice._SkillCheck._SkillId));

            float odds = eventChoice._SkillCheck.GetSuccessOdds(actor);
            // The badge shows the actor's odds followed by a percent sign, colored through the
            // value-to-color table.
            _successLbl.text = string.Format("{0}%", odds);
            _successLbl.color = _successLblColorTable.GetColorForValue(odds);
        }
        // Set on every call, so a reused button does not keep the badge of an earlier skill-check
        // choice.
        _successBadge.SetActive(choiceHasSkillCheck);

        _titleLbl.text = choiceText;
    }

    public void SetValue(DataEC_Trait eventChoice)
    {
        _eventChoice = eventChoice;

        _successBadge.SetActive(false);
        _titleLbl.text = string.Format("{0} ({1})", eventChoice._Text, DataLookup.GetTraitName(eventChoice._TraitId));
    }

    public void SetValue(string txt)
    {
        _eventChoice = null;

        _successBadge.SetActive(false);
        _titleLbl.text = txt;
    }

    public void OnClick()
    {
        string nextEventId = null;
        EventPopup.SkillCheckDisplayData skillCheckDisplayData = null;

        if (_eventChoice != null)
        {
            // The out parameter carries the skill-check outcome for the popup's animation and
            // stays null when there is no choice.
            nextEventId = _eventChoice.GetNextEventId(TPSingleton<Logic>.Get(false).EventPopup._Actor, out skillCheckDisplayData);
        }

        // The coroutine runs on the popup rather than on this button, so it keeps going when
        // NextEvent deactivates the button grid for the skill-check animation.
        TPSingleton<Logic>.Get(false).EventPopup.StartCoroutine(TPSingleton<Logic>.Get(false).EventPopup.NextEvent(nextEventId, skillCheckDisplayData));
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
