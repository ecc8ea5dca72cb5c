/*
 * Shows a skill's base value, its experience progress and a button to spend a skill point, for the
 * character given to SetValue. The button calls back into the character sheet popup, which spends
 * the point on its shown character and refreshes its gauges through SetValue.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

public class CharacterSkillGauge : TPBehavior
{
	public DataSkill Skill;
	public DataValueToColorTable ColorsForValues;
	public UIProgressBar Gauge;
	public UILabel SkillValueLbl;
	public UILabel SkillModifiedValueLbl;
	public UILabel SkillNameLbl;
	public UIButton DistributeSkillPointBtn;
	
	[SerializeField] protected Vector2 _valueLblScaleRange = new Vector2(0.5f, 1.5f);
	
	protected CharacterEntity _character = null;
	
	#region Unity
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
	
	public void SetValue(CharacterEntity character)
	{
		// A missing widget, skill or character leaves the gauge untouched.
		if (Skill == null || Gauge == null || SkillValueLbl == null || SkillModifiedValueLbl == null || SkillNameLbl == null || character == null)
			return;
		
		_character = character;
		
		SkillNameLbl.text = Skill._Name.ToUpper();
		
		float originalValue = character.GetSkillOriginalValue(Skill.name);
		
		Gauge.value = character.GetSkillXpAsPercentage01(Skill.name);
		
		SkillValueLbl.text = string.Format("{0:f0}", originalValue);
		SkillValueLbl.color = ColorsForValues.GetColorForValue(originalValue);

		// Mathf.Lerp clamps the ratio to 0..1, so with the default range 0.5..1.5 a value at half
		// of __MAX_VALUE gives scale 1.0 and values at or above it give 1.5.
		float valueLblScale = Mathf.Lerp(_valueLblScaleRange.x, _valueLblScaleRange.y, originalValue / DataCharacterSkill.__MAX_VALUE);
		SkillValueLbl.cachedTransform.localScale = new Vector3(valueLblScale, valueLblScale, valueLblScale);
		
		// The button shows only while points remain and the skill is below __MAX_VALUE.
		if (DistributeSkillPointBtn != null)
			DistributeSkillPointBtn.gameObject.SetActive(character._SkillPointsToDistribute > 0 && character.GetSkillOriginalValue(Skill.name) < DataCharacterSkill.__MAX_VALUE);
	}
	
	
	public void OnSkillPointDistributionBtnClicked()
	{
		Logic.Get().CharacterSheetPopup.DistributeSkillPoint(Skill.name);
	}
	
	private void OnTooltip(bool show)
	{
		if (show && _character != null)
			UITooltip.ShowText(_character.GetSkillTooltipText(Skill.name));
		else
			UITooltip.ShowText(null);
	}
	
	#region Debug
	[System.Serializable]
	public class CharacterStateGaugeDebug
	{
	}
	public CharacterStateGaugeDebug CustomDebug;
	
	protected override void DebugInputs ()
	{
		base.DebugInputs ();
	}
	#endregion
}
