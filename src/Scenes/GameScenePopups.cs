/*
 * Builds every popup of the Game scene as GameObjects under the UI root and hands each one to a
 * field of Logic, then sets up the save feedback animator. BuildPopups runs one Build method per
 * popup, and each of those assembles its tree from the widget helpers at the bottom. The helpers
 * make named children, add NGUI components, and fill private fields through chained Set calls. Two
 * statics are shared by all of them: _popupsLayer and _popupsValueColors. Both are assigned at the
 * top of BuildPopups, so every helper call has to come after that. Item, recipe and action-button
 * templates are registered under a Resources path and loaded back from it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Game scene's popups, built under the UI root, with the click overlay behind them, the save
/// feedback and the templates the popups instantiate. Popups start hidden (scale 0, or slid out);
/// those whose Display uses what their Awake prepares start active, the others inactive.
/// </summary>
public static partial class GameScene
{
	#region Data
	// Logic.Characters: the opinion, overview and actor-choice rows are indexed by character.
	const int __NB_CHARACTERS = 5;
	/// <summary>
	/// Number of slot transforms in the camp-entity actions popup, stacked 45 units apart from y =
	/// 110 (slot 0) down to y = -160 (slot 6).
	/// </summary>
	const int __NB_CACTION_SLOTS = 7;
	/// <summary>
	/// Number of CharacterTraitDisplay rows on the character sheet's default page.
	/// </summary>
	const int __NB_TRAITS = 4;
	/// <summary>
	/// Number of choice buttons in both the event popup and the dialog popup; the event popup also
	/// gets a separate bonus choice button.
	/// </summary>
	const int __NB_CHOICES = 3;
	/// <summary>
	/// Duration given to every popup's main show/hide tweener in PPopup.
	/// </summary>
	const float __POPUP_TWEEN = 0.25f;

	/// <summary>
	/// State ids in display order; each becomes a CharacterStateGauge child named after its id, in
	/// the use-item popup, on the character sheet and in every overview row.
	/// </summary>
	static readonly string[] __STATES = {
		Constants.__CHARACTER_STATE_ID_HUNGER, Constants.__CHARACTER_STATE_ID_FATIGUE, Constants.__CHARACTER_STATE_ID_SICKNESS,
		Constants.__CHARACTER_STATE_ID_INJURY, Constants.__CHARACTER_STATE_ID_DEPRESSION };
	/// <summary>
	/// The 16 skill ids, each turned into a CharacterSkillGauge named after its id, on the sheet's
	/// skills page and once per character in the overview's skills grid.
	/// </summary>
	static readonly string[] __SKILLS = {
		Constants.__SKILL_ID_AGILITY, Constants.__SKILL_ID_CONSTITUTION, Constants.__SKILL_ID_STEALTH, Constants.__SKILL_ID_STRENGTH,
		Constants.__SKILL_ID_DISCUSSION, Constants.__SKILL_ID_INTELLIGENCE, Constants.__SKILL_ID_KNOWLEDGE, Constants.__SKILL_ID_MEDECINE,
		Constants.__SKILL_ID_CRAFTING, Constants.__SKILL_ID_EXPLORATION, Constants.__SKILL_ID_FIGHTING, Constants.__SKILL_ID_SCAVENGING,
		Constants.__SKILL_ID_COOKING, Constants.__SKILL_ID_FISHING, Constants.__SKILL_ID_HARVESTING, Constants.__SKILL_ID_HUNTING };
	/// <summary>
	/// Item ids of the share-the-food slots; PFoodSlot strips spaces only from the object name, so
	/// the assigned item id keeps them.
	/// </summary>
	static readonly string[] __PERISHABLE_FOOD = { "Fruit", "Fish", "Meat", "Meal", "Rotten Food" };
	static readonly string[] __NON_PERISHABLE_FOOD = { "Dried Meat" };

	/// <summary>
	/// Layer given to every object PChild creates, copied from the UI root so the popups render
	/// with the rest of the UI.
	/// </summary>
	static int _popupsLayer;
	// Skill values and success odds (0..100) to colours.
	static DataValueToColorTable _popupsValueColors;
	#endregion

	/// <summary>
	/// Order matters: the layer and the colour table are set before any builder runs, and the
	/// single ItemSlot template is built once and passed to both item popups.
	/// </summary>
	static void BuildPopups(Logic logic, Transform uiRoot)
	{
		// PChild reads this field, so it must be set before the overlay or any popup is created.
		_popupsLayer = uiRoot.gameObject.layer;
		// One table of four thresholds (25, 50, 75, 100), ascending, mapped to red, orange, yellow
		// and green; skill gauges, the use-item skill display, choice badges and the skill check
		// all receive this same instance.
		_popupsValueColors = ScriptableObject.CreateInstance<DataValueToColorTable>().Set("Table", new List<DataValueToColor>() {
			new DataValueToColor() { ValueThreshold = 25f, ColorValue = Color.red },
			new DataValueToColor() { ValueThreshold = 50f, ColorValue = new Color(1f, 0.5f, 0f) },
			new DataValueToColor() { ValueThreshold = 75f, ColorValue = Color.yellow },
			new DataValueToColor() { ValueThreshold = 100f, ColorValue = Color.green } });

		// Behind the popups: a click on it hides the popup that showed it.
		PChild(uiRoot, "TPOverlay").AddComponent<TPOverlay>();

		// Each builder returns the popup component, and Logic keeps it in the matching field.
		logic.Map = BuildMap(uiRoot);
		logic.CActionsPopup = BuildCActionsPopup(uiRoot);
		logic.ActionActorsChoicePopup = BuildActionActorsChoicePopup(uiRoot);
		// One template shared by the inventory and use-item popups, so their slots share toggle
		// group 1.
		GameObject itemSlot = PPrefab("ItemSlot", BuildItemSlot);
		logic.InventoryPopup = BuildInventoryPopup(uiRoot, itemSlot);
		logic.UseItemPopup = BuildUseItemPopup(uiRoot, itemSlot);
		logic.CraftingPopup = BuildCraftingPopup(uiRoot);
		logic.CharacterSheetPopup = BuildCharacterSheetPopup(uiRoot);
		logic.OverviewPopup = BuildOverviewPopup(uiRoot);
		logic.ActionResultPopup = BuildActionResultPopup(uiRoot);
		logic.SequencedActionResultPopup = BuildSequencedActionResultPopup(uiRoot);
		logic.EventPopup = BuildEventPopup(uiRoot);
		logic.DialogPopup = BuildDialogPopup(uiRoot);
		logic.ShareTheFoodPopup = BuildShareTheFoodPopup(uiRoot);
		logic.WaterSuppliesPopup = BuildWaterSuppliesPopup(uiRoot);
		logic.FireCampPopup = BuildFireCampPopup(uiRoot);
		logic.CampEntityConditionPopup = BuildCampEntityConditionPopup(uiRoot);
		logic.TraitDiscoveredPopup = BuildTraitDiscoveredPopup(uiRoot);
		logic.TutoPopup = BuildTutoPopup(uiRoot);
		logic.OptionsPopup = BuildOptionsPopup(uiRoot);
		logic.CookWarningPopup = BuildCookWarningPopup(uiRoot);
		logic.WarningPopup = BuildWarningPopup(uiRoot);
		logic.GameOverPopup = BuildGameOverPopup(uiRoot);

		// The save feedback: enabling its animator plays it, the clip's end calls Finish.
		SaveGameAnim save = PChild(uiRoot, "SaveGameAnim").AddComponent<SaveGameAnim>();
		save.gameObject.AddComponent<UISprite>();
		Animator saveAnimator = save.GetComponent<Animator>();
		// Single "Saving" state lasting 1.5 whose end calls Finish.
		saveAnimator.runtimeAnimatorController = new RuntimeAnimatorController().AddState("Saving", 1.5f, "Finish");
		saveAnimator.enabled = false;
		// Stored in a private Logic field by name through Set, not through a public member.
		logic.Set("_saveGameFeedbackAnimator", save);
	}

	#region Popups
	static Map BuildMap(Transform root)
	{
		// Inactive at start, shown over the overlay, hidden by a scale or slide tween as PPopup
		// decides.
		Map p = PPopup<Map>(root, false, true);
		Transform t = p.transform;
		// Tile model: UIButton and UISprite on its root, a UILabel below.
		GameObject tile = PChild(t, "TileTemplate", false);
		tile.AddComponent<UISprite>();
		tile.AddComponent<UIButton>();
		PLabel(tile.transform, "Explored");
		p.Set("_tileTemplate", tile)
			.Set("_tilesContainerTR", PChild(t, "Tiles").transform)
			.Set("_currentRoomMarkerGO", PSprite(t, "CurrentRoomMarker").gameObject)
			.Set("_modeLbl", PLabel(t, "Mode"));
		// Closing goes through the popup's Hide, like most popups below.
		PBtn(t, "CloseBtn", p, "Hide");
		return p;
	}

	static CActionsPopup BuildCActionsPopup(Transform root)
	{
		// Active from the start, unlike most popups, and uses the overlay.
		CActionsPopup p = PPopup<CActionsPopup>(root, true, true);
		Transform t = p.transform;
		// Two button templates that differ only in which side of the icon the label sits on.
		p.CActionsButtonRightRefGO = PPrefab("CActionButtonRight", () => BuildCActionButton(true));
		p.CActionsButtonLeftRefGO = PPrefab("CActionButtonLeft", () => BuildCActionButton(false));
		p.CActionsSlots = new Transform[__NB_CACTION_SLOTS];
		for (int i = 0; i < __NB_CACTION_SLOTS; i++)
		{
			p.CActionsSlots[i] = PChild(t, "Slot" + i).transform;
			// Example: i = 3 gives y = 110 - 135 = -25; x stays 80 for every slot.
			p.CActionsSlots[i].localPosition = new Vector3(80f, 110f - 45f * i, 0f);
		}
		p.NoCActionDisplayGO = PLabel(t, "NoCAction").gameObject;
		// The empty-state label starts hidden.
		p.NoCActionDisplayGO.SetActive(false);
		// One "send to this slot" action per character, in party order.
		p._charactersCActionsGO = PChild(t, "CharactersCActions");
		// Five components on one GameObject, all of the same type, so their order of addition is
		// the only thing that tells them apart.
		for (int i = 0; i < __NB_CHARACTERS; i++)
			p._charactersCActionsGO.AddComponent<CA_SendCharacterToCampEntitySlot>();
		PBtn(t, "CloseBtn", p, "Hide");
		return p;
	}

	/// <summary>
	/// Builds an action button template with no parent, since PChild skips SetParent when the
	/// parent is null.
	/// </summary>
	static GameObject BuildCActionButton(bool toTheRight)
	{
		CActionButton b = PChild(null, "CActionButton").AddComponent<CActionButton>();
		b.Button = b.gameObject.AddComponent<UIButton>();
		b.Icon = PSprite(b.transform, "Icon");
		b.Lbl = PLabel(b.transform, "Lbl");
		// Example: toTheRight true puts the label at x = 40, false at x = -40.
		b.Lbl.transform.localPosition = new Vector3(toTheRight ? 40f : -40f, 0f, 0f);
		// The uses counter is a child of the label, so it follows the label's side offset.
		b.Set("_nbUsesLbl", PLabel(b.Lbl.transform, "NbUses"));
		return b.gameObject;
	}

	static ActionActorsChoicePopup BuildActionActorsChoicePopup(Transform root)
	{
		ActionActorsChoicePopup p = PPopup<ActionActorsChoicePopup>(root, false, true);
		Transform t = p.transform;
		// One button per character, each with a sprite and a Name label; the array is handed to
		// the popup whole.
		UIButton[] characterBtns = new UIButton[__NB_CHARACTERS];
		for (int i = 0; i < __NB_CHARACTERS; i++)
		{
			characterBtns[i] = PBtn(t, "CharBtn" + i);
			characterBtns[i].gameObject.AddComponent<UISprite>();
			PLabel(characterBtns[i].transform, "Name");
		}
		p.Set("_titleLbl", PLabel(t, "Title")).Set("_descLbl", PLabel(t, "Desc")).Set("_actorsLbl", PLabel(t, "Actors"))
			.Set("_estimateLbl", PLabel(t, "Estimate")).Set("_characterBtns", characterBtns)
			.Set("_okBtn", PBtn(t, "OkBtn", p, "OnClickOK"));
		PBtn(t, "CloseBtn", p, "Hide");
		return p;
	}

	static GameObject BuildItemSlot()
	{
		// Template for an inventory slot, built outside the UI tree like the other templates.
		ItemSlot s = PChild(null, "ItemSlot").AddComponent<ItemSlot>();
		UIToggle toggle = s.gameObject.AddComponent<UIToggle>();
		// Group 1 lets only one slot be on at a time; since both item popups use this template,
		// their slots all share group 1.
		toggle.group = 1;
		// Each change of the toggle calls the slot's OnSelected.
		toggle.onChange.Add(new EventDelegate(s, "OnSelected"));
		s.ItemSprite = PSprite(s.transform, "Sprite");
		s.QuantityLbl = PLabel(s.transform, "Quantity");
		return s.gameObject;
	}

	static InventoryPopup BuildInventoryPopup(Transform root, GameObject itemSlot)
	{
		InventoryPopup p = PPopup<InventoryPopup>(root, false, true);
		Transform t = p.transform;
		p.ItemSlotRefGO = itemSlot;
		// PScrollGrid fills the popup's ScrollView through the out argument and returns the grid
		// inside it.
		p.Grid = PScrollGrid(t, out p.ScrollView);
		p.SelectedItemNameLbl = PLabel(t, "SelectedItemName");
		p.SelectedItemDescLbl = PLabel(t, "SelectedItemDesc");
		p.SelectedItemEffectsLbl = PLabel(t, "SelectedItemEffects");
		p.SelectedItemSprite = PSprite(t, "SelectedItemSprite");
		PBtn(t, "CloseBtn", p, "Hide");
		return p;
	}

	static UseItemPopup BuildUseItemPopup(Transform root, GameObject itemSlot)
	{
		// Active from the start, with the overlay.
		UseItemPopup p = PPopup<UseItemPopup>(root, true, true);
		Transform t = p.transform;
		p.ItemSlotRefGO = itemSlot;
		p.TitleLbl = PLabel(t, "Title");
		p.PortraitSprite = PSprite(t, "Portrait");
		p.Grid = PScrollGrid(t, out p.ScrollView);
		p.SelectedItemNameLbl = PLabel(t, "SelectedItemName");
		p.SelectedItemDescLbl = PLabel(t, "SelectedItemDesc");
		p.SelectedItemEffectsLbl = PLabel(t, "SelectedItemEffects");
		p.SelectedItemSprite = PSprite(t, "SelectedItemSprite");
		// Hidden first: the item's use may show the result popup (and its overlay).
		p.OkButton = PBtn(t, "OkBtn", p, "Hide", "OnClickOK");
		// Previous and next buttons live under one container, so the whole switcher can be turned
		// on or off together.
		p.SwitchCharsButtonsContainerGO = PChild(t, "SwitchChars");
		PBtn(p.SwitchCharsButtonsContainerGO.transform, "PrevBtn", p, "OnPreviousCharacterButtonClicked");
		PBtn(p.SwitchCharsButtonsContainerGO.transform, "NextBtn", p, "OnNextCharacterButtonClicked");
		GameObject gauges = PChild(t, "CharacterGauges");
		// One gauge per state, in the __STATES order.
		foreach (string state in __STATES)
			PStateGauge(gauges.transform, state);
		GameObject skill = PChild(t, "CharacterSkill");
		CharacterSkillDisplay skillDisplay = PChild(skill.transform, "SkillDisplay").AddComponent<CharacterSkillDisplay>();
		// Uses the shared value-to-colour table built in BuildPopups.
		skillDisplay.ColorsForValues = _popupsValueColors;
		skillDisplay.SkillNameLbl = PLabel(skillDisplay.transform, "Name");
		skillDisplay.SkillModifiedValueLbl = PLabel(skillDisplay.transform, "Value");
		// Arrow colours as a two-entry array, green first, then red.
		skillDisplay.Set("_colorsForArrows", new Color[] { Color.green, Color.red })
			.Set("_arrowSprt", PSprite(PChild(skillDisplay.transform, "Arrow").transform, "ArrowSprite"));
		// The gauges container also carries the background sprite and the grid that lays the
		// gauges out.
		p.Set("_characterGaugesContainerGO", gauges).Set("_characterGaugesBgSprt", gauges.AddComponent<UISprite>())
			.Set("_characterGaugesGrid", gauges.AddComponent<UIGrid>()).Set("_characterSkillContainerGO", skill);
		PBtn(t, "CloseBtn", p, "Hide");
		return p;
	}

	static CraftingPopup BuildCraftingPopup(Transform root)
	{
		CraftingPopup p = PPopup<CraftingPopup>(root, false, true);
		Transform t = p.transform;
		// Recipe row template, registered and loaded through PPrefab.
		p.CraftingRecipeRefGO = PPrefab("CraftingRecipe", BuildCraftingRecipe);
		p.Grid = PScrollGrid(t, out p.ScrollView);
		// Here OnClickButtonOk runs before Hide, the reverse of the use-item OK button.
		p.OkButton = PBtn(t, "OkBtn", p, "OnClickButtonOk", "Hide");
		p.SelectedRecipeGO = PChild(t, "SelectedRecipe");
		Transform selected = p.SelectedRecipeGO.transform;
		p.SelectedRecipeNameLbl = PLabel(selected, "Name");
		p.SelectedRecipeSprt = PSprite(selected, "Sprite");
		// The gauge component and its GameObject are both kept, so the popup can hide the gauge
		// without looking it up.
		p.SelectedRecipeGauge = PChild(selected, "Gauge").AddComponent<UIProgressBar>();
		p.SelectedRecipeGaugeGO = p.SelectedRecipeGauge.gameObject;
		// Container i holds i + 1 material slots, sorted by name.
		p.SelectedRecipeSlotsContainersGO = new GameObject[3];
		// Example: container 0 gets Slot0, container 2 gets Slot0 to Slot2, six material slots in
		// all across the three containers.
		for (int i = 0; i < p.SelectedRecipeSlotsContainersGO.Length; i++)
		{
			p.SelectedRecipeSlotsContainersGO[i] = PChild(selected, "Materials" + (i + 1));
			for (int j = 0; j <= i; j++)
			{
				MaterialSlot slot = PChild(p.SelectedRecipeSlotsContainersGO[i].transform, "Slot" + j).AddComponent<MaterialSlot>();
				slot.ItemSprite = PSprite(slot.transform, "Sprite");
				slot.QuantityLbl = PLabel(slot.transform, "Quantity");
			}
		}
		PBtn(t, "CloseBtn", p, "Hide");
		return p;
	}

	static GameObject BuildCraftingRecipe()
	{
		// Template for one recipe row: a button and a toggle whose changes call OnSelected.
		CraftingRecipe r = PChild(null, "CraftingRecipe").AddComponent<CraftingRecipe>();
		r.gameObject.AddComponent<UIButton>();
		UIToggle toggle = r.gameObject.AddComponent<UIToggle>();
		// Group 2 keeps recipe selection separate from item slots (group 1) and tabs (group 3).
		toggle.group = 2;
		toggle.onChange.Add(new EventDelegate(r, "OnSelected"));
		r.NameLbl = PLabel(r.transform, "Name");
		r.MaterialsLbl = PLabel(r.transform, "Materials");
		r.DoneLbl = PLabel(r.transform, "Done");
		r.ToBeResearchedLbl = PLabel(r.transform, "ToBeResearched");
		r.CompletionGauge = PChild(r.transform, "Gauge").AddComponent<UIProgressBar>();
		r.CompletionGaugeGO = r.CompletionGauge.gameObject;
		return r.gameObject;
	}

	static CharacterSheetPopup BuildCharacterSheetPopup(Transform root)
	{
		// Active from the start, with the overlay.
		CharacterSheetPopup p = PPopup<CharacterSheetPopup>(root, true, true);
		Transform t = p.transform;
		UILabel name = PLabel(t, "Name");
		// The stereoscopic wrapper sits on the name label's own object and is given that label as
		// its only entry.
		p.NameLbl = name.gameObject.AddComponent<StereoscopicLabel>();
		p.NameLbl.Lbls = new UILabel[] { name };
		p.BioLbl = PLabel(t, "Bio");
		p.PortraitSprt = PSprite(PChild(t, "PortraitFrame").transform, "Portrait");
		p.LvlLbl = PLabel(t, "Level");
		p.XpGauge = PChild(t, "XpGauge").AddComponent<UIProgressBar>();
		p.ApDisplay = PChild(t, "ApDisplay").AddComponent<ApDisplay>();
		// Agility-to-action-points table: thresholds 20, 40, 60, 80 and 100 map to values 1 to 5.
		p.ApDisplay.Set("_valueLbl", PLabel(p.ApDisplay.transform, "Value"))
			.Set("_apsForAgilitySkillValue", ScriptableObject.CreateInstance<DataSkillValueToValueTable>().Set("Table", new List<DataSkillValueToValue>() {
				new DataSkillValueToValue() { SkillValueThreshold = 20f, Value = 1f }, new DataSkillValueToValue() { SkillValueThreshold = 40f, Value = 2f },
				new DataSkillValueToValue() { SkillValueThreshold = 60f, Value = 3f }, new DataSkillValueToValue() { SkillValueThreshold = 80f, Value = 4f },
				new DataSkillValueToValue() { SkillValueThreshold = 100f, Value = 5f } }));
		p.SkillPointsNotif = PNotification(t, "SkillPointsNotif");
		// Builds the two pages and their sliding container, and hands the pages back through out
		// parameters.
		p.PagesTweener = PPages(t, out p.DefaultPage, out p.SkillsPage);
		p.PagesContainerTR = p.PagesTweener.transform;
		// Each tab is tied to its page; the popup's GoToPage runs when that tab turns on.
		p.DefaultTab = PTab(t, "DefaultTab", p.DefaultPage, p.GoToPage);
		p.SkillsPageTab = PTab(t, "SkillsTab", p.SkillsPage, p.GoToPage);

		Transform gauges = PChild(p.DefaultPage.transform, "Gauges").transform;
		// Gauges come back in __STATES order.
		p.Gauges = System.Array.ConvertAll(__STATES, state => PStateGauge(gauges, state));
		Transform opinions = PChild(p.DefaultPage.transform, "Opinions").transform;
		// One opinion row per character, indexed like the party.
		p._opinionDisplays = new CharOpinionDisplay[__NB_CHARACTERS];
		for (int i = 0; i < __NB_CHARACTERS; i++)
		{
			CharOpinionDisplay o = p._opinionDisplays[i] = PChild(opinions, "Opinion" + i).AddComponent<CharOpinionDisplay>();
			// Clicking a row calls that row's own OnClicked.
			o.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(o, "OnClicked"));
			o.Set("_nameLbl", PLabel(o.transform, "Name")).Set("_portraitSprt", PSprite(o.transform, "Portrait"))
				.Set("_valueGauge", PChild(o.transform, "Gauge").AddComponent<UIProgressBar>());
		}
		Transform traits = PChild(p.DefaultPage.transform, "Traits").transform;
		CharacterTraitDisplay[] traitDisplays = new CharacterTraitDisplay[__NB_TRAITS];
		for (int i = 0; i < __NB_TRAITS; i++)
			traitDisplays[i] = PTraitDisplay(traits, "Trait" + i);
		p.Set("_traitsDisplays", traitDisplays);
		// Found by the popup's Awake; each has its skill point button.
		foreach (string skill in __SKILLS)
			PSkillGauge(p.SkillsPage.transform, skill, true);

		// Every button here targets the sheet itself; the overview button goes through
		// OnClickOverviewBtn.
		PBtn(t, "PrevBtn", p, "OnPreviousCharacterButtonClicked");
		PBtn(t, "NextBtn", p, "OnNextCharacterButtonClicked");
		PBtn(t, "AutoScrollBtn", p, "OnClickAutoScrollBtn");
		PBtn(t, "OverviewBtn", p, "OnClickOverviewBtn");
		PBtn(t, "CloseBtn", p, "Hide");
		return p;
	}

	static OverviewPopup BuildOverviewPopup(Transform root)
	{
		// Shares the page, tab and sliding-container layout of the character sheet.
		OverviewPopup p = PPopup<OverviewPopup>(root, true, true);
		Transform t = p.transform;
		p.PagesTweener = PPages(t, out p.DefaultPage, out p.SkillsPage);
		p.PagesContainerTR = p.PagesTweener.transform;
		p.DefaultTab = PTab(t, "DefaultTab", p.DefaultPage, p.GoToPage);
		p.SkillsPageTab = PTab(t, "SkillsTab", p.SkillsPage, p.GoToPage);
		p.StatesGrid = PChild(p.DefaultPage.transform, "StatesGrid").AddComponent<UIGrid>();
		p.SkillsGrid = PChild(p.SkillsPage.transform, "SkillsGrid").AddComponent<UIGrid>();
		CharStatesOverview[] states = new CharStatesOverview[__NB_CHARACTERS];
		CharSkillsOverview[] skills = new CharSkillsOverview[__NB_CHARACTERS];
		// For each character, one row goes in the states grid and one in the skills grid; both are
		// named Char + index, under different parents.
		for (int i = 0; i < __NB_CHARACTERS; i++)
		{
			CharStatesOverview s = states[i] = PChild(p.StatesGrid.transform, "Char" + i).AddComponent<CharStatesOverview>();
			s.NameLbl = PLabel(s.transform, "Name");
			s.SlotLbl = PLabel(s.transform, "Slot");
			s.PortraitSprite = PSprite(s.transform, "Portrait");
			// Each states row has its own buttons wired to that row, not to the popup.
			s.Set("_charSheetBtn", PBtn(s.transform, "CharSheetBtn", s, "OnClickCharSheetBtn"))
				.Set("_scrollToBtn", PBtn(s.transform, "ScrollToBtn", s, "OnClickAutoScrollBtn"));
			foreach (string state in __STATES)
				PStateGauge(s.transform, state);

			CharSkillsOverview k = skills[i] = PChild(p.SkillsGrid.transform, "Char" + i).AddComponent<CharSkillsOverview>();
			k.NameLbl = PLabel(k.transform, "Name");
			k.PortraitSprite = PSprite(k.transform, "Portrait");
			k.Set("_charSheetBtn", PBtn(k.transform, "CharSheetBtn", k, "OnClickCharSheetBtn"));
			// Overview skill gauges get no skill point button (false).
			foreach (string skill in __SKILLS)
				PSkillGauge(k.transform, skill, false);
		}
		p.Set("_statesOverviews", states).Set("_skillOverviews", skills);
		PBtn(t, "CloseBtn", p, "Hide");
		return p;
	}

	static ActionResultPopup BuildActionResultPopup(Transform root)
	{
		// Inactive, with the overlay; the description label sits inside a scroll view.
		ActionResultPopup p = PPopup<ActionResultPopup>(root, false, true);
		Transform t = p.transform;
		UIScrollView scrollView = PChild(t, "ScrollView").AddComponent<UIScrollView>();
		p.Set("_titleLbl", PLabel(t, "Title")).Set("_descLbl", PLabel(scrollView.transform, "Desc")).Set("_scrollView", scrollView)
			.Set("_pictureSprt", PSprite(t, "Picture")).Set("_entity2DSprt", PChild(t, "EntityPicture").AddComponent<UI2DSprite>());
		PBtn(t, "OkBtn", p, "Hide");
		return p;
	}

	static SequencedActionResultPopup BuildSequencedActionResultPopup(Transform root)
	{
		// Inactive and without the overlay; the popup keeps its OK button.
		SequencedActionResultPopup p = PPopup<SequencedActionResultPopup>(root, false, false);
		Transform t = p.transform;
		p.TitleLbl = PLabel(t, "Title");
		p.DescScrollView = PChild(t, "ScrollView").AddComponent<UIScrollView>();
		p.DescLbl = PLabel(p.DescScrollView.transform, "Desc");
		p.OkBtn = PBtn(t, "OkBtn", p, "Hide");
		return p;
	}

	static EventPopup BuildEventPopup(Transform root)
	{
		// Inactive and without the overlay.
		EventPopup p = PPopup<EventPopup>(root, false, false);
		Transform t = p.transform;
		// The text part slides in; its end shows the event picture or the actor's face.
		GameObject text = PChild(t, "Text");
		TweenPosition textTweener = PTween<TweenPosition>(text);
		// The text starts 720 units above its rest position, and the tween starts from there too,
		// so it is out of view until played.
		textTweener.from = text.transform.localPosition = new Vector3(0f, 720f, 0f);
		textTweener.onFinished.Add(new EventDelegate(p, "OnTextTweenerFinished"));
		UIScrollView descScrollView = PChild(text.transform, "ScrollView").AddComponent<UIScrollView>();
		UIGrid choicesGrid = PChild(text.transform, "Choices").AddComponent<UIGrid>();
		List<EventChoiceButton> choices = new List<EventChoiceButton>();
		// Choice buttons ChoiceBtn0 to ChoiceBtn2, kept as a list.
		for (int i = 0; i < __NB_CHOICES; i++)
			choices.Add(PChoiceBtn(choicesGrid.transform, "ChoiceBtn" + i));
		// Plain button with no choice behind it: its click ends the event.
		GameObject okBtn = PChild(choicesGrid.transform, "OkBtn");
		okBtn.AddComponent<EventChoiceButton>();
		// The entity picture and the actor face each have their own container and scale-in tween,
		// so they start at scale 0.
		GameObject entity = PChild(t, "Entity");
		GameObject actor = PChild(t, "Actor");
		p.Set("_titleLbl", PLabel(text.transform, "Title")).Set("_descLbl", PLabel(descScrollView.transform, "Desc"))
			.Set("_descScrollView", descScrollView).Set("_choicesBtns", choices)
			.Set("_bonusChoiceBtn", PChoiceBtn(choicesGrid.transform, "BonusChoiceBtn")).Set("_choicesAndBonusBtnsGrid", choicesGrid)
			.Set("_okBtn", okBtn).Set("_textTweener", textTweener)
			.Set("_entity2DSprt", PChild(entity.transform, "Picture").AddComponent<UI2DSprite>()).Set("_entityTweener", PScaleIn(entity))
			.Set("_actorFaceGO", PChild(actor.transform, "Face")).Set("_actorTweener", PScaleIn(actor))
			.Set("_skillCheck", PStealthSkillCheck(t));
		return p;
	}

	static DialogPopup BuildDialogPopup(Transform root)
	{
		// Active from the start: its Awake listens to the dialogues.
		DialogPopup p = PPopup<DialogPopup>(root, true, true);
		Transform t = p.transform;
		UIButton[] choiceBtns = new UIButton[__NB_CHOICES];
		for (int i = 0; i < __NB_CHOICES; i++)
		{
			// Choice buttons start inactive.
			choiceBtns[i] = PBtn(t, "ChoiceBtn" + i);
			PLabel(choiceBtns[i].transform, "Text");
			choiceBtns[i].gameObject.SetActive(false);
		}
		// The face container is only a transform.
		p.Set("_nameLbl", PLabel(t, "Name")).Set("_textLbl", PLabel(t, "Text")).Set("_faceContainerTR", PChild(t, "Face").transform)
			.Set("_choiceBtns", choiceBtns);
		// The Next button calls the same OnClickOverlay a click on the overlay would.
		PBtn(t, "NextBtn", p, "OnClickOverlay");
		return p;
	}

	static ShareTheFoodPopup BuildShareTheFoodPopup(Transform root)
	{
		// Inactive, no overlay and no close button; the popup is left only through OK.
		ShareTheFoodPopup p = PPopup<ShareTheFoodPopup>(root, false, false);
		Transform t = p.transform;
		// These fields are assigned directly rather than through Set.
		p._titleLabel = PLabel(t, "Title");
		p._perishableFoodGO = PChild(t, "PerishableFood");
		p._nonPerishableFoodGO = PChild(t, "NonPerishableFood");
		foreach (string food in __PERISHABLE_FOOD)
			PFoodSlot(p._perishableFoodGO.transform, food);
		foreach (string food in __NON_PERISHABLE_FOOD)
			PFoodSlot(p._nonPerishableFoodGO.transform, food);
		// The DayManager singleton is looked up at click time, not at build time.
		PBtn(t, "OkBtn", () => TPSingleton<DayManager>.Get().EndFoodSharing());
		return p;
	}

	static WaterSuppliesPopup BuildWaterSuppliesPopup(Transform root)
	{
		WaterSuppliesPopup p = PPopup<WaterSuppliesPopup>(root, false, true);
		Transform t = p.transform;
		// The conversion stock is bound to the "Fruit" item id; ConvertBtn calls
		// ConvertFruitIntoWater.
		p.Set("_remainingSuppliesLbl", PLabel(t, "RemainingSupplies")).Set("_convertionItemStock", PItemStock(t, "Fruit"))
			.Set("_convertionResultLbl", PLabel(t, "ConvertionResult")).Set("_convertionBtn", PBtn(t, "ConvertBtn", p, "ConvertFruitIntoWater"));
		PBtn(t, "CloseBtn", p, "Hide");
		return p;
	}

	static FireCampPopup BuildFireCampPopup(Transform root)
	{
		FireCampPopup p = PPopup<FireCampPopup>(root, false, true);
		Transform t = p.transform;
		// Everything shown while the fire burns sits under FireOn; FireOff is a sibling, so the
		// popup can switch between the two objects.
		Transform on = PChild(t, "FireOn").transform;
		p.Set("_descLbl", PLabel(t, "Desc")).Set("_intensityLbl", PLabel(on, "Intensity")).Set("_convertionItemStock", PItemStock(on, "Wood"))
			.Set("_convertionResultLbl", PLabel(on, "ConvertionResult")).Set("_convertionBtn", PBtn(on, "ConvertBtn", p, "ConvertWoodIntoIntensity"))
			.Set("_fireOnContentGO", on.gameObject).Set("_fireOffContentGO", PChild(t, "FireOff"));
		PBtn(t, "CloseBtn", p, "Hide");
		return p;
	}

	static CampEntityConditionPopup BuildCampEntityConditionPopup(Transform root)
	{
		CampEntityConditionPopup p = PPopup<CampEntityConditionPopup>(root, false, true);
		Transform t = p.transform;
		// The stock's item is set on display; "Wood" until then.
		p.Set("_titleLbl", PLabel(t, "Title")).Set("_descLbl", PLabel(t, "Desc")).Set("_conditionLbl", PLabel(t, "Condition"))
			.Set("_convertionItemStock", PItemStock(t, "Wood")).Set("_convertionResultLbl", PLabel(t, "ConvertionResult"))
			.Set("_convertionBtn", PBtn(t, "ConvertBtn", p, "ConvertResourceToCondition"))
			.Set("_entitySprt", PSprite(t, "Entity")).Set("_conversionResourceSprt", PSprite(t, "Resource"));
		PBtn(t, "CloseBtn", p, "Hide");
		return p;
	}

	static TraitDiscoveredPopup BuildTraitDiscoveredPopup(Transform root)
	{
		// Inactive, with the overlay.
		TraitDiscoveredPopup p = PPopup<TraitDiscoveredPopup>(root, false, true);
		Transform t = p.transform;
		CharacterTraitDisplay trait = PTraitDisplay(t, "Trait");
		UISprite effects = PSprite(t, "Effects");
		// The effects sprite fades in from alpha 0; the trait display scales in from 0.
		TweenAlpha effectsTweener = PTween<TweenAlpha>(effects.gameObject);
		effectsTweener.from = 0f;
		p.Set("_textLbl", PLabel(t, "Text")).Set("_portraitSprt", PSprite(t, "Portrait")).Set("_traitDisplay", trait)
			.Set("_traitTweener", PScaleIn(trait.gameObject)).Set("_effectsTweener", effectsTweener);
		PBtn(t, "OkBtn", p, "Hide");
		return p;
	}

	static TutoPopup BuildTutoPopup(Transform root)
	{
		// Inactive and without the overlay.
		TutoPopup p = PPopup<TutoPopup>(root, false, false);
		Transform t = p.transform;
		p.Set("_titleLbl", PLabel(t, "Title")).Set("_descLbl", PLabel(t, "Desc")).Set("_importantLbl", PLabel(t, "Important"));
		PBtn(t, "OkBtn", p, "Hide");
		return p;
	}

	static OptionsPopup BuildOptionsPopup(Transform root)
	{
		OptionsPopup p = PPopup<OptionsPopup>(root, false, true);
		// The options rows come from the main menu's builder, so both scenes get the same rows.
		OptionsPanelAnimatorEvents options = p.gameObject.AddComponent<OptionsPanelAnimatorEvents>();
		MainMenuScene.OptionsRows(options);
		// Like the game over screen, this goes back to the main menu through the Logic singleton,
		// looked up at click time.
		PBtn(p.transform, "MainMenuBtn", () => TPSingleton<Logic>.Get().OnMainMenuBtnClicked());
		PBtn(p.transform, "CloseBtn", p, "Hide");
		// Set returns the popup, so the result is returned directly.
		return p.Set("_options", options);
	}

	static CookWarningPopup BuildCookWarningPopup(Transform root)
	{
		CookWarningPopup p = PPopup<CookWarningPopup>(root, false, true);
		// The text is a fixed localization key and is not kept in a field.
		PLabel(p.transform, "Text", "Warning_CookOnLowFire");
		PBtn(p.transform, "OkBtn", p, "OnClickOK");
		PBtn(p.transform, "CloseBtn", p, "Hide");
		return p;
	}

	static WarningPopup BuildWarningPopup(Transform root)
	{
		// Inactive, with the overlay.
		WarningPopup p = PPopup<WarningPopup>(root, false, true);
		Transform t = p.transform;
		// Localization keys of the warnings.
		p.Set("_noRecipeText", "Warning_NoRecipe").Set("_recipeNotCraftableText", "Warning_RecipeNotCraftable")
			.Set("_noResourceText", "Warning_NoResource").Set("_noCookingText", "Warning_NoCooking").Set("_noDryingText", "Warning_NoDrying")
			.Set("_undistributedSkillpointsText", "Warning_UndistributedSkillpoints").Set("_fireIntensityText", "Warning_FireIntensity")
			.Set("_waterSuppliesText", "Warning_WaterSupplies").Set("_tutoNextText", "Warning_TutoNext").Set("_tutoNightText", "Warning_TutoNight");
		UIScrollView scrollView = PChild(t, "ScrollView").AddComponent<UIScrollView>();
		// Continue ends the day as the advance time button does when there is nothing to warn about.
		p.Set("_textLbl", PLabel(scrollView.transform, "Text")).Set("_textScrollView", scrollView)
			.Set("_continueBtn", PBtn(t, "ContinueBtn", () => { p.Hide(); TPSingleton<DayManager>.Get().AdvanceTimeCallback(); }))
			.Set("_charSheetBtn", PBtn(t, "CharSheetBtn", p, "OnClickCharSheetBtn"));
		PBtn(t, "CloseBtn", p, "Hide");
		return p;
	}

	static GameOverPopup BuildGameOverPopup(Transform root)
	{
		// Inactive and without the overlay.
		GameOverPopup p = PPopup<GameOverPopup>(root, false, false);
		Transform t = p.transform;
		GameObject firstPart = PChild(t, "FirstPart");
		GameObject secondPart = PChild(t, "SecondPart");
		GameObject score = PChild(secondPart.transform, "Score");
		// The blood effect starts inactive; the overlay, title, bones and both parts each get a
		// fade-in from alpha 0.
		p.Set("_bloodFxGO", PChild(t, "BloodFx", false)).Set("_overlayTweener", PFadeIn(PSprite(t, "Overlay").gameObject))
			.Set("_gameOverTweener", PFadeIn(PSprite(t, "GameOver").gameObject)).Set("_bonesTweener", PFadeIn(PSprite(t, "Bones").gameObject))
			.Set("_firstPartContainerTweener", PFadeIn(firstPart)).Set("_secondPartContainerTweener", PFadeIn(secondPart))
			.Set("_titleLbl", PLabel(firstPart.transform, "Title")).Set("_descLbl", PLabel(firstPart.transform, "Desc"))
			.Set("_scoreContainerGO", score).Set("_scoreLbl", PLabel(score.transform, "Score"))
			.Set("_buyBtnGO", PBtn(secondPart.transform, "BuyBtn", p, "OnBuyBtnClicked").gameObject);
		PBtn(secondPart.transform, "MainMenuBtn", () => TPSingleton<Logic>.Get().OnMainMenuBtnClicked());
		return p;
	}
	#endregion

	#region Widgets
	/// <summary>
	/// Creates a named GameObject on the popups layer, parented with its local transform kept, and
	/// optionally inactive.
	/// </summary>
	static GameObject PChild(Transform parent, string name, bool active = true)
	{
		GameObject go = new GameObject(name);
		// The layer is set on every object, including those with no parent.
		go.layer = _popupsLayer;
		if (parent != null)
			go.transform.SetParent(parent, false);
		if (!active)
			go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Plain label with no localization.
	/// </summary>
	static UILabel PLabel(Transform parent, string name) { return PChild(parent, name).AddComponent<UILabel>(); }

	/// <summary>A label UILocalize puts the key's text on.</summary>
	static GameObject PLabel(Transform parent, string name, string key, bool active = true)
	{
		// The key is set on a UILocalize component, and the active flag is applied every time,
		// true or false.
		GameObject go = PLabel(parent, name).gameObject;
		go.AddComponent<UILocalize>().key = key;
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Plain sprite child.
	/// </summary>
	static UISprite PSprite(Transform parent, string name) { return PChild(parent, name).AddComponent<UISprite>(); }

	/// <summary>A button calling the target's methods in order.</summary>
	static UIButton PBtn(Transform parent, string name, MonoBehaviour target = null, params string[] methods)
	{
		// Each name in methods becomes one onClick delegate on the target, in the order given;
		// with no names this is a bare button.
		UIButton btn = PChild(parent, name).AddComponent<UIButton>();
		foreach (string method in methods)
			btn.onClick.Add(new EventDelegate(target, method));
		return btn;
	}

	/// <summary>
	/// Builds a bare button through the first overload, then adds one callback delegate.
	/// </summary>
	static UIButton PBtn(Transform parent, string name, EventDelegate.Callback onClick)
	{
		UIButton btn = PBtn(parent, name);
		btn.onClick.Add(new EventDelegate(onClick));
		return btn;
	}

	/// <summary>
	/// A popup named after its class, hidden by its tween: scaled to 0, or slid down out of the screen.
	/// </summary>
	static T PPopup<T>(Transform root, bool active, bool useOverlay) where T : TPBehavior
	{
		// The object's name is the class name, and it starts active or inactive as asked.
		GameObject go = PChild(root, typeof(T).Name, active);
		T popup = go.AddComponent<T>();
		UITweener tweener;
		// Scaling popups start at scale 0; the others are moved to y = -720 and slide from there.
		if (popup is ScalingPopup)
		{
			tweener = PScaleIn(go);
		}
		else
		{
			TweenPosition slide = PTween<TweenPosition>(go);
			slide.from = go.transform.localPosition = new Vector3(0f, -720f, 0f);
			tweener = slide;
		}
		// Both tween kinds get the same duration.
		tweener.duration = __POPUP_TWEEN;
		// The main tweener and the overlay flag are written to the popup's fields by name.
		popup.Set("_mainTweener", tweener).Set("UseOverlay", useOverlay);
		return popup;
	}

	/// <summary>A tween waiting for its Play, as the scene's tweens were.</summary>
	static T PTween<T>(GameObject go) where T : UITweener
	{
		// An existing tween of the same type on the object is reused; otherwise one is added.
		T tweener = go.GetComponent<T>() ?? go.AddComponent<T>();
		// Disabled so it only runs when played.
		tweener.enabled = false;
		return tweener;
	}

	static TweenScale PScaleIn(GameObject go)
	{
		TweenScale tweener = PTween<TweenScale>(go);
		// Both the tween's start and the current scale are set to zero, so the object is invisible
		// until the tween plays.
		tweener.from = go.transform.localScale = Vector3.zero;
		return tweener;
	}

	static TweenAlpha PFadeIn(GameObject go)
	{
		TweenAlpha tweener = PTween<TweenAlpha>(go);
		// Only the start alpha is set here; the object's current alpha is left as it is.
		tweener.from = 0f;
		return tweener;
	}

	/// <summary>An item model asset (what the popup's prefab field held), instantiated by the popup.</summary>
	static GameObject PPrefab(string name, System.Func<GameObject> build)
	{
		// The same path is used for registering the builder and for loading it back, and the
		// registration comes first.
		string path = "Prefabs/Interface/Popups/" + name;
		Engine.RegisterPrefab(path, build);
		return Resources.Load<GameObject>(path);
	}

	static UIGrid PScrollGrid(Transform parent, out UIScrollView scrollView)
	{
		// The scroll view is named ScrollView and holds a child grid named Grid.
		scrollView = PChild(parent, "ScrollView").AddComponent<UIScrollView>();
		return PChild(scrollView.transform, "Grid").AddComponent<UIGrid>();
	}

	/// <summary>Two pages side by side in a sliding container.</summary>
	static TweenPosition PPages(Transform parent, out GameObject defaultPage, out GameObject skillsPage)
	{
		GameObject pages = PChild(parent, "Pages");
		defaultPage = PChild(pages.transform, "DefaultPage");
		skillsPage = PChild(pages.transform, "SkillsPage");
		// The skills page sits 1280 units right of the default page; the returned tween moves the
		// shared container between them.
		skillsPage.transform.localPosition = new Vector3(1280f, 0f, 0f);
		return PTween<TweenPosition>(pages);
	}

	static UIToggle PTab(Transform parent, string name, GameObject page, System.Action<GameObject> goToPage)
	{
		UIToggle tab = PChild(parent, name).AddComponent<UIToggle>();
		// Group 3 covers the tabs of both the sheet and the overview.
		tab.group = 3;
		// The page change only happens when this tab turns on, so turning off the other tab does
		// not call goToPage.
		tab.onChange.Add(new EventDelegate(() => { if (tab.value) goToPage(page); }));
		return tab;
	}

	static CharacterStateGauge PStateGauge(Transform parent, string stateId)
	{
		// The gauge object is named after the state id, which is also stored on the gauge.
		CharacterStateGauge gauge = PChild(parent, stateId).AddComponent<CharacterStateGauge>();
		gauge.StateId = stateId;
		gauge.Set("_gauge", gauge.gameObject.AddComponent<UIProgressBar>()).Set("_valueLbl", PLabel(gauge.transform, "Value"));
		return gauge;
	}

	static CharacterSkillGauge PSkillGauge(Transform parent, string skillId, bool withSkillPointBtn)
	{
		CharacterSkillGauge gauge = PChild(parent, skillId).AddComponent<CharacterSkillGauge>();
		// Each gauge gets a fresh DataSkill instance whose name is set to the skill id.
		gauge.Skill = ScriptableObject.CreateInstance<DataSkill>();
		gauge.Skill.name = skillId;
		gauge.ColorsForValues = _popupsValueColors;
		gauge.Gauge = gauge.gameObject.AddComponent<UIProgressBar>();
		gauge.SkillNameLbl = PLabel(gauge.transform, "Name");
		gauge.SkillValueLbl = PLabel(gauge.transform, "Value");
		gauge.SkillModifiedValueLbl = PLabel(gauge.transform, "ModifiedValue");
		if (withSkillPointBtn)
			gauge.DistributeSkillPointBtn = PBtn(gauge.transform, "SkillPointBtn", gauge, "OnSkillPointDistributionBtnClicked");
		return gauge;
	}

	static CharacterTraitDisplay PTraitDisplay(Transform parent, string name)
	{
		CharacterTraitDisplay trait = PChild(parent, name).AddComponent<CharacterTraitDisplay>();
		trait.Set("_bgSprt", trait.gameObject.AddComponent<UISprite>()).Set("_nameLbl", PLabel(trait.transform, "Name"));
		return trait;
	}

	static Notification PNotification(Transform parent, string name)
	{
		Notification notif = PChild(parent, name).AddComponent<Notification>();
		notif.Set("_valueLbl", PLabel(notif.transform, "Value"));
		return notif;
	}

	static ItemStock PItemStock(Transform parent, string itemId)
	{
		ItemStock stock = PChild(parent, "ItemStock").AddComponent<ItemStock>();
		// Fields are set by name; the item id is fixed at build time.
		stock.Set("ItemSprite", PSprite(stock.transform, "Sprite")).Set("QuantityLbl", PLabel(stock.transform, "Quantity")).Set("_assignedItemId", itemId);
		return stock;
	}

	static FoodSlot PFoodSlot(Transform parent, string itemId)
	{
		// Example: "Rotten Food" becomes the object name "RottenFood" while _assignedItemId stays
		// "Rotten Food".
		FoodSlot slot = PChild(parent, itemId.Replace(" ", "")).AddComponent<FoodSlot>();
		slot.ItemSprite = PSprite(slot.transform, "Sprite");
		slot.QuantityLbl = PLabel(slot.transform, "Quantity");
		// _negativeIfZero is true for every food slot.
		slot.Set("_negativeIfZero", true).Set("_assignedItemId", itemId).Set("_btn", slot.gameObject.AddComponent<UIButton>());
		return slot;
	}

	static EventChoiceButton PChoiceBtn(Transform parent, string name)
	{
		EventChoiceButton btn = PChild(parent, name).AddComponent<EventChoiceButton>();
		// The success badge is its own object holding the Odds label, which is coloured from the
		// shared table.
		GameObject badge = PChild(btn.transform, "SuccessBadge");
		btn.Set("_titleLbl", PLabel(btn.transform, "Title")).Set("_successBadge", badge)
			.Set("_successLbl", PLabel(badge.transform, "Odds")).Set("_successLblColorTable", _popupsValueColors);
		return btn;
	}

	/// <summary>
	/// The event's skill check: the "Play" trigger runs its clip, which shows the result halfway and
	/// ends in Finish.
	/// </summary>
	static StealthSkillCheck PStealthSkillCheck(Transform parent)
	{
		StealthSkillCheck check = PChild(parent, "SkillCheck").AddComponent<StealthSkillCheck>();
		check.Set("_successLblColorTable", _popupsValueColors).Set("_skillCheckLbl", PLabel(check.transform, "Text"))
			.Set("_successLblGO", PLabel(check.transform, "Success", Constants.__LOC_SUCCESS_CAPS, false)).Set("_failLblGO", PLabel(check.transform, "Fail", Constants.__LOC_FAIL_CAPS, false));
		// States: Idle; Play, which lasts 2 and then calls Finish and returns to Idle; and a
		// transition from any state on the "Play" trigger. Events fire at 0 (swipe sound), 0.5
		// (click sound), and twice at 1 (labels, then result sound).
		check.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController()
			.AddState("Idle").AddState("Play", 2f, "Finish", "Idle").AddTransition(null, "Play", "Play")
			.AddEvent("Play", 0f, "PlaySkillcheckSwipeSound").AddEvent("Play", 0.5f, "PlaySkillcheckClickSound")
			.AddEvent("Play", 1f, "SetSuccessFailLabels").AddEvent("Play", 1f, "PlaySkillcheckResultSound");
		return check;
	}
	#endregion
}
