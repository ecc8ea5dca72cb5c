/*
 * Drives the workshop popup: each time it is shown it rebuilds a grid of CraftingRecipe rows from
 * DataLookup._craftableItems and reselects the entry whose index Crafting last stored. A row that
 * becomes selected assigns itself to SelectedCraftingRecipe, whose setter fills the detail panel
 * with the name, a progress gauge, material slots and a resized sprite. OnClickButtonOk writes the
 * chosen index, or -1, back to Crafting, and OnPopupHidden then advances the two crafting tutorial
 * quests if an index is set. Layout is adjusted for 4:3 screens from positions cached in Awake,
 * and manual parallax scrolling is paused while the popup is open.
 */
using System;
using UnityEngine;

/// <summary>
/// Manages the CraftingPopup
/// </summary>
public class CraftingPopup : ScalingPopup
{
    [Serializable]
    public class CraftingPopupDebug
    {
        /// <summary>
        /// When true, OnPopupDisplay keeps the existing grid rows instead of clearing and
        /// regenerating them.
        /// </summary>
        public bool DontRegenerateContent = false;
    }

    #region Components GO
    /// <summary>
    /// Prefab instantiated once per craftable item under Grid; it must carry a CraftingRecipe
    /// component, which GenerateContent fetches right after AddChild.
    /// </summary>
    public GameObject CraftingRecipeRefGO;
    public UIGrid Grid;
    public UIScrollView ScrollView;
    public UIButton OkButton;
    public GameObject SelectedRecipeGO;
    public UIProgressBar SelectedRecipeGauge;
    public GameObject SelectedRecipeGaugeGO;
    public UILabel SelectedRecipeNameLbl;
    /// <summary>
    /// Indexed by material count minus one: the container at index i is shown for recipes with i +
    /// 1 materials, and each MaterialSlot child in it reads the material at its sorted position, so
    /// it needs no more than i + 1 slots.
    /// </summary>
    public GameObject[] SelectedRecipeSlotsContainersGO;
    public UISprite SelectedRecipeSprt;
    public UISprite WorkshopContainerSprite;
    public UISprite RecipeContainerSprite;
    public UISprite CloseBtn;
    public UILabel TitleLbl;
    #endregion

    #region Private members
    /// <summary>
    /// Local positions captured in Awake; RefreshPopupForAspectRatioSupport resets to them, so
    /// repeated layout passes start from the scene layout instead of compounding earlier moves.
    /// </summary>
    private Vector3 _workshopContainerStartPosition;
    private Vector3 _recipeContainerStartPosition;
    private Vector3 _titleLblStartingPos;
    private Vector3 _closeBtnStartingPos;
    private CraftingRecipe _selectedCraftingRecipe = null;
    #endregion

    public CraftingPopupDebug CustomDebug;

    #region Properties

    public CraftingRecipe SelectedCraftingRecipe
    {
        get { return _selectedCraftingRecipe; }

        set
        {

            _selectedCraftingRecipe = value;
            // OK is enabled only for a non-null recipe whose IsSelectable is true;
            // CraftingRecipe.Fill clears that flag when a needed material is short and the recipe
            // is neither ongoing nor done.
            OkButton.isEnabled = _selectedCraftingRecipe != null ? _selectedCraftingRecipe.IsSelectable : false;
            if (_selectedCraftingRecipe != null)
            {
                SelectedRecipeGO.SetActive(true);
                SelectedRecipeNameLbl.text = _selectedCraftingRecipe.NameLbl.text;
                // The gauge is shown only for recipes in progress, using the 0..1 completion
                // fraction computed in Fill.
                if (_selectedCraftingRecipe._IsOngoing)
                {
                    SelectedRecipeGaugeGO.SetActive(true);
                    SelectedRecipeGauge.value = _selectedCraftingRecipe.CompletionValue;
                }
                else
                {
                    SelectedRecipeGaugeGO.SetActive(false);
                }
                // Both helpers read _selectedCraftingRecipe, so they run only in this non-null
                // branch.
                SetupSelectedRecipeMaterialsSlots();
                DisplayRecipeSprite();
            }
            else
            {
                SelectedRecipeGO.SetActive(false);
            }
        }
    }
    #endregion


    #region Monobehaviour

    /// <summary>
    /// Each cache is guarded because the four widgets are optional; if any is missing,
    /// RefreshPopupForAspectRatioSupport returns early and never uses the cached values.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (WorkshopContainerSprite != null)
        {
            _workshopContainerStartPosition = WorkshopContainerSprite.transform.localPosition;
        }
        if (RecipeContainerSprite != null)
        {
            _recipeContainerStartPosition = RecipeContainerSprite.transform.localPosition;
        }

        if (CloseBtn != null)
        {
            _closeBtnStartingPos = CloseBtn.transform.localPosition;
        }

        if (TitleLbl != null)
        {
            _titleLblStartingPos = TitleLbl.transform.localPosition;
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


    public void Display(CAction actionToPerform)
    {
        Display();
        // The layout is refreshed after Display on every showing, so the current camera aspect is
        // picked up each time.
        RefreshPopupForAspectRatioSupport();
    }

    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();

        // Paired with the re-enable in OnPopupHide; the two calls must stay balanced across show
        // and hide.
        TPSingleton<ParallaxScrollingCam>.Get().EnableManualScrolling(false);   // Disable parallax scrolling

        if (!CustomDebug.DontRegenerateContent)
        {
            ClearContent();
            GenerateContent();
        }
        // Reposition lays out the grid's new children first, so ResetPosition scrolls to the start
        // of the updated content bounds.
        Grid.Reposition();
        ScrollView.ResetPosition();
    }

    public override void OnPopupHide()
    {
        base.OnPopupHide();

        TPSingleton<ParallaxScrollingCam>.Get().EnableManualScrolling(true);    // Enable parallax scrolling
    }

    public override void OnPopupHidden()
    {
        base.OnPopupHidden();

        // Only during the two crafting tutorial quests, the quest flag is validated when the popup
        // closes with a recipe index stored in Crafting (-1 means none), which OnClickButtonOk
        // sets.
        if (TPSingleton<QuestManager>.Get()._CurrentQuestId == "TUTO_CRAFT" || TPSingleton<QuestManager>.Get()._CurrentQuestId == "TUTO_NEW_CRAFT")
        {
            if (TPSingleton<Crafting>.Get().CurrentlySelectedCraftableElementIndex != -1)
            {
                TPSingleton<QuestManager>.Get().ValidateCurrentQuestFlag();
            }
        }
    }

    private void ClearContent()
    {
        // Loops on childCount rather than indexing; this depends on NGUITools.Destroy detaching
        // the child from Grid at once, since Unity's Destroy only takes effect at the end of the
        // frame.
        while (Grid.transform.childCount > 0)
        {
            NGUITools.Destroy(Grid.transform.GetChild(0).gameObject);
        }

    }

    private void GenerateContent()
    {
        // Clearing the selection first hides the detail panel and disables OK until a row is
        // reselected.
        SelectedCraftingRecipe = null;
        CraftingRecipe recipe;
        for (int i = 0; i < DataLookup._craftableItems.Length; ++i)
        {
            recipe = NGUITools.AddChild(Grid.gameObject, CraftingRecipeRefGO).GetComponent<CraftingRecipe>();
            // The loop index becomes the recipe's _Index, the value later written to Crafting by
            // OnClickButtonOk.
            recipe.Fill(DataLookup._craftableItems[i], i);
            // A previously confirmed recipe is reselected only if it is still selectable and not
            // finished; e.g. a blueprint completed since then stays unselected and the panel stays
            // hidden.
            if (TPSingleton<Crafting>.Get().CurrentlySelectedCraftableElementIndex == i && recipe.IsSelectable && !recipe._IsDone)
            {
                recipe.Select();
            }
        }
    }

    private void DisplayRecipeSprite()
    {
        SelectedRecipeSprt.spriteName = _selectedCraftingRecipe._CraftElem._SpriteName;
        // Free lets MakePixelPerfect restore the native size; the longer side is then fixed at 268
        // and the other follows the aspect, e.g. 400x200 (aspect 2) becomes 268x134 and 100x200
        // (aspect 0.5) becomes 134x268.
        SelectedRecipeSprt.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        SelectedRecipeSprt.MakePixelPerfect();
        if (SelectedRecipeSprt.aspectRatio >= 1f)
        {
            SelectedRecipeSprt.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            SelectedRecipeSprt.width = 268;
        }
        else
        {
            SelectedRecipeSprt.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            SelectedRecipeSprt.height = 268;
        }
    }

    private void SetupSelectedRecipeMaterialsSlots()
    {
        for (int i = 0; i < SelectedRecipeSlotsContainersGO.Length; ++i)
        {
            if (SelectedRecipeSlotsContainersGO[i] != null)
            {
                // Exactly one container is shown, the one whose index equals material count minus
                // one; e.g. with 3 materials only index 2 is active and the others are hidden.
                if (_selectedCraftingRecipe._Materials.Length == i + 1)
                {
                    SelectedRecipeSlotsContainersGO[i].SetActive(true);
                    MaterialSlot[] slots = SelectedRecipeSlotsContainersGO[i].GetComponentsInChildren<MaterialSlot>();
                    // Slots are ordered by GameObject name with string.CompareTo, so material j
                    // fills the j-th slot in name order rather than hierarchy order.
                    Array.Sort(slots, SortAlphabetical);
                    for (int j = 0; j < slots.Length; ++j)
                    {
                        // Ongoing status is passed through so the slot shows OK instead of a stock
                        // count.
                        slots[j].Fill(_selectedCraftingRecipe._Materials[j].MaterialId, _selectedCraftingRecipe._Materials[j].quantityNeeded, _selectedCraftingRecipe._Materials[j].HasEnough, _selectedCraftingRecipe._IsOngoing);
                    }
                }
                else
                {
                    SelectedRecipeSlotsContainersGO[i].SetActive(false);
                }
            }
        }
    }

    protected override void RefreshPopupForAspectRatioSupport()
    {
        // All four widgets are needed; without any one of them the layout is left untouched.
        if (WorkshopContainerSprite == null || RecipeContainerSprite == null || CloseBtn == null || TitleLbl == null)
        {
            return;
        }

        //calc popup container bounds
        Vector2 currentRootBounds = TPSingleton<Logic>.Get().GetNGuiRootCurrentBounds();

        //updatePopup size and position
        if (Camera.main.aspect.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) == "1.33")//4:3
        {
            // A 4:3 screen is detected by rounding the aspect to two decimals (4/3 = 1.333...
            // gives "1.33"); the containers shrink and the workshop container is placed its own
            // width to the left of the recipe container's start position.
            WorkshopContainerSprite.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            RecipeContainerSprite.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
            RecipeContainerSprite.transform.localPosition = _recipeContainerStartPosition;

            Vector3 containerWorkshopPos = new Vector3(_recipeContainerStartPosition.x - WorkshopContainerSprite.width,
                _workshopContainerStartPosition.y, _workshopContainerStartPosition.z);
            WorkshopContainerSprite.transform.localPosition = containerWorkshopPos;
        }
        else
        {

            // Other aspects restore unit scale and the positions cached in Awake, undoing any
            // earlier 4:3 pass.
            WorkshopContainerSprite.transform.localScale = new Vector3(1f, 1f, 1f);
            RecipeContainerSprite.transform.localScale = new Vector3(1f, 1f, 1f);
            WorkshopContainerSprite.transform.localPosition = _workshopContainerStartPosition;
            RecipeContainerSprite.transform.localPosition = _recipeContainerStartPosition;
        }

        // The close button is aligned to the right edge of the NGUI root: root width 1920 and
        // button width 100 give x = 960 - 50 = 910; the title sits 100 units in from the left
        // edge, at -860.
        CloseBtn.transform.localPosition = new Vector3(currentRootBounds.x / 2f - CloseBtn.width / 2, CloseBtn.transform.localPosition.y, CloseBtn.transform.localPosition.z);
        TitleLbl.transform.localPosition = new Vector3(-currentRootBounds.x / 2f + 100f, TitleLbl.transform.localPosition.y, TitleLbl.transform.localPosition.z);
    }

    /// <summary>
    /// Comparison delegate for Array.Sort in SetupSelectedRecipeMaterialsSlots; the result is
    /// negative, zero or positive by GameObject name.
    /// </summary>
    public static int SortAlphabetical(MaterialSlot a, MaterialSlot b)
    {
        return a.gameObject.name.CompareTo(b.gameObject.name);
    }


    public void OnClickButtonOk()
    {
        // -1 is stored when nothing is selected; OnPopupHidden and GenerateContent both treat -1
        // as no recipe.
        TPSingleton<Crafting>.Get().CurrentlySelectedCraftableElementIndex = SelectedCraftingRecipe != null ? SelectedCraftingRecipe._Index : -1;
    }

    private void OnTooltipRecipeDesc(bool show)
    {
        if (show)
        {
            // Shows the selected recipe's research description as tooltip text; passing null hides
            // it.
            UITooltip.ShowText(_selectedCraftingRecipe._CraftElem._ResearchDesc);
        }
        else
        {
            UITooltip.ShowText(null);
        }
    }

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

}
