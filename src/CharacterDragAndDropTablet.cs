/*
 * Toggles a flag that shows or hides every camp entity slot, and turns the rest of the HUD the
 * opposite way.
 */
using UnityEngine;

public class CharacterDragAndDropTablet : TPSingleton<CharacterDragAndDropTablet> 
{	
	// ########################################
	// Public var
	// ########################################
	
	[HideInInspector]
	public bool _slotDisplayed = false;
	
	// ########################################
	// Public functions
	// ########################################
	
	public void ToggleCampSlot()
	{
		// The flag starts false, so the first call shows the slots and hides the HUD.
		_slotDisplayed = !_slotDisplayed;
		TPSingleton<CampEntitiesSlotsManager>.Get().DisplayAllSlots(_slotDisplayed, true);
		
		// DISPLAY / HIDE the rest of the HUD
		TPSingleton<Logic>.Get().EnableHUD(!_slotDisplayed);
	}
}
