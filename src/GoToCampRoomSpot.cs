/*
 * Keeps a static registry of camp room spot buttons and a static selected index. Setting that
 * index turns on the square sprite of the matching spot and turns off all the others. Spots
 * register themselves in Awake, and the fifth one to register selects index 2. Tapping a spot
 * selects it and scrolls the camp camera there when no popup is open. RefreshClosestSpotSelected
 * instead selects whichever spot the camera is nearest, unless an auto-scroll is running.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoToCampRoomSpot : MonoBehaviour 
{
	// ########################################
	// Public static var
	// ########################################
	
	public static List<GoToCampRoomSpot> GoToRoomSpotBtns;
	
	// ########################################
	// Public var
	// ########################################
	
	public int _spotIndex = 0;
	
	public UISprite _squareSpr = null;
	
	// ########################################
	// Private static var
	// ########################################
	
	protected static int _CurrentSelectedSpotIndex = -1;
	public static int CurrentSelectedSpotIndex
	{
		get{
			return _CurrentSelectedSpotIndex;
		}
		set{	
			// Assigning the same index again does nothing, so sprites are refreshed only on a real
			// change.
			if(_CurrentSelectedSpotIndex != value)
			{
				_CurrentSelectedSpotIndex = value;
				
				foreach(GoToCampRoomSpot spot in GoToRoomSpotBtns)
				{
					// A spot without a sprite is skipped, though it still counts toward the five
					// registrations in Awake.
					if(spot._squareSpr != null)
					{
						if(spot._spotIndex != CurrentSelectedSpotIndex)
						{
							spot._squareSpr.enabled = false;
						}
						else
						{
							spot._squareSpr.enabled = true;
						}
					}
				}
			}
		}
	}
	
	// ########################################
	// MonoBehaviour functions
	// ########################################
	
	public void Awake()
	{
		// The static list persists across scenes; each instance leaves it when destroyed.
		if(GoToRoomSpotBtns == null)
		{
			GoToRoomSpotBtns = new List<GoToCampRoomSpot>();
		}
		
		GoToRoomSpotBtns.Add(this);
		
		if(_squareSpr != null)
		{
			_squareSpr.enabled = false;
		}
		
		// Once all the spots are registered, the middle one is selected
		if(GoToRoomSpotBtns.Count == 5)
		{
			CurrentSelectedSpotIndex = 2;
		}
	}
	
	public void OnDestroy()
	{
		GoToRoomSpotBtns.Remove(this);
		// A camp loaded again selects its middle spot anew.
		_CurrentSelectedSpotIndex = -1;
	}
	
	// ########################################
	// Public functions
	// ########################################
	
	public void AutoScrollToSpotIndex()
	{
		Logic logic = TPSingleton<Logic>.Get();

		if(logic != null && !logic.IsAnyPopupVisible)
		{
			CurrentSelectedSpotIndex = _spotIndex;
			
			logic.CampRoom.AutoScrollCamToSpot(_spotIndex);
		}
	}

	public static void RefreshClosestSpotSelected()
	{
		// While an auto-scroll runs, the selection set by AutoScrollToSpotIndex stays in place
		// instead of tracking each spot the camera passes.
		if(TPSingleton<ParallaxScrollingCam>.Get()._IsAutoScrolling)
			return;

		int closestSpot = TPSingleton<Logic>.Get().CampRoom.GetClosestAutoScrollSpot();

		CurrentSelectedSpotIndex = closestSpot;
	}
}
