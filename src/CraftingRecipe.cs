/*
 * Fills one row of the crafting grid from a DataCraftableElem and records the state that the
 * popup's detail panel reads. Fill uses Crafting's research index, its completion percentage and a
 * game flag to decide whether the recipe is locked, done, ongoing or idle. It builds a
 * colour-tagged materials label and checks Inventory for each material to set HasEnough and
 * IsSelectable. Select and OnSelected link the row's UIToggle to
 * CraftingPopup.SelectedCraftingRecipe, which reads _Materials, _CraftElem, _IsOngoing and
 * CompletionValue from here.
 */
using UnityEngine;

/// <summary>
/// Represents a recipe that can be crafted in the workshop
/// </summary>
public class CraftingRecipe : TPBehavior
{
    #region Properties
    public float CompletionValue
    { get { return _completionValue; } }

    public bool IsSelectable
    {
        get
        {
            return _isSelectable;
        }
    }

    #endregion Properties

    #region Serialized members

    public UILabel NameLbl;
    public UILabel MaterialsLbl;
    public UILabel DoneLbl;
    public UILabel ToBeResearchedLbl;
    public UIProgressBar CompletionGauge;
    public GameObject CompletionGaugeGO;

    private float _completionValue;

    #endregion

    #region Private members
    /// <summary>
    /// Cleared in Fill when any material is short and the recipe is neither ongoing nor done; left
    /// true for recipes still to be researched.
    /// </summary>
    protected bool _isSelectable;
    private UIToggle _toggle;
    private UIButton _button;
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
        // Both are looked up on the same GameObject; Fill uses _button, and Select checks _toggle
        // for null.
        _toggle = GetComponent<UIToggle>();
        _button = GetComponent<UIButton>();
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

    public DataCraftableElem _CraftElem { get; protected set; }
    
    public S_CraftingRecipeEntry[] _Materials { get; protected set; }
    /// <summary>
    /// One material requirement; HasEnough is true when Inventory holds at least quantityNeeded of
    /// MaterialId.
    /// </summary>
    public struct S_CraftingRecipeEntry
    {
        public string MaterialId;
        public int quantityNeeded;
        public bool HasEnough;
    }

    public int _Index { get; protected set; }
    public bool _IsDone { get; protected set; }
    public bool _IsOngoing { get; protected set; }

    public void Fill(DataCraftableElem craftElem, int index)
    {
        // A null element is logged and the row keeps its previous values.
        if (craftElem == null)
        {
            TPDebug.LogError("craftElem null. Aborting.", this);
            return;
        }
        _CraftElem = craftElem;
        _Index = index;

        // State is reset first, so each branch below only sets what applies to it.
        bool activeButton = true;
        _isSelectable = true;
        _IsDone = false;
        _IsOngoing = false;
        // Recipes with an index below Crafting's research index count as researched; e.g. with
        // research index 3, rows 0 to 2 show details and rows from 3 on show "???".
        if (TPSingleton<Crafting>.Get()._CurrentResearchIndex > index)
        {
            ToBeResearchedLbl.gameObject.SetActive(false);
            NameLbl.gameObject.SetActive(true);

            // The percentage becomes a 0..1 fraction, e.g. 25 gives 0.25.
            _completionValue = TPSingleton<Crafting>.Get().GetCraftingValueAsPercentage(index) / 100f;
            // Done needs both the BLUEPRINT type and its target flag set; otherwise any progress
            // above zero makes the recipe ongoing, so a done blueprint is not also ongoing.
            if (_CraftElem._Type == DataCraftableElem.E_DataCraftableElemType.BLUEPRINT && TPSingleton<GameFlags>.Get().GetFlag(_CraftElem._TargetId).value)
            {
                _IsDone = true;
            }
            else if (_completionValue > 0f)
            {
                _IsOngoing = true;
            }

            string materials = string.Empty;
            // There is one entry per listed material, but an entry is filled only when DataLookup
            // knows the item; unknown items keep default values and add nothing to the label.
            _Materials = new S_CraftingRecipeEntry[_CraftElem._CraftMaterials.Length];
            for (int j = 0; j < _CraftElem._CraftMaterials.Length; ++j)
            {
                string matDisplay;
                string matId = _CraftElem._CraftMaterials[j].ItemId;
                DataItem matData = DataLookup.GetItem(matId);
                if (matData != null)
                {
                    // Names are joined with " + ", e.g. "2x Wood + 1x Rope".
                    if (!string.IsNullOrEmpty(materials))
                    {
                        materials += " + ";
                    }

                    int matQuantityNeeded = _CraftElem._CraftMaterials[j].Quantity;
                    _Materials[j] = new S_CraftingRecipeEntry();
                    _Materials[j].MaterialId = matId;
                    _Materials[j].quantityNeeded = matQuantityNeeded;

                    DataInventoryEntry entry;
                    _Materials[j].HasEnough = TPSingleton<Inventory>.Get().TryGetEntry(matId, out entry) && entry.Quantity >= matQuantityNeeded;
                    // A short material is shown normally once the recipe is ongoing or done;
                    // otherwise it is wrapped in red NGUI colour tags ([-] ends the colour) and
                    // the recipe becomes unselectable.
                    if (_Materials[j].HasEnough || _IsOngoing || _IsDone)
                    {
                        matDisplay = string.Format("{0}x {1}", matQuantityNeeded, matData._Name);
                    }
                    else
                    {
                        matDisplay = string.Format("{2}{0}x {1}[-]", matQuantityNeeded, matData._Name, "[FF0000]");
                        _isSelectable = false;
                    }
                    materials += matDisplay;

                }
            }

            if (_IsDone)
            {
                // Done rows are drawn in the [9E393A] colour, show the Done label, hide the gauge
                // and get a disabled button.
                NameLbl.text = string.Format("{0}{1}", "[9E393A]", _CraftElem._Name);
                MaterialsLbl.text = string.Format("{0}{1}", "[9E393A]", materials);
                DoneLbl.gameObject.SetActive(true);
                CompletionGaugeGO.gameObject.SetActive(false);
                activeButton = false;
            }
            else
            {
                DoneLbl.gameObject.SetActive(false);

                _completionValue = TPSingleton<Crafting>.Get().GetCraftingValueAsPercentage(index) / 100f;
                CompletionGauge.value = _completionValue;

                activeButton = true;
                if (_IsOngoing)
                {
                    NameLbl.text = _CraftElem._Name;
                    // Ongoing rows tint the materials list green and show the completion gauge.
                    MaterialsLbl.text = string.Format("{0}{1}", "[119000]", materials);
                    CompletionGaugeGO.gameObject.SetActive(true);
                }
                else
                {
                    NameLbl.text = _CraftElem._Name;
                    MaterialsLbl.text = materials;
                    CompletionGaugeGO.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Not yet researched: name and materials become "???" and the button is disabled.
            activeButton = false;
            ToBeResearchedLbl.gameObject.SetActive(true);
            NameLbl.gameObject.SetActive(false);
            NameLbl.text = string.Format("{0}{1}", "[9E393A]", "???");
            MaterialsLbl.text = string.Format("{0}{1}", "[9E393A]", "???");
            CompletionGaugeGO.gameObject.SetActive(false);
            DoneLbl.gameObject.SetActive(false);
        }

        // Fill only disables here; otherwise the button keeps the enabled state set on the prefab.
        if (!activeButton)
        {
            _button.isEnabled = false;
        }
    }

    public void Select()
    {
        if (_toggle == null)
        {
            return;
        }

        // GenerateContent calls this to restore the previously confirmed choice.
        _toggle.value = true;
    }

    public void OnSelected()
    {
        // Acts only when the toggle is on, so a row being switched off neither clears nor
        // overwrites the popup's selection.
        if (_toggle.value)
        {
            TPSingleton<Logic>.Get().CraftingPopup.SelectedCraftingRecipe = this;
        }
    }


    void OnTooltip(bool show)
    {
        // Shows this element's research description; null hides the tooltip.
        if (show)
            UITooltip.ShowText(_CraftElem._ResearchDesc);
        else
            UITooltip.ShowText(null);
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
