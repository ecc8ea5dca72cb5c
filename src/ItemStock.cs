/*
 * Shows an item's icon and the quantity currently held in the inventory as "xN", refreshing each
 * time the object is enabled.
 */
using UnityEngine;

public class ItemStock : TPBehavior 
{
	#region Vars
	/// <summary>
	/// When true, a zero quantity gets NGUI's red color tag, so 0 is shown as "[FF0000]x0".
	/// </summary>
	public bool NegativeIfZero;
	#endregion

	#region Vars inspector
	[SerializeField]
	protected UISprite ItemSprite = null;
	[SerializeField]
	protected UILabel QuantityLbl = null;
	[SerializeField]
	protected string _assignedItemId = string.Empty;
	#endregion
	
	#region Unity methods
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
		
		RefreshContent();
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
	}
	#endregion

	#region External methods
	public override void Init()
	{
		base.Init();
		
	}
	
	public void RefreshContent()
	{
		// An empty or unknown id has no item, so no icon.
		DataItem tempItem = DataLookup.GetItem(_assignedItemId);
		ItemSprite.spriteName = tempItem != null ? tempItem._SpriteName : string.Empty;
		// The quantity is read from the Inventory singleton on each refresh rather than stored.
		int tempQty = TPSingleton<Inventory>.Get(false).GetItemQuantity(_assignedItemId);
		string tempStr = string.Format("x{0}", tempQty.ToString());
		if (tempQty == 0 && NegativeIfZero)
		{
			tempStr = string.Format("{0}{1}", "[FF0000]", tempStr);
		}
		QuantityLbl.text = tempStr;
	}

	/// <summary>
	/// Setting the id does not update the display. Call RefreshContent or re-enable the object
	/// afterwards.
	/// </summary>
	public string AssignedItemId
	{
		get
		{
			return _assignedItemId;
		}
		set
		{
			_assignedItemId = value;
		}
	}
	#endregion
}
