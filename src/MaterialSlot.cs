/*
 * Shows one ingredient of the selected recipe: the item's sprite plus either OK for an ongoing
 * craft or the owned/needed count from Inventory, in red when short. CraftingPopup calls Fill with
 * data from a CraftingRecipe entry.
 */
using System;
using UnityEngine;

/// <summary>
/// Manages an entry in the crafting recipe ingredients
/// </summary>
public class MaterialSlot : TPBehavior
{
    #region Components GO
    public UISprite ItemSprite;
    public UILabel QuantityLbl;
    #endregion 

    public ItemSlotDebug CustomDebug;

    #region Custom datatypes
    [System.Serializable]
    public class ItemSlotDebug
    {
    }
    #endregion 

    #region Monobehaviour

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
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    #endregion

    public void Fill(string itemId, int quantity, bool hasEnough, bool isOngoing)
    {
        // Empty ids and unknown items are logged and leave the slot's previous sprite and text.
        if (string.IsNullOrEmpty(itemId))
        {
            TPDebug.LogError("ItemId is null or empty. Aborting.", this);
            return;
        }

        if (DataLookup.GetItem(itemId) == null)
        {
            TPDebug.LogError(string.Format("Item with ID {0} doesn't exist. Aborting.", itemId), this);
            return;
        }

        ItemSprite.spriteName = DataLookup.GetItem(itemId)._SpriteName;
        
        if (isOngoing)
        {
            QuantityLbl.text = "OK";
            ItemSprite.color = Color.white;
        }
        else if (!hasEnough)
        {
            // A shortfall shows, e.g., "[FF0000]1/3" with the sprite tinted red; the owned count
            // is read from Inventory at fill time, not from the recipe entry.
            QuantityLbl.text = string.Format("{2}{0}/{1}", TPSingleton<Inventory>.Get().GetItemQuantity(itemId), quantity.ToString(), "[FF0000]");
            ItemSprite.color = Color.red;
        }
        else
        {
            QuantityLbl.text = string.Format("{0}/{1}", TPSingleton<Inventory>.Get().GetItemQuantity(itemId), quantity.ToString());
            ItemSprite.color = Color.white;
        }
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

}
