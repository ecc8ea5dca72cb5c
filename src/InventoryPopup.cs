/*
 * Lists every inventory entry as an ItemSlot in a scrollable grid and shows the selected item's
 * name, description, effects and sprite in a side panel. Each time it is displayed, it rebuilds
 * the grid from the Inventory singleton, selects the first slot and lays the grid out again. Slots
 * report clicks back through an ItemSlotSelected message, which assigns SelectedItemSlot and so
 * refreshes the panel. On 4:3 screens the two containers are shrunk and moved, starting from the
 * positions captured in Awake.
 */
using UnityEngine;
using System;

public class InventoryPopup : ScalingPopup 
{
	#region Vars inspector / caches
	public GameObject				ItemSlotRefGO = null;
	public UIGrid					Grid = null;
	public UIScrollView				ScrollView = null;
	public UILabel					SelectedItemNameLbl = null;
	public UILabel					SelectedItemDescLbl = null;
	public UILabel					SelectedItemEffectsLbl = null;
	public UISprite					SelectedItemSprite = null;
	public UISprite					ItemContainerSprite = null;
	public UISprite					SelectedItemContainerSprite = null;
	#endregion

	#region Vars
	// Private
	private Vector3 _itemContainerStartingPosition = Vector3.zero;
	/// <summary>
	/// Both starting positions are captured once in Awake. The aspect-ratio layout therefore always
	/// starts from the prefab positions instead of building on earlier moves.
	/// </summary>
	private Vector3 _selectedItemContainerStartingPosition = Vector3.zero;
	/// <summary>
	/// Forces the first SelectedItemSlot assignment through even when it repeats the current value.
	/// Without it, assigning null on a first display with an empty inventory would leave the
	/// prefab's placeholder texts in the panel.
	/// </summary>
	private bool _firstInit = true;
	private ItemSlot _selectedItemSlot = null;
	#endregion

	#region Debug class
	#pragma warning disable 1591
	// Must be public so that it is serialized
	[System.Serializable]
	public class InventoryPopupDebug
	{
		/// <summary>
		/// When set, opening the popup keeps the existing grid children instead of destroying and
		/// recreating them.
		/// </summary>
		public bool				DontRegenerateContent = false;
	};

	// PUBLIC EDITOR
	public InventoryPopupDebug CustomDebug = new InventoryPopupDebug();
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
			// After the first assignment, re-selecting the slot that is already selected returns
			// early and does not look up the item data again.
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
		}
	}
	#endregion
	
	#region Unity methods
	protected override void Awake()
	{
		base.Awake();
		
		if (ItemContainerSprite != null)
		{
			_itemContainerStartingPosition = ItemContainerSprite.transform.localPosition;
		}
		
		if (SelectedItemContainerSprite != null)
		{
			_selectedItemContainerStartingPosition = SelectedItemContainerSprite.transform.localPosition;
		}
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

	#region External methods
	public override void OnPopupDisplay()
	{
		base.OnPopupDisplay();
		
		RefreshPopupForAspectRatioSupport();

		// Disable manual camera scrolling
		TPSingleton<ParallaxScrollingCam>.Get(false).EnableManualScrolling(false, false);

		if (!CustomDebug.DontRegenerateContent)
		{
			ClearContent();
			GenerateContent();
		}

		// A null child is treated as an empty grid, which clears the panel. Otherwise the first
		// slot's toggle is turned on, and the panel is updated through the slot's message.
		Transform tempTransform = Grid.GetChild(0);
		if (tempTransform != null)
		{
			tempTransform.GetComponent<ItemSlot>().Select();
		}
		else
		{
			SelectedItemSlot = null;
		}

		Grid.Reposition();
		ScrollView.ResetPosition();
	}

	public override void OnPopupHide()
	{
		base.OnPopupHide();

		// Re-enable manual camera scrolling
		TPSingleton<ParallaxScrollingCam>.Get(false).EnableManualScrolling(true, false);
	}
	
	private void ClearContent()
	{
		// The loop relies on NGUITools.Destroy removing the child from the grid immediately.
		// Unity's Object.Destroy is deferred, so on its own childCount would not drop and the loop
		// would not end.
		while (Grid.transform.childCount > 0)
		{
			NGUITools.Destroy(Grid.transform.GetChild(0).gameObject);
		}
	}
	
	private void GenerateContent()
	{
		// Creates one slot per entry, in inventory order and with no type filter. Each slot is set
		// to message this popup when it is selected.
		for (int i = 0; i < TPSingleton<Inventory>.Get(false)._Entries.Count; i++)
		{
			ItemSlot tempSlot = NGUITools.AddChild(Grid.gameObject, ItemSlotRefGO).GetComponent<ItemSlot>();
			tempSlot.Fill(TPSingleton<Inventory>.Get(false)._Entries[i].ItemId, TPSingleton<Inventory>.Get(false)._Entries[i].Quantity);
			tempSlot.OnSelectedMessageTarget = gameObject;
		}
	}
	
	public void ItemSlotSelected(ItemSlot slot)
	{
		SelectedItemSlot = slot;		
	}

	protected override void RefreshPopupForAspectRatioSupport()
	{
		if (ItemContainerSprite == null || SelectedItemContainerSprite == null)
		{
			// Not supposed to happen in the normal workflow
			return;
		}

		// Formatting the aspect to two decimals matches only 4:3 screens: 1024/768 gives "1.33",
		// while 16:9 gives "1.78".
		if (Camera.main.aspect.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) == "1.33")
		{
			ItemContainerSprite.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
			SelectedItemContainerSprite.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
			SelectedItemContainerSprite.transform.localPosition = _selectedItemContainerStartingPosition;

			// Places the shrunk item container half its scaled width to the left of the selected
			// container. With a width of 600 and a selected x of 200, x becomes 200 - 300 * 0.85 =
			// -55. Width is an int, so an odd width is halved with truncation.
			Vector3 tempPos = new Vector3(SelectedItemContainerSprite.transform.localPosition.x - ((ItemContainerSprite.width / 2) * ItemContainerSprite.transform.localScale.x), _itemContainerStartingPosition.y, _itemContainerStartingPosition.z);
			ItemContainerSprite.transform.localPosition = tempPos;
		}
		else
		{
			ItemContainerSprite.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			SelectedItemContainerSprite.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			ItemContainerSprite.transform.localPosition = _itemContainerStartingPosition;
			SelectedItemContainerSprite.transform.localPosition = _selectedItemContainerStartingPosition;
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
