/*
 * Defines the serializable records that hold each room's, the crafting system's and each
 * character's state. SaveManager writes and reads these records as whole objects. Their
 * constructors fill in starting values so a record that has never been updated can still be saved.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SavedData_Room
{
	// Map
	public float ExplorationNeededValue, ExploredValue;
	/// <summary>
	/// The constructor sets the two exploration values and this index to -1.
	/// </summary>
	public int RoomContentTemplateIndex;
	
	// Entities
	public List<string> EntitiesNames;
	/// <summary>
	/// Keyed by strings from GetEntityCActionId and filled through the two update overloads, each
	/// of which overwrites or adds.
	/// </summary>
	public Dictionary<string, int> EntitiesCActionsNbUses;
	
	// Return
	public bool HasBeenVisitedOnce;
	
	public SavedData_Room()
	{
		ExplorationNeededValue = -1f;
		ExploredValue = -1f;
		RoomContentTemplateIndex = -1;
		EntitiesNames = new List<string>();
		EntitiesCActionsNbUses = new Dictionary<string, int>();
		
		HasBeenVisitedOnce = false;
	}
	
	public void UpdateEntityCActionNbUses(string key, int val)
	{
		if(EntitiesCActionsNbUses.ContainsKey(key)) EntitiesCActionsNbUses[key] = val;
		else EntitiesCActionsNbUses.Add(key, val);
	}
	
	public void UpdateEntityCActionNbUses(CAction action, int val)
	{
		string actionIdentifier = GetEntityCActionId(action);
		UpdateEntityCActionNbUses(actionIdentifier, val);
	}
	
	public static string GetEntityCActionId(CAction action)
	{
		// Joins the owner entity's name, its parent transform's name passed through
		// RemoveFirstOccurrence("Slot") and the action name with "|". Two actions give the same
		// key only if all three parts match.
		return string.Format("{0}|{1}|{2}", action._OwnerEntity.name, action._OwnerEntity._transform.parent.name.RemoveFirstOccurrence("Slot"), action.Name);
	}
}

[System.Serializable]
public class SavedData_Craft
{
	public int CurrentResearchIndex;
	public float CurrentResearchValue;
	
	public int CurrentCraftIndex;
	public float[] CraftValues;

	public int NbRadioUses;
	
	public SavedData_Craft()
	{
		CurrentResearchIndex = -1;
		CurrentResearchValue = -1f;
		
		CurrentCraftIndex = -1;
		// Left null until crafting fills it.
		CraftValues = null;

		NbRadioUses = 0;
	}
}
   
[System.Serializable]
public class SavedData_Character
{
	public float[] StatesValues;
	
	public float CharXp;
	public int CharLvl;
	public int SkillPointsToDistribute;
	
	/// <summary>
	/// Each Vector2 packs two numbers: x holds the opinion value and y the buffered offset.
	/// </summary>
	public Dictionary<string, Vector2> Opinions;
	/// <summary>
	/// For skills, x holds the value and y the XP (see UpdateSkill).
	/// </summary>
	public Dictionary<string, Vector2> Skills;
	
	public List<string> UnlockedTraits;
	public float TraitsXp;
	
	public string SlotId;
	
	public SavedData_Character()
	{
		// Fixed at five entries.
		StatesValues = new float[5];
		
		CharXp = 0f;
		CharLvl = 1;
		SkillPointsToDistribute = 0;
		
		Opinions = new Dictionary<string, Vector2>();
		Skills = new Dictionary<string, Vector2>();
		
		UnlockedTraits = new List<string>();
		TraitsXp = 0f;
		
		SlotId = null;
	}
	
	public void UpdateOpinion(string name, float val, float bufferedOffset)
	{
		// Overwrites or adds, so calling it again for the same name keeps one entry.
		if(Opinions.ContainsKey(name)) Opinions[name] = new Vector2(val, bufferedOffset);
		else Opinions.Add(name, new Vector2(val, bufferedOffset));
	}
	
	public void UpdateSkill(string name, float val, float xp)
	{
		if(Skills.ContainsKey(name)) Skills[name] = new Vector2(val, xp);
		else Skills.Add(name, new Vector2(val, xp));
	}
}
