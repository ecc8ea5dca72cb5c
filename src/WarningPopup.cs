/*
 * Decides, when time is about to advance, whether to show a warning popup or let the day go on.
 * DisplayIfNeeded first checks the TUTO_NEXT and TUTO_NIGHT tutorial steps, and an unmet step
 * produces a blocking message with Continue disabled. Otherwise it gathers warnings about water,
 * fire intensity, idle camp stations and characters with unspent skill points into one text. If
 * any text results, the popup is displayed; if not, DayManager.AdvanceTimeCallback is called
 * directly. The first character with unspent points is kept so that the character-sheet button can
 * open that character's sheet.
 */
using UnityEngine;

public class WarningPopup : ScalingPopup
{
	#region Fields

	#region Editor

	[SerializeField] protected string _noRecipeText = null;
	[SerializeField] protected string _recipeNotCraftableText = null;
	[SerializeField] protected string _noResourceText = null;
	[SerializeField] protected string _noCookingText = null;
	[SerializeField] protected string _noDryingText = null;
	[SerializeField] protected string _undistributedSkillpointsText = null;
	[SerializeField] protected string _fireIntensityText = null;
	[SerializeField] protected string _waterSuppliesText = null;
	[SerializeField] protected string _tutoNextText = null;
	[SerializeField] protected string _tutoNightText = null;
	[Space(10f)]

	[SerializeField] protected UILabel _textLbl = null;
	[SerializeField] protected UIScrollView _textScrollView = null;
	[Space(10f)]
	
	[SerializeField] protected UIButton _continueBtn = null;
	[SerializeField] protected UIButton _charSheetBtn = null;
	[SerializeField] protected UIPlaySound _warningSfx = null;

	#endregion // Editor
	/// <summary>
	/// Reset on each DisplayIfNeeded call, then set to the first living character found with points
	/// to distribute.
	/// </summary>
	protected CharacterEntity _firstCharWithUndistributedSkillpoints = null;


	#region Debug

	[System.Serializable]
	public class EndOfDayPopupDebug
	{}

	public EndOfDayPopupDebug CustomDebug = null;

	#endregion // Debug

	#endregion // Fields

	#region MonoBehaviour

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

	#endregion // MonoBehaviour


	public void DisplayIfNeeded()
	{
		// Each warning is built in its own variable and the pieces are joined in a fixed order.
		// Null pieces format as empty strings.
		string text = string.Empty;
		string actualFireIntensityText = null;

		string actualNoResourceText = null;
		string actualNoCookingText = null;
		string actualNoDryingText = null;
		string actualNoRecipeText = null;
		string actualWaterSuppliesText = null;

		_firstCharWithUndistributedSkillpoints = null;
		string undistributedSkillpointsText = null;

		// True only when a tutorial step blocks progress. It then skips every other warning and
		// disables Continue.
		bool displayWarning = false;
		if (TPSingleton<QuestManager>.Get()._CurrentQuestId == "TUTO_NEXT")
		{
			CampEntity campEntity = TPSingleton<Logic>.Get().CampRoom.GetCampEntity("PlaneEntity");
			// Each station needs an assigned character for the step to count (the five survivors
			// could not fill plane 1, library 2, jungle 3 and workshop 2 at once).
			bool planeDone = campEntity != null && campEntity._AssignedCharacters.Count >= 1;
			campEntity = TPSingleton<Logic>.Get().CampRoom.GetCampEntity("LibraryEntity");
			bool libraryDone = campEntity != null && campEntity._AssignedCharacters.Count >= 1;
			campEntity = TPSingleton<Logic>.Get().CampRoom.GetCampEntity("JungleEntity");
			bool jungleDone = campEntity != null && campEntity._AssignedCharacters.Count >= 1;
			campEntity = TPSingleton<Logic>.Get().CampRoom.GetCampEntity("WorkshopEntity");
			bool workshopDone = campEntity != null && campEntity._AssignedCharacters.Count >= 1;
			// -1 means Crafting has no recipe selected.
			bool craftingDone = TPSingleton<Crafting>.Get().CurrentlySelectedCraftableElementIndex != -1;
			if (!planeDone || !libraryDone || !jungleDone || !workshopDone || !craftingDone)
			{
				text = string.Format("{0}\n\n", Localization.Get(_tutoNextText));
				displayWarning = true;
			}
		}
		else if (TPSingleton<QuestManager>.Get()._CurrentQuestId == "TUTO_NIGHT")
		{
			CampEntity campEntity = TPSingleton<Logic>.Get().CampRoom.GetCampEntity("FireCampEntity");
			// The night step needs at least two characters at the fire camp.
			bool fireCampDone = campEntity != null && campEntity._AssignedCharacters.Count >= 2;
			if (!fireCampDone)
			{
				text = string.Format("{0}\n\n", Localization.Get(_tutoNightText));
				displayWarning = true;
			}
		}
		if (!displayWarning)
		{
			// Water Supplies.
			if (TPSingleton<WaterSupplies>.Get()._IsUnderCriticalThreshold)
			{
				actualWaterSuppliesText = string.Format("{0}\n\n", Localization.Get(_waterSuppliesText));
			}
			
			// Fire Intensity.
			if (TPSingleton<GameFlags>.Get().GetFlag("FireCamp").value)
			{
				FireCampEntity fireCamp = TPSingleton<Logic>.Get().CampRoom.GetCampEntity("FireCampEntity") as FireCampEntity;
				// Checked only once the FireCamp flag is set. The as cast yields null if the
				// entity is not a FireCampEntity.
				if (fireCamp != null && fireCamp.Intensity <= DataLookup.__FIRE_INTENSITY_CRITICAL_THRESHOLD)
				{
					actualFireIntensityText = string.Format("{0}\n\n", Localization.Get(_fireIntensityText));
				}
			}

			// Warnings from Workshop.
			CampEntity ent = TPSingleton<Logic>.Get().CampRoom.GetCampEntity("WorkshopEntity");
			if (ent != null && ent._HasAssignedCharacters)
			{
				// No recipe has been selected.
				if (!ent._NeedsToExecuteAction)
				{
					actualNoRecipeText = string.Format("{0}\n\n", Localization.Get(_noRecipeText));
				}
				// Currently selected recipe cannot be crafted.
				else if (!TPSingleton<Crafting>.Get()._IsCurrentlySelectedRecipeCraftable)
				{
					// Building this warning also clears the uncraftable selection in Crafting.
					TPSingleton<Crafting>.Get().CurrentlySelectedCraftableElementIndex = -1;
					actualNoRecipeText = string.Format("{0}\n\n", Localization.Get(_recipeNotCraftableText));
				}
			}

			// Warning from Gathering Tools.
			ent = TPSingleton<Logic>.Get().CampRoom.GetCampEntity("GatheringToolsEntity");
			if (ent != null && ent._HasAssignedCharacters && !ent._NeedsToExecuteAction)
			{
				actualNoResourceText = string.Format("{0}\n\n", Localization.Get(_noResourceText));
			}

			// Warnings from Cooking Pot.
			ent = TPSingleton<Logic>.Get().CampRoom.GetCampEntity("CookingPotEntity");
			if (ent != null && ent._HasAssignedCharacters && !ent._NeedsToExecuteAction)
			{
				actualNoCookingText = string.Format("{0}\n\n", Localization.Get(_noCookingText));
			}

			// Warnings from Meat Dryer.
			ent = TPSingleton<Logic>.Get().CampRoom.GetCampEntity("MeatDryerEntity");
			if (ent != null && ent._HasAssignedCharacters && !ent._NeedsToExecuteAction)
			{
				actualNoDryingText = string.Format("{0}\n\n", Localization.Get(_noDryingText));
			}

			bool firstFound = false;
			for (int i = 0; i < CharacterEntity.__Characters.Count; ++i)
			{
				if (CharacterEntity.__Characters[i] != null && !CharacterEntity.__Characters[i]._IsDead && CharacterEntity.__Characters[i]._SkillPointsToDistribute > 0)
				{
					// The first match gives the label, a colon, a space and the name in NGUI red
					// markup, [FF0000]name[-]. Each later match appends a comma, a space and the
					// next red name. The result then ends with a period.
					undistributedSkillpointsText = string.Format("{0}{1} {2}{3}{4}", firstFound ? undistributedSkillpointsText : Localization.Get(_undistributedSkillpointsText), firstFound ? ",":":", "[FF0000]", CharacterEntity.__Characters[i]._Name, "[-]");
					firstFound = true;
					if (_firstCharWithUndistributedSkillpoints == null)
					{
						_firstCharWithUndistributedSkillpoints = CharacterEntity.__Characters[i];
					}
				}
			}
			if (!string.IsNullOrEmpty (undistributedSkillpointsText))
			{
				undistributedSkillpointsText = string.Format("{0}.", undistributedSkillpointsText);
			}

			// The popup order is water, fire, workshop, gathering, cooking, drying, then skill
			// points.
			text = string.Format("{0}{1}{2}{3}{4}{5}{6}", actualWaterSuppliesText, actualFireIntensityText, actualNoRecipeText, actualNoResourceText, actualNoCookingText, actualNoDryingText, undistributedSkillpointsText);
			
			// The character-sheet button shows only when there is a skill point warning to act on.
			_charSheetBtn.gameObject.SetActive(!string.IsNullOrEmpty(undistributedSkillpointsText));
		}
		else
		{
			_charSheetBtn.gameObject.SetActive(false);
		}

		if (!string.IsNullOrEmpty(text))
		{
			_textLbl.text = text;
			// Continue is disabled for a tutorial warning and enabled for every other warning.
			_continueBtn.isEnabled = !displayWarning;
			
			Display();
		}
		else
		{
			// With no warning, time advances at once and the popup is not shown.
			TPSingleton<DayManager>.Get().AdvanceTimeCallback();
		}
	}


	public override void OnPopupDisplay()
	{
		base.OnPopupDisplay();

		// Manual camera scrolling is off while the popup is open and is turned back on in
		// OnPopupHide.
		TPSingleton<ParallaxScrollingCam>.Get().EnableManualScrolling(false);
		_textScrollView.ResetPosition();

		if (_warningSfx != null)
		{
			_warningSfx.Play();
		}
	}


	public override void OnPopupHide()
	{
		base.OnPopupHide();

		TPSingleton<ParallaxScrollingCam>.Get().EnableManualScrolling(true);
	}


	public override void OnPopupHidden()
	{
		base.OnPopupHidden();
	}


	public void OnClickCharSheetBtn()
	{
		// This popup is hidden before the character sheet opens on the first character found with
		// unspent points.
		Hide();
		TPSingleton<Logic>.Get().CharacterSheetPopup.Display(_firstCharWithUndistributedSkillpoints, true);
	}
	

	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
