/*
 * Shows a stealth skill check. Play places the widget, writes the skill name and colored success
 * odds into a label, fires the Play trigger and waits until Finish. The caller sets DataSkillCheck
 * and CurrentActor before Play, and sets StealthSkillCheckSuccessful before the result labels or
 * result sound are used. The other methods play sounds and toggle the result labels.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Animator))]
public class StealthSkillCheck : TPBehavior
{
	#region Attributes

	// Exposed References
	[SerializeField] protected DataValueToColorTable		_successLblColorTable;
	[SerializeField] private UILabel						_skillCheckLbl;
	[SerializeField] private GameObject						_successLblGO;
	[SerializeField] private GameObject						_failLblGO;

	// Internal members
	public StealthSkillCheckDebug	CustomDebug;

	private bool					_finished;

	private Animator				_animator;

	#endregion

	#region Accessors

	/// <summary>
	/// Must be set before Play, which reads it for the odds and the skill id.
	/// </summary>
	public DataSkillCheck			DataSkillCheck				{ get; set; }

	public CharacterEntity			CurrentActor				{ get; set; }

	/// <summary>
	/// Read by SetSuccessFailLabels and PlaySkillcheckResultSound. Play does not set it.
	/// </summary>
	public bool						StealthSkillCheckSuccessful	{ get; set; }

	#endregion

	#region Unity

	protected override void Awake()
	{
		base.Awake();
		_animator = GetComponent<Animator>();
	}

	// Called before the first Update()
	protected override void Start ()
	{
		base.Start();
	}
	
	// Called once per frame
	protected override void Update ()
	{
		base.Update();
	}
	
	// Called when the script is enabled
	protected override void OnEnable()
	{
		base.OnEnable();
	}
	
	// Called when the script is disabled
	protected override void OnDisable()
	{
		base.OnDisable();
	}

	#endregion

	public IEnumerator Play()
	{
		_finished = false;

		// Move if necessary
		if (TPSingleton<EffectsLog>.Get()._DisplayingActionResultOutsideCamp)
		{
			// Outside camp, the widget is moved 30 units above the top of the target character's
			// sprite.
			_transform.localPosition =  CharacterEntity.GetUniSpriteTop(TPSingleton<EffectsLog>.Get()._CharacterTargetSprt) + new Vector2(0f, 30f);
		}
		
		// Prepare info
		float successOdds = DataSkillCheck.GetSuccessOdds(CurrentActor);

		// The placeholders are reordered: the localized word first, then the skill name, then the
		// odds inside NGUI color tags, as in "Skillcheck: <skill> ([rrggbb]40%[-])".
		_skillCheckLbl.text = string.Format("{2}: {0} ([{3}]{1}%[-])",
											CurrentActor.GetSkillName(DataSkillCheck._SkillId),
											successOdds,
		                                    Localization.Get("Skillcheck"),
		                                    NGUIText.EncodeColor(_successLblColorTable.GetColorForValue(successOdds)));

		_animator.SetTrigger("Play");

		// Wait
		while (!_finished)
			yield return null;
	}

	public void SetSuccessFailLabels()
	{
		// Exactly one of the two labels ends up shown.
		_successLblGO.SetActive(StealthSkillCheckSuccessful);
		_failLblGO.SetActive(!StealthSkillCheckSuccessful);
	}

	public void PlaySkillcheckResultSound()
	{
		if (StealthSkillCheckSuccessful)
			TPSingleton<SoundManager>.Get().PlaySkillcheckSuccessSound();
		else
			TPSingleton<SoundManager>.Get().PlaySkillcheckFailSound();
	}
	
	public void PlaySkillcheckClickSound()
	{
		TPSingleton<SoundManager>.Get().PlaySkillcheckClickSound();
	}

	public void PlaySkillcheckSwipeSound()
	{
		TPSingleton<SoundManager>.Get().PlaySkillcheckSwipeSound();
	}

	public void Finish()
	{
		// Ends the Play wait loop on its next frame.
		_finished = true;
	}
	
	#region Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}

	#region Internal use
	[System.Serializable]
	public class StealthSkillCheckDebug
	{
		
	}
	#endregion
	#endregion
}
