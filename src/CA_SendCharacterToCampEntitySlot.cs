/*
 * Moves a given character to a camp entity, into a set slot when one is given. It also builds a
 * label that can show a skill value for the destination.
 */
using UnityEngine;

using System.Collections.Generic;

public class CA_SendCharacterToCampEntitySlot : CAction
{
	public		CharacterEntity		CharacterToMove;
	public		CampEntity			CampEntityDestination;
	public		string				TargetEntityId	= "FireCampEntity";
	public		int					SlotIndex		= -1;
	public		bool				ComputeName;

	public override void Execute (List<CharacterEntity> actors)
	{
		// A SlotIndex of -1 means no slot, and only a slotted move refreshes every slot display.
		// Execute never calls base.Execute here.
		if (SlotIndex != -1)
		{
			CActionEffect.SendCharacterToCampEntity(CharacterToMove, TargetEntityId, SlotIndex);
			TPSingleton<CampEntitiesSlotsManager>.Get().DisplayAllSlots(true, true);
		}
		else
			CActionEffect.SendCharacterToCampEntity(CharacterToMove, TargetEntityId);
	}
	
	public override string _Name
	{
		get
		{
			string skillResultStr = string.Empty;
			float skill = 0f;
			
			// With an owning character and a destination skill, the label shows the owner's
			// modified skill value in its color tags. Otherwise it shows only the mover's name, or
			// the base name when ComputeName is false.
			if (_OwnerEntity != null && _OwnerEntity is CharacterEntity)
			{
				CharacterEntity character = _OwnerEntity as CharacterEntity;
				if(CampEntityDestination != null && CampEntityDestination.DataSkill != null)
				{
					skill = character.GetSkillModifiedValue(CampEntityDestination.DataSkill.name);
					skillResultStr = string.Format("[{0}]{1}[-]", character.GetSkillColorFromValue(skill), skill);
					return ComputeName ? string.Format("{0} {1} : {2}", CharacterToMove.Name.ToUpper(), CampEntityDestination.DataSkill._Name.ToUpper(), skillResultStr) : base._Name;
				}
			}
			
			// The empty first argument makes the label start with a space before the bracketed
			// name.
			return ComputeName ? string.Format("{0} [{1}]", string.Empty, CharacterToMove.Name.ToUpper()) : base._Name;
		}
	}
}
