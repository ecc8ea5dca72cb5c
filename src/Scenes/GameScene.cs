/*
 * Builds the whole Game scene in code, with no scene file: RegisterPrefabs sets up the prefab
 * factories, then Build creates each object and hands it to its owner. The owners are Logic,
 * DayManager, SoundManager, EffectsLog, QuestManager and the other managers. They get it either
 * through public fields or through Set with a field name, and Set returns its target, so calls
 * chain. Build's order matters: Logic comes first, the music sources before the SoundManager, and
 * BuildPopups before the HUD buttons that read the popups off Logic. The helpers below make named
 * GameObjects, parented without moving them, and attach a component.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Game scene: Logic and the managers, the world camera (parallax scrolling, day-time filter,
/// blur, fire mask, sky), the rooms container and the UI root with its camera, the HUD, the
/// outside-camp result display and the loading overlays. The popups come from BuildPopups
/// (GameScenePopups.cs); the rooms (the camp and its entities), the characters and the faces are
/// GamePrefabs' prefabs.
/// </summary>
public static partial class GameScene
{
	#region Data
	/// <summary>
	/// The same constant keys the factory registered in RegisterPrefabs and the Resources.Load in
	/// Build's highlighter section, so the two always agree.
	/// </summary>
	const string __CAMP_ENTITY_LBL_PATH = "Prefabs/Interface/CampEntityLbl";

	// Every flag the data and the code name; only "gather nothing" is set at start.
	static readonly string[] __FLAGS = {
		Constants.__GAMEFLAG__FIRECAMP, Constants.__GAMEFLAG_SLEEPINGAREA, Constants.__GAMEFLAG_GATHERINGTOOLS, Constants.__GAMEFLAG_HARVESTINGTOOLS,
		Constants.__GAMEFLAG_FISHINGROD, Constants.__GAMEFLAG_COOKINGPOT, Constants.__GAMEFLAG_HUNTINGBOW, Constants.__GAMEFLAG_MEATDRYER,
		Constants.__GAMEFLAG_INFIRMARY, "Radio", Constants.__GAMEFLAG__RESEARCH_COMPLETE,
		Constants.__GAMEFLAG__GATHER_NOTHING, Constants.__GAMEFLAG__GATHER_WOOD, Constants.__GAMEFLAG__GATHER_STONE, Constants.__GAMEFLAG__GATHER_ROPE,
		Constants.__GAMEFLAG__GATHER_MEDICINALPLANTS, Constants.__GAMEFLAG__GATHER_ALL,
		"ALEJANDRO-WINTERS_6", "ALEJANDRO-JULIA_5", "JULIA_SPY_JACOB_3", "JULIA_SPY_BOB_3", "PeedOnCairn" };

	/// <summary>
	/// Handed to Logic as a whole array by the field name "_newGameLoadingMessages".
	/// </summary>
	static readonly string[] __NEW_GAME_LOADING_MESSAGES = { "Loading_NewGame_1", "Loading_NewGame_2", "Loading_NewGame_3", "Loading_NewGame_4" };
	/// <summary>
	/// Each name is both a sprite child of OutsideCamp and an entry of the MonsterAnim array
	/// EffectsLog receives, in this order.
	/// </summary>
	static readonly string[] __MONSTERS = { "Snake", "Panther" };
	/// <summary>
	/// Gives SpotBtn0 to SpotBtn4, each told its own index 0 to 4.
	/// </summary>
	const int __NB_SCROLL_SPOTS = 5;
	/// <summary>
	/// StartMusic is also the clip loaded on the new-game source itself; the rotation gets both
	/// clips in this order.
	/// </summary>
	static readonly string[] __START_MUSICS = { "StartMusic", "StartMusic2" };
	/// <summary>
	/// Each name is both the clip path under Sounds/ and, with an underscore and a lowercase first
	/// letter, the SoundManager field it fills.
	/// </summary>
	static readonly string[] __SFX = {
		"CharacterDragSfx", "CharacterDropSfx", "CharacterDropFailSfx", "CharacterDeadSfx", "EntityHoverSfx", "EatFoodSfx", "PopupSwipeSfx",
		"GaugeTickSfx", "DleGiveItemSfx", "DleFloatingTextSfx", "DleLevelUpSfx", "DleNewRoomSfx", "FightSfx", "FightHitSfx", "FightSignSfx",
		"SkillcheckSuccessSfx", "SkillcheckFailSfx", "SkillcheckClickSfx", "SkillcheckSwipeSfx", "CamSwipeInSfx", "CamSwipeOutSfx",
		"CraftedEntityAppearSfx", "GetDrunkSfx" };
	#endregion

	public static void RegisterPrefabs()
	{
		// GamePrefabs' factories are registered before the label factory.
		GamePrefabs.Register();
		// The name label each camp entity adds above itself.
		Engine.RegisterPrefab(__CAMP_ENTITY_LBL_PATH, () => {
			// The factory makes a fresh object on each call, on the UI layer, with a label and a
			// FollowEntity.
			GameObject go = new GameObject("CampEntityLbl");
			go.layer = LayerMask.NameToLayer("UI");
			go.AddComponent<UILabel>();
			go.AddComponent<FollowEntity>();
			return go;
		});
	}

	public static void Build()
	{
		// First, so its Awake initializes HOTween and Dialoguer before the others wake.
		Logic logic = Go(null, "Logic").AddComponent<Logic>();
		logic.StartDialogue = DialoguerDialogues.Intro;
		logic.LevelFile = Resources.Load<TextAsset>("Level");
		// ConvertAll keeps CharacterNames' order, the same order the party slots use below; a name
		// with no prefab gives a null entry.
		logic.Characters = System.Array.ConvertAll(GamePrefabs.CharacterNames, n => Resources.Load<GameObject>("Prefabs/Characters/" + n));
		logic.Set("_newGameLoadingMessages", __NEW_GAME_LOADING_MESSAGES);
		logic.RoomsContainerTR = Go(null, "Rooms").transform;

		#region Managers
		GameObject managers = Go(null, "Managers");
		// Manager names each child after its type, so this object is "GameFlags" under Managers.
		Manager<GameFlags>(managers).Flags = System.Array.ConvertAll(__FLAGS, n => new GameFlag() { Name = n, ValueOnStart = n == Constants.__GAMEFLAG__GATHER_NOTHING });
		Manager<LevelData>(managers);
		Manager<SaveManager>(managers);
		Manager<Inventory>(managers);
		WaterSupplies water = Manager<WaterSupplies>(managers);
		Manager<Crafting>(managers);
		QuestManager quests = Manager<QuestManager>(managers);
		EffectsLog effects = Manager<EffectsLog>(managers);
		Manager<DisplayManager>(managers);
		Manager<CampEntitiesSlotsManager>(managers);
		Manager<CharacterDragAndDropTablet>(managers);
		Manager<GooglePlayAchievements>(managers);
		Manager<UnityAnalyticsIntegration>(managers);
		DayManager day = Manager<DayManager>(managers);

		// Music sources: 0 day, 1 night, 2 the new game's start, whose rotation goes on to its next
		// track once the intro dialogue is over. Made before the SoundManager, so that they are awake
		// when its Awake starts the music.
		GameObject musicsGO = Go(managers, "Musics");
		AudioSource[] sources = new AudioSource[3];
		string[] musics = { "DayMusic", "NightMusic", "StartMusic" };
		for (int i = 0; i < musics.Length; i++)
		{
			AudioSource source = sources[i] = Go(musicsGO, musics[i]).AddComponent<AudioSource>();
			source.clip = Resources.Load<AudioClip>("Musics/" + musics[i]);
			source.loop = true;
		}
		// The rotation sits on the new-game source picked by Constants.__MUSIC_INDEX_NEW_GAME, so
		// the constant has to match that source's place in the array.
		sources[Constants.__MUSIC_INDEX_NEW_GAME].gameObject.AddComponent<BgMusicRotation>().MusicClips = System.Array.ConvertAll(__START_MUSICS, n => Resources.Load<AudioClip>("Musics/" + n));
		SoundManager sound = Manager<SoundManager>(managers);
		sound.MusicAudioSources = sources;
		// The day source is the current one at start.
		sound.MusicAudioSource = sources[Constants.__MUSIC_INDEX_DAY];
		// Each sound effect plays its clip, named after the field.
		foreach (string sfx in __SFX)
		{
			// All the effect players sit on the SoundManager's own object, one UIPlaySound per
			// name.
			UIPlaySound play = sound.gameObject.AddComponent<UIPlaySound>();
			play.audioClip = Resources.Load<AudioClip>("Sounds/" + sfx);
			// For example "CharacterDragSfx" fills "_characterDragSfx" with the player of
			// Sounds/CharacterDragSfx.
			sound.Set("_" + char.ToLowerInvariant(sfx[0]) + sfx.Substring(1), play);
		}

		// Lit at night by the fire: the characters' renderers are added to it then.
		FlickerAnim flicker = Go(day.gameObject, "FireCampFlicker").AddComponent<FlickerAnim>();
		// Both ranges are pairs, lower bound then upper: delays from 0.1 to 0.6, flashes from 0.05
		// to 0.15.
		flicker.Set("_flickerDelayRange", new Vector2(0.1f, 0.6f)).Set("_flickerDurationRange", new Vector2(0.05f, 0.15f));
		// It stays off until the night's fire.
		flicker.enabled = false;
		day.FireCampFlickerAnim = flicker;
		// One sky sprite for each daytime division, Sky0 up to Sky(DAYTIME_DIVISION - 1); a
		// missing texture leaves a null entry.
		day.SkySprites = new Sprite[DayManager.DAYTIME_DIVISION];
		for (int i = 0; i < DayManager.DAYTIME_DIVISION; i++)
			day.SkySprites[i] = Resources.Load<Sprite>("Textures/Sky/Sky" + i);
		day.Set("_nightCampSfxClip", Resources.Load<AudioClip>("Sounds/NightCamp")).Set("_nightCampNoFireSfxClip", Resources.Load<AudioClip>("Sounds/NightCampNoFire"));
		#endregion

		#region World camera
		GameObject worldCam = Go(null, "WorldCamera");
		worldCam.tag = "MainCamera";
		// At z -10 the camera looks toward the sprites placed at z 0 and beyond.
		worldCam.transform.position = new Vector3(0f, 0f, -10f);
		Camera cam = worldCam.AddComponent<Camera>();
		cam.orthographic = true;
		// An orthographic size of 10 shows 20 world units from the bottom of the screen to the
		// top.
		cam.orthographicSize = 10f;
		day.DayTimeCamFilter = worldCam.AddComponent<AmplifyColorEffect>();
		Blur blur = worldCam.AddComponent<Blur>();
		// The highlighter below receives the blur switched off.
		blur.enabled = false;

		// The fire's light at night: what the mask camera sees becomes the filter's mask.
		RenderColorMaskFadeAndBlocker mask = worldCam.AddComponent<RenderColorMaskFadeAndBlocker>();
		mask.MaskCamera = Go(worldCam, "MaskCamera").AddComponent<Camera>();
		// A disabled camera is not drawn each frame by Unity on its own.
		mask.MaskCamera.enabled = false;
		// Each layer becomes its own mask bit; layer 8, for instance, gives 1 << 8 = 256.
		mask.MaskLayer = 1 << Constants.__LAYER_LUT_MASK;
		mask.MaskBlockerLayer = 1 << Constants.__LAYER_LUT_MASK_BLOCKER;
		mask.AlwaysMaskedLayer = 1 << Constants.__LAYER_LUT_MASK_FULL;
		mask.enabled = false;
		day.Set("_maskGenerator", mask);

		// The world as NGUI sees it: entities, characters (masked at night), camp slots and the camp's background.
		UICamera worldUICam = worldCam.AddComponent<UICamera>();
		// The OR of seven layer bits, so NGUI raycasts hit any of them and nothing else.
		worldUICam.eventReceiverMask = 1 << Constants.__LAYER_DEFAULT | 1 << Constants.__LAYER_ENTITY | 1 << Constants.__LAYER_ENTITY_SELECTED
			| 1 << Constants.__LAYER_CAMP_SLOTS | 1 << Constants.__LAYER_CAMP_BG | 1 << Constants.__LAYER_LUT_MASK_FULL | 1 << Constants.__LAYER_LUT_MASK_BLOCKER;
		logic.WorldCamAsUICam = worldUICam;

		// Camera effects: drunkenness and the fight's shake.
		Animator camAnimator = worldCam.AddComponent<Animator>();
		// Fight is given 0.5 and Idle after it, and the Drunk transition, driven by IsDrunk, goes
		// both ways between Drunk and Idle.
		camAnimator.runtimeAnimatorController = new RuntimeAnimatorController().AddState("Idle").AddState("Drunk").AddState("Fight", 0.5f, null, "Idle")
			.AddTransition(null, "IsDrunk", "Drunk").AddTransition("Drunk", "IsDrunk", "Idle", false).AddTransition(null, "Fight", "Fight");
		// Scrolls by drag (momentum); the parallax only follows the scroll offset.
		ParallaxScrollingCam parallax = worldCam.AddComponent<ParallaxScrollingCam>();
		parallax.ParallaxMotionType = ParallaxScrollingCam.E_ParallaxMotionType.Move;
		parallax.MoveMaxValue = Vector2.zero;
		parallax.ScrollMotionType = ParallaxScrollingCam.E_ScrollMotionType.MomentumBased;
		parallax.Set("_animator", camAnimator);

		// All three sprites are children of the camera: the sky is farthest at 100, its blend just
		// nearer at 99, and the selection overlay at 5.
		day.SkyRenderer = WorldSprite(worldCam, "Sky", 100f);
		day.SkyBlendRenderer = WorldSprite(worldCam, "SkyBlend", 99f);
		SpriteRenderer selectedOverlay = WorldSprite(worldCam, "SelectedEntityOverlay", 5f);
		Transform actorSpot = Go(worldCam, "OutsideCampCharacterSpot").transform;
		// Being 10 in front of a camera at -10, the spot lies on the world's z 0 plane, 4 units
		// under the view's center.
		actorSpot.localPosition = new Vector3(0f, -4f, 10f);
		effects.Set("_outsideCampCharacterSpotTR", actorSpot);
		#endregion

		#region UI root, camera and popups
		GameObject ui = Go(null, "UIRoot");
		ui.layer = LayerMask.NameToLayer("UI");
		logic.UIRoot = ui.AddComponent<UIRoot>();
		GameObject uiCamGO = Go(ui, "UICamera");
		uiCamGO.layer = ui.layer;
		logic.UICam = uiCamGO.AddComponent<Camera>();
		logic.UICam.orthographic = true;
		// The UI camera sees only the UI layer and gets NGUI events only from it.
		logic.UICam.cullingMask = 1 << ui.layer;
		logic.UICam.depth = 1f;
		// A depth of 1 draws it after the world camera, and clearing only the depth keeps the
		// world image under the UI.
		logic.UICam.clearFlags = CameraClearFlags.Depth;
		uiCamGO.AddComponent<UICamera>().eventReceiverMask = 1 << ui.layer;

		// The popups exist from here on, so the HUD buttons below can read them off logic.
		BuildPopups(logic, ui.transform);
		Transform uiTR = ui.transform;

		// NGUI's tooltip: what a hovered trait, skill, state or opinion (and recipe, action) tells.
		UITooltip tooltip = PChild(uiTR, "Tooltip").AddComponent<UITooltip>();
		tooltip.text = PLabel(tooltip.transform, "Text");
		// A zero alpha keeps the tooltip text invisible until NGUI shows it.
		tooltip.text.alpha = 0f;
		#endregion

		#region HUD
		Transform hud = PChild(uiTR, "HudPanel").transform;
		logic.HudPanelTR = hud;
		// Each button's target is read now, so these popups must already be set on logic.
		logic.AdvanceTimeBtn = PBtn(hud, "AdvanceTimeBtn", logic.WarningPopup, "DisplayIfNeeded");
		logic.MapBtn = PBtn(hud, "MapBtn", logic.Map, "DisplayStandardMode");
		logic.MapButtonNotif = PNotification(logic.MapBtn.transform, "Notif");
		PBtn(hud, "InventoryBtn", logic.InventoryPopup, "Display");
		PBtn(hud, "CraftingBtn", logic.CraftingPopup, "Display");
		// The lambda looks up Logic when clicked and calls Display(false) on its OverviewPopup.
		logic.OverviewBtn = PBtn(hud, "OverviewBtn", () => TPSingleton<Logic>.Get().OverviewPopup.Display(false));
		logic.OptionsBtn = PBtn(hud, "OptionsBtn", logic, "OnOptionsBtnClicked");
		logic.BackToCampBtn = PBtn(hud, "BackToCampBtn", logic, "OnClickBackToCampBtn");

		Transform dayTR = PChild(hud, "Day").transform;
		day.DayNumberLabel = Stereo(dayTR, "DayNumber");
		day.TimeOfDayLabel = Stereo(dayTR, "TimeOfDay");
		day.TimeOfDayAsIntLabel = PLabel(dayTR, "TimeOfDayAsInt");
		water.WaterSuppliesLbl = PLabel(hud, "WaterSupplies");

		SetQuestText questText = PChild(hud, "Quest").AddComponent<SetQuestText>();
		questText.Set("_questText", PLabel(questText.transform, "Text")).Set("_signQuestText", PLabel(questText.transform, "Sign"));
		quests.Set("_questText", questText);

		// The party's portraits: a click focuses the camera on the character.
		Transform party = PChild(hud, "Party").transform;
		// Slot i gets index i, so slot 0 matches the first character of CharacterNames.
		for (int i = 0; i < GamePrefabs.CharacterNames.Length; i++)
		{
			CharSlot slot = PChild(party, "CharSlot" + i).AddComponent<CharSlot>();
			slot.Set("_index", i).Set("_portraitSprt", PSprite(slot.transform, "Portrait")).Set("_nameLbl", PLabel(slot.transform, "Name"));
		}

		// Each camp entity finds its info at CampEntitiesInfo/CampEntities/<its name>.
		GameObject campHud = PChild(hud, "CampEntitiesInfo");
		GameObject campEntitiesHud = PChild(campHud.transform, "CampEntities");
		logic.Set("_campHudGO", campHud).Set("_campEntitiesOnlyHudGO", campEntitiesHud);
		// The camp template is loaded only to read its entity list; nothing of it is instantiated
		// here.
		CampRoom camp = Resources.Load<GameObject>(Constants.__PREFABPATH_ROOMS_TEMPLATES + "Room_Camp_1").GetComponent<CampRoom>();
		foreach (CampEntity entity in camp.CampEntitiesExecutionOrder)
		{
			// Each entity's info object is named after the entity itself, one per entry of
			// CampEntitiesExecutionOrder.
			AutoRefreshingHud_CampEntity info = PChild(campEntitiesHud.transform, entity.name).AddComponent<AutoRefreshingHud_CampEntity>();
			info.gameObject.AddComponent<FollowEntity>().UseHudOffsetIfCampEntity = true;
			info.Set("_actionNameLbl", PLabel(info.transform, "ActionName")).Set("_slotsHudsContainerGO", PChild(info.transform, "Slots"))
				.Set("_opinionGauge", PChild(info.transform, "Opinion").AddComponent<UIProgressBar>())
				.Set("_slotsHuds", new AutoRefreshingHud_CampEntitySlot[0]).Set("_slotsDraggedCharInfoHuds", new AutoRefreshingHud_CampEntitySlot[0]);
		}

		// The camp's scroll spots.
		logic.AutoScrollBtnsContainer = PChild(hud, "AutoScrollBtns");
		for (int i = 0; i < __NB_SCROLL_SPOTS; i++)
		{
			GoToCampRoomSpot spot = PChild(logic.AutoScrollBtnsContainer.transform, "SpotBtn" + i).AddComponent<GoToCampRoomSpot>();
			spot._spotIndex = i;
			spot._squareSpr = PSprite(spot.transform, "Square");
			// A click calls AutoScrollToSpotIndex on the spot, which holds the index set above.
			spot.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(spot, "AutoScrollToSpotIndex"));
		}

		logic.DraggedCharacterPortrait = MouseSprite(hud, "DraggedCharacterPortrait", logic.UICam);
		GameObject skipFeedback = PLabel(hud, "SkipModeFeedback").gameObject;
		// It stays hidden until skip mode shows it.
		skipFeedback.SetActive(false);
		effects.Set("_skipModeFeedbackGO", skipFeedback);
		#endregion

		#region Highlighter and labels
		EntityHighligther highlighter = PChild(uiTR, "EntityHighligther").AddComponent<EntityHighligther>();
		logic.EntityHoverHighlighter = highlighter;
		highlighter.Blur = blur;
		highlighter.SelectedEntityOverlay = selectedOverlay;
		highlighter.CampEntitiesLblGO = PChild(hud, "CampEntitiesLbls");
		highlighter.CampEntitiesLblPrefab = Resources.Load<GameObject>(__CAMP_ENTITY_LBL_PATH);
		highlighter.EntityNameLbl = PLabel(highlighter.transform, "EntityName");
		highlighter.EntityNameLbl.gameObject.AddComponent<FollowEntity>();
		UILabel slotName = PLabel(highlighter.transform, "CampSlotName");
		slotName.gameObject.AddComponent<FollowCampSlot>();
		GameObject hover = PChild(highlighter.transform, "CharacterHover");
		UIGrid hoverGrid = PChild(hover.transform, "States").AddComponent<UIGrid>();
		// One state gauge per name in __STATES, laid out by the grid.
		foreach (string state in __STATES)
			PStateGauge(hoverGrid.transform, state);
		highlighter.Set("_characterHoverContainerGO", hover).Set("_characterHoverFollowEntity", hover.AddComponent<FollowEntity>())
			.Set("_characterHoverBgSprt", hover.AddComponent<UISprite>()).Set("_characterHoverGrid", hoverGrid)
			.Set("_characterLevelUpNotifGO", PSprite(hover.transform, "LevelUpNotif").gameObject).Set("_campSlotNameLbl", slotName);
		#endregion

		#region Food sharing, faces, outside camp, overlays
		day.Set("_shareTheFoodHungerGaugesContainerTR", PChild(uiTR, "ShareTheFoodGauges").transform)
			.Set("_currentlyDraggedFoodSprite", MouseSprite(uiTR, "DraggedFood", logic.UICam));

		// The faces the dialogues and events show; each is the prefab of its id.
		DialogFacesStorage faces = PChild(uiTR, "DialogFacesStorage").AddComponent<DialogFacesStorage>();
		// The copy lets character neutral faces be added without touching GamePrefabs.FaceIds.
		List<string> faceIds = new List<string>(GamePrefabs.FaceIds);
		foreach (string name in GamePrefabs.CharacterNames)
			if (!faceIds.Contains(name + "_Neutral")) faceIds.Add(name + "_Neutral");
		foreach (string id in faceIds)
		{
			GameObject face = Resources.Load<GameObject>(Constants.__PREFABPATH_DIALOGS_FACES + id);
			// An id with no prefab under the faces path is skipped.
			if (face == null) continue;
			face = (GameObject)Object.Instantiate(face);
			// The instance is renamed to its plain id, replacing the "(Clone)" name Instantiate
			// gives.
			face.name = id;
			face.transform.SetParent(faces.transform, false);
		}

		// An action's result outside the camp: the stealth check, the attack sign, the monsters.
		Transform outside = PChild(uiTR, "OutsideCamp").transform;
		StealthSkillCheck check = PStealthSkillCheck(outside);
		// The check, the sign and the monsters all start hidden.
		check.gameObject.SetActive(false);
		MonsterAttackSignAnim sign = PSprite(outside, "MonsterAttackSign").gameObject.AddComponent<MonsterAttackSignAnim>();
		// Sign is given 1.5 and Idle after it, with its two sound events at 0 and 0.5.
		sign.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController().AddState("Idle").AddState("Sign", 1.5f, "Finish", "Idle")
			.AddTransition(null, "Play", "Sign").AddEvent("Sign", 0f, "PlaySwipeSfx").AddEvent("Sign", 0.5f, "PlayFightSignSfx");
		sign.gameObject.SetActive(false);
		MonsterAnim[] monsters = new MonsterAnim[__MONSTERS.Length];
		for (int i = 0; i < __MONSTERS.Length; i++)
		{
			monsters[i] = PSprite(outside, __MONSTERS[i]).gameObject.AddComponent<MonsterAnim>();
			// Attack is given 2 and its events at 0.3 and 1.
			monsters[i].GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController().AddState("Idle").AddState("Attack", 2f, "Finish")
				.AddTransition(null, "Test", "Attack").AddEvent("Attack", 0.3f, "PlayFightSfx").AddEvent("Attack", 1f, "PlayFightHitSfx");
			monsters[i].gameObject.SetActive(false);
		}
		// EffectsLog receives the monsters in __MONSTERS' order.
		effects.Set("_stealthSkillCheck", check).Set("_monsterAttackSign", sign).Set("_monsterAnims", monsters);

		// Shown while loading, and over the start of a new game until the first dialogue.
		GameObject initOverlay = PSprite(uiTR, "InitOverlay").gameObject;
		// The loading label is a child of the init overlay, and the transition overlay is a
		// separate sprite under the UI root.
		logic.Set("_initOverlayGO", initOverlay).Set("_newGameLoadingMessageLbl", PLabel(initOverlay.transform, "LoadingMessage"))
			.Set("_newGameTransitionOverlayGO", PSprite(uiTR, "NewGameTransitionOverlay").gameObject);
		#endregion
	}

	#region Helpers
	/// <summary>
	/// With a null parent the object stays at the scene's root; passing false to SetParent keeps
	/// its local values as they are.
	/// </summary>
	static GameObject Go(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>
	/// The object takes its type's name, so each manager type can appear here once under a distinct
	/// name.
	/// </summary>
	static T Manager<T>(GameObject managers) where T : Component
	{
		return Go(managers, typeof(T).Name).AddComponent<T>();
	}

	/// <summary>
	/// Only z is set, as a local offset in front of the parent.
	/// </summary>
	static SpriteRenderer WorldSprite(GameObject parent, string name, float z)
	{
		SpriteRenderer r = Go(parent, name).AddComponent<SpriteRenderer>();
		r.transform.localPosition = new Vector3(0f, 0f, z);
		return r;
	}

	/// <summary>
	/// The stereoscopic label's array holds just the one label it sits on.
	/// </summary>
	static StereoscopicLabel Stereo(Transform parent, string name)
	{
		UILabel label = PLabel(parent, name);
		StereoscopicLabel stereo = label.gameObject.AddComponent<StereoscopicLabel>();
		stereo.Lbls = new UILabel[] { label };
		return stereo;
	}

	/// <summary>A sprite following the pointer; it hides itself until shown.</summary>
	static UISprite MouseSprite(Transform parent, string name, Camera uiCam)
	{
		UISprite sprite = PSprite(parent, name);
		// The camera is set through the field name "uiCam", which has no underscore.
		sprite.gameObject.AddComponent<FollowMouse>().Set("uiCam", uiCam);
		return sprite;
	}
	#endregion
}
