/*
 * Lets a character pick an item to use or equip. SetContent takes a character action, sets the
 * popup type from the action's class, and fills in the portrait, the title and the effect panels.
 * Displaying the popup then rebuilds the grid with only the inventory items that fit that type.
 * Slots report selection through ItemSlotSelected, and the SelectedItemSlot setter refreshes the
 * item panel, the state gauges, the skill display and the OK button. OnClickOK runs the action on
 * the selected item, and the previous/next buttons move the popup to another living character
 * without rebuilding the grid.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Error is the starting value of _type. It marks an action that is neither a use-item nor an
/// equip-item action, and SetContent rejects such actions.
/// </summary>
public enum E_ItemPopupType
{
	UseItem,
	EquipItem,
	Error,
};

public class UseItemPopup : ScalingPopup 
{
	#region Vars inspector
	public GameObject			ItemSlotRefGO = null;
	public UILabel				TitleLbl = null;
	public UISprite				PortraitSprite = null;
	public UIGrid				Grid = null;
	public UIScrollView			ScrollView = null;
	public UILabel				SelectedItemNameLbl = null;
	public UILabel				SelectedItemDescLbl = null;
	public UILabel				SelectedItemEffectsLbl = null;
	public UISprite				SelectedItemSprite = null;
	public UIButton				OkButton = null;
	public GameObject			SwitchCharsButtonsContainerGO = null;
	[SerializeField]
	protected GameObject		_characterGaugesContainerGO = null;
	[SerializeField]
	protected UISprite			_characterGaugesBgSprt = null;
	[SerializeField]
	protected UIGrid			_characterGaugesGrid = null;	// Auto Pos is on
	[SerializeField]
	protected GameObject		_characterSkillContainerGO = null;
	public GameObject			ContainerSpriteGO = null;
	#endregion

	#region Vars
	// Private
	private bool _firstInit = true;
	private ItemSlot _selectedItemSlot = null;
	/// <summary>
	/// Holds the action whose owner character is shown. A successful SetContent must set it before
	/// any slot is selected or a character-switch button is used, because both paths read its
	/// owner.
	/// </summary>
	protected CAction _actionToPerform = null;
	protected E_ItemPopupType _type = E_ItemPopupType.Error;
	protected CharacterStateGauge[] _characterStateGauges = null;
	protected CharacterSkillDisplay _characterSkillDisplay = null;
	#endregion

	#region Debug class
	#pragma warning disable 1591
	// Must be public so that it is serialized
	[System.Serializable]
	public class UseItemPopupDebug
	{
		public bool				DontRegenerateContent = false;
	};

	// PUBLIC EDITOR
	public UseItemPopupDebug CustomDebug = new UseItemPopupDebug();
	#endregion

	#region Properties
	public ItemSlot SelectedItemSlot
	{
		get
		{
			return _selectedItemSlot;
		}
		set
		{
			// After the first assignment, choosing the slot that is already selected does nothing.
			// _firstInit lets the very first call through, so the panels are initialised even when
			// the value is still null.
			if (_selectedItemSlot == value && !_firstInit)
			{
				return;
			}
			if (_firstInit)
			{
				_firstInit = false;
			}
			
			_selectedItemSlot = value;
			if (_selectedItemSlot == null)
			{
				SelectedItemNameLbl.text = string.Empty;
				SelectedItemDescLbl.text = string.Empty;
				SelectedItemEffectsLbl.text = string.Empty;
				SelectedItemSprite.enabled = false;
			}
			else
			{
				DataItem tempItemData = DataLookup.GetItem(_selectedItemSlot.AssignedItemId);
				SelectedItemNameLbl.text = tempItemData._Name;
				SelectedItemDescLbl.text = tempItemData._Description;
				SelectedItemEffectsLbl.text = tempItemData._Effects;
				SelectedItemSprite.spriteName = tempItemData._SpriteName;
				SelectedItemSprite.enabled = true;
			}
			
			DisplayCharacterAdditionalInfo();
			UpdateOkButton();
		}
	}
	#endregion

	#region Unity methods
	protected override void Awake()
	{
		base.Awake();
		
		// The true argument includes inactive gauges, which matters because gauges are deactivated
		// later. The skill display is found only if it is active at Awake; when it is not found,
		// the skill section is left unchanged.
		_characterStateGauges = _characterGaugesContainerGO.GetComponentsInChildren<CharacterStateGauge>(true);
		_characterSkillDisplay = _characterSkillContainerGO.GetComponentInChildren<CharacterSkillDisplay>();
	}
	
	protected override void Start()
	{
		base.Start();
		
		// Last one to warranty the initialization
		SwitchCharsButtonsContainerGO.SetActive(false);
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

	#region External methods
	/// <summary>
	/// Does nothing when the action is null or SetContent rejects it, so a rejected action never
	/// opens the popup.
	/// </summary>
	public void Display(CAction action)
	{
		if (action == null)
		{
			return;
		}
		
		if (!SetContent(action))
		{
			return;
		}
		
		Display();
	}
	
	public bool SetContent(CAction action)
	{
		if (action == null)
		{
			return false;
		}
		
		CharacterEntity tempChar = action._OwnerEntity as CharacterEntity;
		CAction tempPrevAction = _actionToPerform;
		E_ItemPopupType tempPrevType = _type;
		
		_actionToPerform = action;
		
		if (_actionToPerform as CA_UseItem != null)
		{
			_type = E_ItemPopupType.UseItem;
		}
		else if (_actionToPerform as CA_EquipItem != null)
		{
			_type = E_ItemPopupType.EquipItem;
		}
		else
		{
			_type = E_ItemPopupType.Error;
		}
		
		if (tempChar == null || _type == E_ItemPopupType.Error)
		{
			TPDebug.LogError("actor is null OR _type == Error. Anyhow, this won't work... Aborting.", null);
			// The popup keeps the action it showed.
			_actionToPerform = tempPrevAction;
			_type = tempPrevType;
			return false;
		}
		
		PortraitSprite.spriteName = tempChar._Portrait;
		TitleLbl.text = string.Format("{0} {1}", tempChar._Name, (_type == E_ItemPopupType.UseItem ? Localization.Get("WillUseItem") : "will equip the weapon..."));

		// Uses the current SelectedItemSlot. When switching characters, the gauges therefore show
		// the same item's effects for the new character.
		DisplayCharacterAdditionalInfo();

		return true;
	}
	
	public override void OnPopupDisplay()
	{
		base.OnPopupDisplay();

		RefreshPopupForAspectRatioSupport();

		// Disable manual camera scrolling
		TPSingleton<ParallaxScrollingCam>.Get(false).EnableManualScrolling(false, false);

		// Called with the default argument, so each opening selects the first slot rather than the
		// previous item.
		RegenerateContent();
	}
	
	public override void OnPopupDisplayed()
	{
		base.OnPopupDisplayed();
		
		SwitchCharsButtonsContainerGO.SetActive(true);
	}
	
	public override void OnPopupHide()
	{
		base.OnPopupHide();
		
		SwitchCharsButtonsContainerGO.SetActive(false);

		// Re-enable manual camera scrolling
		TPSingleton<ParallaxScrollingCam>.Get(false).EnableManualScrolling(true, false);
	}
	
	private void ClearItemsContent()
	{
		while (Grid.transform.childCount > 0)
		{
			NGUITools.Destroy(Grid.transform.GetChild(0).gameObject);
		}
	}
	
	/// <summary>
	/// Returns the first slot created for findSlotForItemId, or null when no slot matches or no id
	/// is given. Because &amp;&amp; binds tighter than ||, the filter keeps Usable items for
	/// UseItem and Weapon items for EquipItem; the Error type adds no slots.
	/// </summary>
	private ItemSlot GenerateItemsContent(string findSlotForItemId = null)
	{
		ItemSlot tempFoundSlot = null;
		ItemSlot tempSlot = null;
		DataInventoryEntry tempInventoryEntry = null;
		DataItem tempItemData = null;

		for (int i = 0; i < TPSingleton<Inventory>.Get(false)._Entries.Count; i++)
		{
			tempInventoryEntry = TPSingleton<Inventory>.Get(false)._Entries[i];
			tempItemData = DataLookup.GetItem(tempInventoryEntry.ItemId);
			if (tempItemData._Type == E_ItemType.Usable && _type == E_ItemPopupType.UseItem
				|| tempItemData._Type == E_ItemType.Weapon && _type == E_ItemPopupType.EquipItem)
			{
				tempSlot = NGUITools.AddChild(Grid.gameObject, ItemSlotRefGO).GetComponent<ItemSlot>();
				tempSlot.Fill(tempInventoryEntry.ItemId, tempInventoryEntry.Quantity);
				tempSlot.OnSelectedMessageTarget = gameObject;
				
				if (tempFoundSlot == null && findSlotForItemId != null && tempSlot.AssignedItemId == findSlotForItemId)
				{
					tempFoundSlot = tempSlot;
				}
			}
		}
		
		return tempFoundSlot;
	}
	
	public void RegenerateContent(bool keepSelectedItem = false)
	{
		// Keep track of the current item if need be
		string tempCurrentItemId = null;
		// The id is kept only while the inventory still holds that item. After the last one is
		// used, its quantity is 0 and the selection falls back to the first slot.
		if (keepSelectedItem && SelectedItemSlot != null && TPSingleton<Inventory>.Get(false).GetItemQuantity(SelectedItemSlot.AssignedItemId) > 0)
		{
			tempCurrentItemId = SelectedItemSlot.AssignedItemId;
		}
		
		ItemSlot tempFoundSlot = null;
		// With DontRegenerateContent set, the found slot stays null, so the first existing child
		// is selected.
		if (!CustomDebug.DontRegenerateContent)
		{
			ClearItemsContent();
			tempFoundSlot = GenerateItemsContent(tempCurrentItemId);
		}
		
		if (tempFoundSlot != null)
		{
			tempFoundSlot.Select();
		}
		else
		{
			Transform tempTransform = Grid.GetChild(0);
			if (tempTransform != null)
			{
				tempTransform.GetComponent<ItemSlot>().Select();
			}
			else
			{
				SelectedItemSlot = null;
			}
		}
		
		Grid.Reposition();
		ScrollView.ResetPosition();
	}
	
	private void DisplayCharacterAdditionalInfo()
	{
		CharacterEntity tempActor = _actionToPerform._OwnerEntity as CharacterEntity;
		// With no slot selected the effects list is null, which hides both the gauges and the
		// skill display.
		DataUsableItemEffectList tempEffectsList = (SelectedItemSlot == null ? null : DataLookup.GetEffectsList(SelectedItemSlot.AssignedItemId));
		
		if (tempActor == null || tempEffectsList == null)
		{
			_characterGaugesContainerGO.SetActive(false);
			_characterSkillContainerGO.SetActive(false);
			return;
		}
		
		List<string> tempStateIds = tempEffectsList.GetAssociatedModifiedStatesIds();
		int tempGaugesActivatedCounter = 0;
		// Each gauge is bound to the actor and shown only if its StateId is among the states the
		// item modifies. Null entries are skipped.
		for (int i = 0; i < _characterStateGauges.Length; i++)
		{
			if (_characterStateGauges[i] != null)
			{
				if (tempStateIds.Contains(_characterStateGauges[i].StateId))
				{
					_characterStateGauges[i].Init(tempActor);
					_characterStateGauges[i].gameObject.SetActive(true);
					tempGaugesActivatedCounter++;
				}
				else
				{
					_characterStateGauges[i].gameObject.SetActive(false);
				}
			}
		}
		
		// Manage the display of the state gauges container AND the state gauges container background
		if (tempGaugesActivatedCounter > 0)
		{
			_characterGaugesGrid.enabled = true;
			// The background grows by 26 units for each extra gauge: 1 gauge gives 40, and 3
			// gauges give 40 + 2 * 26 = 92.
			_characterGaugesBgSprt.height = 40 + ((tempGaugesActivatedCounter - 1) * 26);
			_characterGaugesContainerGO.SetActive(true);
		}
		else
		{
			_characterGaugesContainerGO.SetActive(false);
		}
		
		// Manage the character skill container
		List<string> tempSkillsIds = tempEffectsList.GetAssociatedModifiedSkillsIds();
		if (_characterSkillDisplay != null)
		{
			// The skill display is used only when there is exactly one non-empty skill id. Zero
			// ids or several ids hide it.
			if (tempSkillsIds.Count == 1 && !string.IsNullOrEmpty(tempSkillsIds[0]))
			{
				_characterSkillDisplay.SetValue(tempActor, tempSkillsIds[0]);
				_characterSkillContainerGO.SetActive(true);
				// Places the skill container past the gauges. With the gauges container at y 10
				// and 2 active gauges, y = 10 + 52 + 7 = 69. activeSelf already reflects the
				// choice made above.
				float tempY = _characterGaugesContainerGO.transform.localPosition.y + (tempGaugesActivatedCounter * 26) + (_characterGaugesContainerGO.activeSelf ? 7 : 0);	// Yes, it is hardcoded.... purely empirical
				_characterSkillContainerGO.transform.localPosition = new Vector3(_characterSkillContainerGO.transform.localPosition.x, tempY, _characterSkillContainerGO.transform.localPosition.z);
			}
			else
			{
				_characterSkillContainerGO.SetActive(false);
			}
		}
	}

	private void UpdateOkButton()
	{
		// OnClickOK needs a selected slot, so OK is enabled only while one is selected.
		OkButton.isEnabled = (_selectedItemSlot != null);
	}

	protected override void RefreshPopupForAspectRatioSupport()
	{
		// The same two-decimal test as the inventory popup, matching 4:3 screens, but here only
		// the container scale changes.
		if (Camera.main.aspect.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) == "1.33")
		{
			Debug.Log("Camera en 4/3");

			if (ContainerSpriteGO != null)
			{
				ContainerSpriteGO.transform.localScale = new Vector3(0.87f, 0.87f, 0.87f);
			}
		}
		else
		{
			if (ContainerSpriteGO != null)
			{
				ContainerSpriteGO.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
		}
	}
	
	public void OnClickOK()
	{
		// Each type runs its own action on the selected item.
		if (_type == E_ItemPopupType.EquipItem)
		{
			(_actionToPerform as CA_EquipItem).Execute(_actionToPerform._OwnerEntity as CharacterEntity, SelectedItemSlot.AssignedItemId);
		}
		else if (_type == E_ItemPopupType.UseItem)
		{
			(_actionToPerform as CA_UseItem).Execute(_actionToPerform._OwnerEntity as CharacterEntity, SelectedItemSlot.AssignedItemId);
			
			// Using the Coffee Cup during the TUTO_ITEMS quest validates the quest's current flag.
			// Other items or quests leave the flag unchanged.
			if (TPSingleton<QuestManager>.Get(false)._CurrentQuestId == "TUTO_ITEMS" && SelectedItemSlot.AssignedItemId == "Coffee Cup")
			{
				TPSingleton<QuestManager>.Get(false).ValidateCurrentQuestFlag(true);
			}
		}
	}
	
	public void ItemSlotSelected(ItemSlot slot)
	{
		SelectedItemSlot = slot;
	}
	
	public void OnPreviousCharacterButtonClicked()
	{
		CharacterEntity tempActor = _actionToPerform._OwnerEntity as CharacterEntity;
		CharacterEntity tempPrevChar = CharacterEntity.GetPreviousLivingCharacter(tempActor);
		// A null result, or the same character when only one is alive, leaves the popup as it is.
		// SetContent updates the portrait, title and panels but does not rebuild the item grid.
		if (tempPrevChar != null && tempPrevChar != tempActor)
		{
			// Index 1 of GetActions is the character's use-item action, as FocusCharacter takes it.
			SetContent(tempPrevChar.GetActions()[1]);
		}
	}
	
	public void OnNextCharacterButtonClicked()
	{
		CharacterEntity tempActor = _actionToPerform._OwnerEntity as CharacterEntity;
		CharacterEntity tempNextChar = CharacterEntity.GetNextLivingCharacter(tempActor);
		// Same rule as the previous-character button, moving in the other direction.
		if (tempNextChar != null && tempNextChar != tempActor)
		{
			SetContent(tempNextChar.GetActions()[1]);
		}
	}
	#endregion

	#region Debug & Unity editor
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	#endregion
}
