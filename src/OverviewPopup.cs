/*
 * Lists every character on two pages, states and skills. Each page is backed by an array of row
 * components indexed the same way as CharacterEntity.__Characters. Display fills all rows, records
 * which page to open, shows the base popup and fits both grids to the screen width; OnPopupDisplay
 * then locks camera scrolling and snaps to the chosen page. Row buttons call the HideAnd methods,
 * which store a target character and hide the popup. OnPopupHidden then either auto-scrolls the
 * camera to that character or opens its character sheet.
 */
using System;
using UnityEngine;

public class OverviewPopup : ScalingPopup
{
    #region External references
    public GameObject DefaultPage;
    public UIToggle DefaultTab;
    public GameObject SkillsPage;
    public UIToggle SkillsPageTab;
    public UIGrid StatesGrid;
    public UIGrid SkillsGrid;    
    public Transform PagesContainerTR;
    public TweenPosition PagesTweener;

    [SerializeField]
    protected UIPlaySound _pagesSfx;
    [SerializeField]
    protected CharStatesOverview[] _statesOverviews;
    [SerializeField]
    protected CharSkillsOverview[] _skillOverviews;
    #endregion

    #region Local variables
    /// <summary>
    /// Read in OnPopupDisplay to pick the starting page, and reset to false in OnPopupHidden.
    /// </summary>
    protected bool _openDirectlySkillPage = false;

    /// <summary>
    /// Set by a row button just before Hide and consumed in OnPopupHidden. Cleared on every
    /// display, so a stale target never fires on a later close.
    /// </summary>
    protected CharacterEntity _characterToScrollToOnHide;
    protected CharacterEntity _characterToOpenCharSheetToOnHide;
    protected bool _charSheetGoToSkillPage;
    #endregion

    #region Unity
    protected override void Awake()
    {
        // Keep that order!
        base.Awake();

        _characterToScrollToOnHide = null;
        _characterToOpenCharSheetToOnHide = null;
    }

    protected override void Start()
    {
        // Keep that order!
        base.Start();
    }

    protected override void Update()
    {
        // Keep that order!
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

    #region Content refresh
    /// <summary>
    /// Row i shows character i, and rows whose character slot is null keep their old content. Both
    /// row arrays index into __Characters, so neither may be longer than it.
    /// </summary>
    public void SetContent()
    {
        // States overview
        for (int i = 0; i < _statesOverviews.Length; i++)
        {
            if (_statesOverviews[i] != null &&
                CharacterEntity.__Characters[i] != null)
            {
                _statesOverviews[i].SetValue(CharacterEntity.__Characters[i]);
            }
        }

        // Skills overview
        for (int i = 0; i < _skillOverviews.Length; i++)
        {
            if (_skillOverviews[i] != null &&
                CharacterEntity.__Characters[i] != null)
            {
                _skillOverviews[i].SetValue(CharacterEntity.__Characters[i]);
            }
        }
    }
    #endregion

    #region PopUp
    public void Display(bool openDirectlySkillPage = false)
    {
        // Just open popup frame with the proper state, rest will be done in the OnDisplay
        SetContent();
        // OnPopupDisplay reads this flag to choose between the default page and the skills page.
        _openDirectlySkillPage = openDirectlySkillPage;
        base.Display();

        // The states grid starts at 4 columns and the skills grid at 8. Each grid is narrowed
        // until it fits the current root width.
        RefreshNGuiGridContentPosition(StatesGrid, 4);
        RefreshNGuiGridContentPosition(SkillsGrid, 8);
    }

    /// <summary>
    /// The parameterless override routes to Display(false), so every opening refreshes the rows and
    /// starts on the default page.
    /// </summary>
    public override void Display()
    {
        // We force default behaviour when base display is called
        Display(false);
    }

    public override void OnPopupHide()
    {
        base.OnPopupHide();

        // Activate free camera movement
        ParallaxScrollingCam.Get(false).EnableManualScrolling(true, false);
    }

    public override void OnPopupHidden()
    {
        base.OnPopupHidden();

        _openDirectlySkillPage = false;

        // If both targets are set, the scroll target wins; at most one action runs per close.
        if (_characterToScrollToOnHide != null)
        {
            CharacterEntity.AutoScrollCamToCharacter(_characterToScrollToOnHide);
        }
        else if (_characterToOpenCharSheetToOnHide != null)
        {
            Logic.Get(false).CharacterSheetPopup.Display(_characterToOpenCharSheetToOnHide, _charSheetGoToSkillPage);
        }
    }

    public override void OnPopupDisplay()
    {
        base.OnPopupDisplay();

        // Deactivate free camera movement
        ParallaxScrollingCam.Get(false).EnableManualScrolling(false, false);

        _characterToScrollToOnHide = null;
        _characterToOpenCharSheetToOnHide = null;

        if (!_openDirectlySkillPage)
        {
            DefaultTab.value = true;
            // Snaps instantly, so reopening never replays a slide from whichever page was last
            // shown.
            GoToPageWithOption(DefaultPage, true);
        }
        else
        {
            SkillsPageTab.value = true;
            GoToPageWithOption(SkillsPage, true);
        }
    }
    #endregion

    #region Page tweening
    /// <summary>
    /// The pages sit apart inside the tweened container. Moving the container to the negative of a
    /// page's local position brings that page to the origin; for example, a page at x=800 moves the
    /// container to x=-800. Animated mode tweens from the current position and plays the page sound
    /// if one is assigned.
    /// </summary>
    public void GoToPageWithOption(GameObject page, bool instantaneous)
    {
        if (!instantaneous)
        {
            // Play animation
            PagesTweener.from = PagesTweener.transform.localPosition;
            PagesTweener.to = -page.transform.localPosition;
            PagesTweener.ResetToBeginning();
            PagesTweener.PlayForward();
            if (_pagesSfx != null)
            {
                _pagesSfx.Play();
            }
        }
        else
        {
            PagesTweener.transform.localPosition = -page.transform.localPosition;
        }
    }

    public void GoToPage(GameObject page)
    {
        GoToPageWithOption(page, false);
    }
    #endregion

    #region Special actions for UI callbacks
    public void HideAndAutoScrollToCharacter(CharacterEntity target)
    {
        _characterToScrollToOnHide = target;
        Hide();
    }

    public void HideAndOpenCharSheetToCharacter(CharacterEntity target, bool skillPage = false)
    {
        _characterToOpenCharSheetToOnHide = target;
        _charSheetGoToSkillPage = skillPage;
        Hide();
    }
    #endregion

    #region Variable ngui grid
    /// <summary>
    /// Drops one column at a time until columns times cellWidth fits the root width, never going
    /// below zero. Example: cellWidth 300, bounds.x 1000 and a default of 4 gives 1200 &gt; 1000,
    /// so it drops to 3 columns; 900 fits, so maxPerLine becomes 3.
    /// </summary>
    private void RefreshNGuiGridContentPosition(UIGrid theGrid, int defaultColumnNb)
    {
        int cellsNumber = defaultColumnNb;
        float gridBoundsX = 0.0f;
        Vector2 currentBounds = Logic.Get(false).GetNGuiRootCurrentBounds();

        if (theGrid != null)
        {
            if (theGrid == SkillsGrid)
            {
                Debug.Log("refresh skills");
            }
            gridBoundsX = cellsNumber * theGrid.cellWidth;

            while (gridBoundsX > currentBounds.x && cellsNumber > 0)
            {
                cellsNumber--;
                gridBoundsX = cellsNumber * theGrid.cellWidth;
            }

            theGrid.maxPerLine = cellsNumber;
            theGrid.Reposition();
        }
    }
    #endregion

    #region Debug
    [System.Serializable]
    public class OverviewPopupDebug
    {
    }

    public OverviewPopupDebug CustomDebug;
    #endregion

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
