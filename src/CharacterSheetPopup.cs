/*
 * Shows one character's sheet in a scaling popup and carries out what follows once it closes.
 * Display fills every widget through SetContent, records whether to start on the skills page,
 * adapts the layout to the screen aspect and then shows the popup. OnPopupDisplay reads that flag
 * to jump straight to a page. The hide helpers store a pending request, either a character for the
 * camera to scroll to or an overview popup to open, and OnPopupHidden carries out at most one of
 * them. The previous/next buttons and skill-point spending rerun SetContent, so the sheet
 * refreshes without reopening.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterSheetPopup : ScalingPopup
{
	public GameObject DefaultPage;
	public UIToggle DefaultTab;
	public GameObject SkillsPage;
	public UIToggle SkillsPageTab;
	public Transform PagesContainerTR;
	public TweenPosition PagesTweener;
	[SerializeField] protected UIPlaySound _pagesSfx = null;
	
	public StereoscopicLabel NameLbl;
	public UILabel BioLbl;
	public UISprite PortraitSprt;
	public ApDisplay ApDisplay;
	public UILabel LvlLbl;
	public UISprite XpGaugeSprt;
	public UIProgressBar XpGauge;
	public CharacterStateGauge[] Gauges;
	public Notification SkillPointsNotif;
	public CharOpinionDisplay[] _opinionDisplays;
	[SerializeField] protected CharacterTraitDisplay[] _traitsDisplays = null;
	/// <summary>
	/// Filled in Awake; GetComponentsInChildren without arguments skips inactive children, so only
	/// gauges active at that moment are refreshed by SetContent.
	/// </summary>
	protected CharacterSkillGauge[] _skillGauges;
	
	protected CharacterEntity _character;
	protected bool _openDirectlySkillPage;
	
	/// <summary>
	/// Pending post-hide request, set by HideAndAutoScrollToCharacter and cleared in OnPopupDisplay
	/// so a request from an earlier opening never fires on a later close.
	/// </summary>
	protected CharacterEntity _characterToScrollToOnHide;
	
	protected bool _overviewPopupGoToSkillPage;
	protected bool _needToOpenOverview;
	
	public GameObject _tabGO;
	public GameObject _levelGO;
	
	#region Unity
	protected override void Awake()
	{
		base.Awake();
		_skillGauges = GetComponentsInChildren<CharacterSkillGauge>();
		
		_characterToScrollToOnHide = null;
		
		_needToOpenOverview = false;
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
	
	/// <summary>
	/// Writes every widget from character and remembers it as the shown character, which the
	/// navigation and skill-point callbacks act on. Null slots are skipped.
	/// </summary>
	public void SetContent(CharacterEntity character)
	{
		_character = character;
		
		NameLbl.text = character._Name;
		BioLbl.text = character._Biography;
		PortraitSprt.spriteName = character._Portrait;
		LvlLbl.text = character._Level.ToString();
		XpGauge.value = character.GetXpAsPercentage01();
		ApDisplay.SetValue(character);
		
		for (int i = 0; i < Gauges.Length; i++)
		{
			if (Gauges[i] != null)
				Gauges[i].Init(character);
		}
		
		for (int i = 0; i < _skillGauges.Length; i++)
		{
			if (_skillGauges[i] != null)
				_skillGauges[i].SetValue(character);
		}
		
		SkillPointsNotif.Setup(character._SkillPointsToDistribute, false);

		for (int i = 0; i < _opinionDisplays.Length; i++)
		{
			// Opinion slot i pairs the shown character with entry i of
			// CharacterEntity.__Characters; a null entry leaves that slot as it was.
			if (_opinionDisplays[i] != null && CharacterEntity.__Characters[i] != null )
				_opinionDisplays[i].SetValue(character, CharacterEntity.__Characters[i]);
		}
		
		List<string> traits = character._TraitsIds;
		
		// Slots beyond the trait count get a null id, e.g. two traits and three slots give the
		// third slot null.
		for (int i = 0; i < _traitsDisplays.Length; i++)
		{
			if (_traitsDisplays[i] != null)
			{
				string traitId;
				if (traits.Count > i) traitId = traits[i];
				else traitId = null;
				_traitsDisplays[i].SetValue(traitId);
			}
		}
	}
	
	/// <summary>
	/// Displays the Character Sheet for character
	/// </summary>
	/// <param name="character">Character to display the sheet of</param>
	/// <param name="openDirectlySkillPage">If true, the sheet opens directly on the skills page</param>
	public void Display(CharacterEntity character, bool openDirectlySkillPage = false)
	{
		SetContent(character);
		
		_openDirectlySkillPage = openDirectlySkillPage;
		
		RefreshPopupForAspectRatioSupport();
		
		Display();
	}
	
	public override void OnPopupHide()
	{
		base.OnPopupHide();
		
		// enable parallax scrolling
		ParallaxScrollingCam.Get().EnableManualScrolling(true, false);
	}
	
	public override void OnPopupHidden()
	{
		base.OnPopupHidden();
		
		_openDirectlySkillPage = false;
		
		// used in the aventurer slider .. but most of the time it's null
		if (_characterToScrollToOnHide != null)
		{
			CharacterEntity.AutoScrollCamToCharacter(_characterToScrollToOnHide);
		}
		else if (_needToOpenOverview)
		{
			Logic.Get().OverviewPopup.Display(_overviewPopupGoToSkillPage);
		}
	}
	
	public override void OnPopupDisplay()
	{
		base.OnPopupDisplay();
		
		// disable parallax scrolling while the popup is displayed
		ParallaxScrollingCam.Get().EnableManualScrolling(false, false);
		
		_characterToScrollToOnHide = null;
		_needToOpenOverview = false;

		if (!_openDirectlySkillPage)
		{
			// Setting the toggle keeps the tab highlight in step with the page, and the jump is
			// instantaneous so the popup opens without sliding.
			DefaultTab.value = true;
			GoToPageWithOption(DefaultPage, true);
		}
		else
		{
			SkillsPageTab.value = true;
			GoToPageWithOption(SkillsPage, true);
		}
	}
	
	/// <summary>
	/// Moves the pages container to the page's negated local position so the page sits at the
	/// container's origin, e.g. a page at (800, 0) puts the container at (-800, 0). The tween
	/// starts from the current position, so switching mid-slide continues from there.
	/// </summary>
	public void GoToPageWithOption(GameObject page, bool instantaneous)
	{
		if (!instantaneous)
		{
			PagesTweener.from = PagesTweener.transform.localPosition;
			PagesTweener.to = -page.transform.localPosition;
			PagesTweener.ResetToBeginning();
			PagesTweener.PlayForward();
			
			if (_pagesSfx != null)
				_pagesSfx.Play();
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
	
	public void HideAndAutoScrollToCharacter(CharacterEntity target)
	{
		_characterToScrollToOnHide = target;
		Hide();
	}
	
	/// <summary>
	/// Hide and then opens the Overview popup on the provided page
	/// </summary>
	/// <param name="goToSkillPage">If set to <c>true</c> Go to skill page.</param>
	public void HideAndOverviewPopup(bool goToSkillPage)
	{
		_overviewPopupGoToSkillPage = goToSkillPage;
		_needToOpenOverview = true;
		Hide();
	}
	
	
	/// <summary>
	/// Spends the point, then reruns SetContent so gauges, point buttons and the points
	/// notification show the new counts. A null character does nothing.
	/// </summary>
	public void DistributeSkillPoint(CharacterEntity character, string skillId)
	{
		if (character != null)
		{
			character.DistributeSkillPoint(skillId);
		
			SetContent(character);
		}
	}
	
	public void DistributeSkillPoint(string skillId)
	{
		DistributeSkillPoint(_character, skillId);
	}
	
	#region UI callbacks/triggers
	protected override void RefreshPopupForAspectRatioSupport()
	{
		Vector2 vBounds = Logic.Get().GetNGuiRootCurrentBounds();
		// The aspect is compared as two-decimal invariant text: 4:3 (1.3333) gives "1.33" and
		// matches, while 16:9 (1.7778) gives "1.78" and takes the else branch, which restores
		// default scales and positions.
		if( Camera.main.aspect.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) == "1.33" )
		{
			Vector3 parentPos = PortraitSprt.gameObject.transform.parent.localPosition;
			PortraitSprt.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			// Cancels the parent's x offset, moves to the root's left edge and shifts back by half
			// the scaled sprite width. E.g. parent x 100, root width 1024, sprite width 200: -100
			// - 512 + 70 = -542.
			PortraitSprt.transform.localPosition = new Vector3(
				-parentPos.x-(vBounds.x/2)+(PortraitSprt.width/2*PortraitSprt.transform.localScale.x),
				PortraitSprt.transform.localPosition.y,
				PortraitSprt.transform.localPosition.z
				);
	
			PagesContainerTR.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
			PagesContainerTR.transform.localPosition = new Vector3(
				-44,
				PagesContainerTR.transform.localPosition.y,
				PagesContainerTR.transform.localPosition.z
				);
			
			if (_levelGO!=null)
			{
				_levelGO.transform.localPosition = new Vector3(
					-198f,
					_levelGO.transform.localPosition.y,
					_levelGO.transform.localPosition.z
					);
			}
			
			if (_tabGO!=null)
			{
				_tabGO.transform.localPosition = new Vector3(
					-71f,
					_tabGO.transform.localPosition.y,
					_tabGO.transform.localPosition.z
					);
			}
			
			NameLbl.gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
			NameLbl.gameObject.transform.localPosition = new Vector3(
				-206,
				NameLbl.gameObject.transform.localPosition.y,
				NameLbl.gameObject.transform.localPosition.z
				);
		}
		else
		{
			PortraitSprt.transform.localScale = new Vector3(1f, 1f, 1f);
			PortraitSprt.transform.localPosition = new Vector3(
				0,
				0,
				0
				);
			
			PagesContainerTR.transform.localScale = new Vector3(1f, 1f, 1f);
			PagesContainerTR.transform.localPosition = new Vector3(
				0,
				PagesContainerTR.transform.localPosition.y,
				PagesContainerTR.transform.localPosition.z
				);
			
			NameLbl.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			NameLbl.gameObject.transform.localPosition = new Vector3(
				-265,
				NameLbl.gameObject.transform.localPosition.y,
				NameLbl.gameObject.transform.localPosition.z
				);
		}
	}
	
	#region call backs
	public void OnPreviousCharacterButtonClicked()
	{
		CharacterEntity prev = CharacterEntity.GetPreviousLivingCharacter(_character);
		// Skips refreshing when the lookup gives back the shown character itself; the popup stays
		// open either way.
		if (prev != null && prev != _character)
			SetContent(prev);
	}
	
	public void OnNextCharacterButtonClicked()
	{
		CharacterEntity next = CharacterEntity.GetNextLivingCharacter(_character);
		if (next != null && next != _character)
			SetContent(next);
	}
	
	public void OnClickAutoScrollBtn()
	{
		HideAndAutoScrollToCharacter(_character);
	}
	
	public void OnClickOverviewBtn()
	{
		// Passes whether the skills tab is selected, so the overview opens on the matching page.
		HideAndOverviewPopup(SkillsPageTab.value);
	}
	#endregion
	#endregion
	
	#region Debug
	[System.Serializable]
	public class CharacterSheetPopupDebug
	{
	}
	public CharacterSheetPopupDebug CustomDebug;
	
	protected override void DebugInputs ()
	{
		base.DebugInputs ();
	}
	#endregion
}
