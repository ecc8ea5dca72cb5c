/*
 * Displays one inventory item as an icon with an "xN" quantity, using a UIToggle for selection.
 * When its toggle is on, OnSelected informs the owning popup by sending an ItemSlotSelected
 * message to OnSelectedMessageTarget.
 */
using UnityEngine;
using System;

public class ItemSlot : TPBehavior 
{
	#region Vars
	
	// Public
	[HideInInspector]
	public GameObject			OnSelectedMessageTarget = null;
	
	#endregion
	
	#region Vars inspector / caches
	public UISprite				ItemSprite = null;
	public UILabel				QuantityLbl = null;

	private UIToggle			_toggle = null;
	#endregion
	
	#region Debug class
	#pragma warning disable 1591
	// Must be public so that it is serialized
	[Serializable]
	public class ItemSlotDebug
	{
		
	};
	#pragma warning restore 1591

	// PUBLIC EDITOR
	public ItemSlotDebug		CustomDebug = new ItemSlotDebug();
	#endregion

	#region Properties
	/// <summary>
	/// Set only by a successful Fill. The popups read it to look up item data and effects.
	/// </summary>
	public string AssignedItemId { get; protected set; }
	#endregion
	
	#region Unity methods
	protected override void Awake()
	{
		base.Awake();
		
		_toggle = GetComponent<UIToggle>();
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
	public void Fill(string itemId, int quantity)
	{
		// Both failure cases log an error and return before any field changes, so the slot keeps
		// its previous item, icon and label.
		if (string.IsNullOrEmpty(itemId))
		{
			TPDebug.LogError(string.Format("ItemId is null or empty. Aborting."), this);
			return;
		}
		
		DataItem tempItemData = DataLookup.GetItem(itemId);
		if (tempItemData == null)
		{
			TPDebug.LogError(string.Format("Item with ID {0} doesn't exist. Aborting.", itemId), this);
			return;
		}
		
		AssignedItemId = itemId;
		
		if (_extendedDebug.Logs)
		{
			TPDebug.Log(string.Format("Newly assigned item is {0}", AssignedItemId), this);
		}
		
		ItemSprite.spriteName = tempItemData._SpriteName;
		// A quantity of 3 is shown as "x3".
		QuantityLbl.text = string.Format("x{0}", quantity.ToString());
	}

	public void Select()
	{
		if (_toggle == null)
		{
			return;
		}

		// Only the toggle changes here. The popup's selection changes only when OnSelected runs
		// with the toggle on.
		_toggle.value = true;
	}

	public void OnSelected()
	{
		// Only a toggle that is on sends the message. DontRequireReceiver stops a target without
		// an ItemSlotSelected method from raising an error.
		if (_toggle.value)
		{
			OnSelectedMessageTarget.SendMessage("ItemSlotSelected", this, SendMessageOptions.DontRequireReceiver);		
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
