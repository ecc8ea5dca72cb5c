/*
 * Shows one skill's name and modified value, colored through a value table, plus an optional arrow
 * telling whether the character's current camp slot raises or lowers that skill. SetValue fills
 * the labels and picks the impact from the slot's list, SetArrow turns, colors and shows or hides
 * the arrow, and hovering shows the character's tooltip for the skill.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

public class CharacterSkillDisplay : TPBehavior
{
	public DataSkill Skill;
	public DataValueToColorTable ColorsForValues;
	public UILabel SkillModifiedValueLbl;
	public UILabel SkillNameLbl;
	
	[SerializeField] protected UnityEngine.Color[] _colorsForArrows = new UnityEngine.Color[2];
	[SerializeField] protected bool _nameToUpper = true;
	
	[SerializeField] protected UISprite _arrowSprt = null;
	
	protected CharacterEntity _character = null;
	protected GameObject _arrowContainerGo;
	
	#region Unity
	protected override void Awake()
	{
		base.Awake();
		
		if (_arrowSprt != null)
			_arrowContainerGo = _arrowSprt.transform.parent.gameObject;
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

	/// <summary>
	/// Replaces Skill only when the character resolves the id; otherwise the display keeps its
	/// previous skill and content.
	/// </summary>
	public void SetValue(CharacterEntity character, string skillId)
	{
		DataSkill dSkill = character.GetDataSkill(skillId);
		
		if (dSkill != null)
		{
			Skill = dSkill;
			SetValue(character);
		}
	}
	
	public void SetValue(CharacterEntity character)
	{
		if (Skill == null || SkillModifiedValueLbl == null || SkillNameLbl == null)
			return;
		
		_character = character;

		SkillNameLbl.text = (_nameToUpper == true) ? Skill._Name.ToUpper() : Skill._Name;
		
		float modifiedValue = character.GetSkillModifiedValue(Skill.name);
		
		// The f0 format shows a whole number, e.g. 12.6 as 13.
		SkillModifiedValueLbl.text = string.Format("{0:f0}", modifiedValue);
		SkillModifiedValueLbl.color = ColorsForValues.GetColorForValue(modifiedValue);
		
		if(_arrowSprt!=null)
		{
			if(_character == null || _character._IsDead == true)
			{
				_arrowSprt.gameObject.SetActive(false);
			}
			else
			{
				// The first impact whose Name equals the skill's name decides the arrow; with no
				// list or no match the arrow is hidden.
				CampEntitySlot.S_Impact[] impacts = _character.CurrentSlot._ImpactOnSkills;
				bool foundArrowUpdate = false;
				if(impacts!=null)
				{
					for(int i=0; i<impacts.Length; i++)
					{
						if(impacts[i].Name == Skill.name)
						{
							SetArrow(impacts[i].Impact);
							foundArrowUpdate = true;
							break;
						}
					}
				}
				
				// none found (instead of a for for every status)
				if(foundArrowUpdate == false)
				{
					SetArrow(CampEntitySlot.E_Impact.None);
				}
			}
		}
	}
	
	/// <summary>
	/// Positive keeps the container upright with the first arrow color; any other impact but None
	/// turns it 180 degrees with the second color, so _colorsForArrows needs two entries.
	/// </summary>
	protected void SetArrow(CampEntitySlot.E_Impact impact)
	{
		if(impact == CampEntitySlot.E_Impact.None)
		{
			_arrowSprt.gameObject.SetActive(false);
		}
		else
		{
			if(impact == CampEntitySlot.E_Impact.Positive)
			{
				_arrowContainerGo.transform.localRotation = Quaternion.identity;
				_arrowSprt.color = _colorsForArrows[0];
			}
			else // negative
			{
				_arrowContainerGo.transform.localRotation = Quaternion.Euler(0,0,180);
				_arrowSprt.color = _colorsForArrows[1];
			}
			
			_arrowSprt.gameObject.SetActive(true);
		}
	}
	
	private void OnTooltip(bool show)
	{
		if (show && _character != null)
			UITooltip.ShowText(_character.GetSkillTooltipText(Skill.name));
		else
			UITooltip.ShowText(null);
	}
}
