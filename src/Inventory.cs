/*
 * Keeps the player's items as a list of id and quantity entries. AddItem is the single point that
 * adds or subtracts quantity, creating entries on first gain and removing them at zero or below.
 * Unless asked not to, it reports each change to EffectsLog. SpoilFood runs the daily
 * transformation table from DataLookup, moving part of each listed item into its transformed item
 * through AddItem with logging suppressed, then writes one combined message.
 */
using System.Collections.Generic;
using UnityEngine;

public class Inventory : TPSingleton<Inventory>
{
    [System.Serializable]
    public class InventoryDebug
    {
        public DataInventoryEntry ItemToAdd = new DataInventoryEntry("Wood", 1);
    }

    public List<DataInventoryEntry> _Entries
    {
        get;
        protected set;
    }

	public InventoryDebug CustomDebug;

    #region Init
    protected override void Awake()
    {
        base.Awake();

        // Created empty in Awake; Load replaces it wholesale.
        _Entries = new List<DataInventoryEntry>();
    }


    protected override void Start()
    {
        base.Start();
    }
    #endregion

    #region Functions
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

    public void Load(List<DataInventoryEntry> entries)
    {
        // Keeps the caller's list instance, so later AddItem calls change that same list.
        _Entries = entries;
    }

    public void AddItem(string itemId, int quantity = 1, bool dontLog = false)
    {
        DataItem item = DataLookup.GetItem(itemId);
        // An id unknown to DataLookup is rejected before anything is changed or logged.
        if (item == null)
        {
            TPDebug.LogError(string.Format("Item with ID {0} doesn't exist. Aborting.", itemId), this);
            return;
        }

        DataInventoryEntry entry;
        
		if (TryGetEntry(itemId, out entry))
		{
			if (_extendedDebug.Logs)
	        	TPDebug.Log(string.Format("Entry with ID \"{0}\" found, adding {1} quantity to it.", itemId, quantity), this);

			entry.Quantity += quantity;
			// Subtraction past zero removes the entry; for example, 3 Wood plus -5 gives -2, and
			// the entry is dropped.
			if (entry.Quantity <= 0)
			{
				_Entries.Remove(entry);
				
				if (_extendedDebug.Logs)
					TPDebug.Log(string.Format("-- Entry is now empty => Removing it."), this);
			}
		}
		else if (quantity > 0)
		{
			if (_extendedDebug.Logs)
				TPDebug.Log(string.Format("Entry with ID \"{0}\" doesn't exist yet, adding it with {1} quantity.", itemId, quantity), this);
			entry = new DataInventoryEntry(itemId, quantity);
			_Entries.Add(entry);
		}

        if (!dontLog)
		{
			// Prints "+2 Wood" for gains and "-3 Wood" for losses, since the minus comes from the
			// number itself. It also records a dynamic entry tied to the camp room's currently
			// acting camp entity.
			TPSingleton<EffectsLog>.Get().AddEntry(string.Format("{0}{1} {2}", (quantity >= 0) ? "+" : string.Empty, quantity, item._Name));
			TPSingleton<EffectsLog>.Get().AddDynamicLogEntry(new DLE_GiveItem(TPSingleton<Logic>.Get().CampRoom._CurrentlyActingCampEntity, itemId, quantity));
		}
    }

    /// <summary>
    /// Returns 0 both for unknown ids and for known items with no entry.
    /// </summary>
    public int GetItemQuantity(string itemId)
    {
        DataItem item = DataLookup.GetItem(itemId);
        if (item == null)
        {
            TPDebug.LogError(string.Format("Item with ID {0} doesn't exist. Aborting.", itemId), this);
            return 0;
        }

        DataInventoryEntry entry;

		if (TryGetEntry(itemId, out entry))
			return entry.Quantity;
		else
			return 0;
    }

	public bool IsItemInInventory(string itemId)
	{
		// Unlike TryGetEntry, this does not handle a null _Entries list.
		return _Entries.Find((DataInventoryEntry entry) => entry.ItemId == itemId) != null;
	}

    public bool TryGetEntry(string itemId, out DataInventoryEntry entry)
    {
        // Covers a list set to null through Load.
        if (_Entries == null)
        {
            entry = null;
            return false;
        }

        entry = _Entries.Find((DataInventoryEntry ent) => ent.ItemId == itemId);
        
		return entry != null;
    }
	
	
	public bool SpoilFood()
	{
		bool _result = true;
		
		DataInventoryEntry entry;
		DataItem item, transformedItem;
		string dailyResult = string.Empty;

		for (int i = 0; i < DataLookup._DailyTransformedItems.Length; i++)
		{
			if (DataLookup._DailyTransformedItems[i] != null && TryGetEntry(DataLookup._DailyTransformedItems[i]._ItemId, out entry))
			{
				// Mathf.RoundToInt rounds halves to even, so 10 items at 0.25 give 2.5, which
				// becomes 2; a result of 0 skips the rule.
				int nb = Mathf.RoundToInt(entry.Quantity * DataLookup._DailyTransformedItems[i]._Percentage);
				if (nb == 0)
					continue;

				item = DataLookup.GetItem(DataLookup._DailyTransformedItems[i]._ItemId);
				transformedItem = DataLookup.GetItem(DataLookup._DailyTransformedItems[i]._TransformedItemId);
				
				// Each new line is placed before the earlier ones, so later rules appear first.
				// The message uses the quantity before subtraction.
				dailyResult = string.Format("{1}{2}{0}", dailyResult, Localization.Format("LOG_FoodDeteriorationContent", nb, entry.Quantity, item._Name, transformedItem._Name), (string.IsNullOrEmpty(dailyResult)) ? string.Empty : "\n");
				
				// Logging is suppressed here because the combined message below replaces the
				// per-item entries.
				AddItem(entry.ItemId, -nb, true);
				AddItem(DataLookup._DailyTransformedItems[i]._TransformedItemId, nb, true);
			}
		}
		
		if (!string.IsNullOrEmpty(dailyResult))
		{
			// Written once, followed by an empty line, and only if at least one item changed.
			TPSingleton<EffectsLog>.Get().AddEntry(dailyResult);
			TPSingleton<EffectsLog>.Get().AddEmptyLine();
		}
		
		return !_result;
	}

    
    #endregion

    #region Utilities
	protected override void DebugInputs()
	{
		base.DebugInputs ();
	}
    #endregion
}
