/*
 * Shows the water supplies popup: the remaining supply, the fruit stock, the range of water that
 * converting fruit yields, and a convert button that is enabled only while fruit is in the
 * inventory. Opening the popup resets the conversion flag and disables manual camera scrolling.
 * Closing it restores scrolling and, during the TUTO_WATER quest, validates the quest if the
 * player converted fruit or has none left.
 */
using UnityEngine;

public class WaterSuppliesPopup : ScalingPopup
{
	#region Fields
	
	#region Editor
	
	[SerializeField] protected UILabel _remainingSuppliesLbl = null;
	[SerializeField] protected ItemStock _convertionItemStock = null;
	[SerializeField] protected UILabel _convertionResultLbl = null;

	[SerializeField] protected UIButton _convertionBtn = null;
	
	#endregion // Editor
	
	private bool _didConvert = false;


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

	public void SetContent()
	{
		_remainingSuppliesLbl.text = TPSingleton<WaterSupplies>.Get().Value.ToString();

		_convertionItemStock.RefreshContent();

		// Both ends of the conversion range are rounded to ints and passed as the two arguments of
		// the localized message.
		_convertionResultLbl.text = Localization.Format("WaterSuppliesConvertionResult",Mathf.RoundToInt(DataLookup.__CONVERT_FRUITS_INTO_WATER_RANGE.x), Mathf.RoundToInt(DataLookup.__CONVERT_FRUITS_INTO_WATER_RANGE.y));

		_convertionBtn.isEnabled = TPSingleton<Inventory>.Get().IsItemInInventory("Fruit");
	}

	public override void OnPopupDisplay()
	{
		base.OnPopupDisplay();
		_didConvert = false;

		TPSingleton<ParallaxScrollingCam>.Get().EnableManualScrolling(false);
		
		SetContent();
	}
	
	
	public override void OnPopupHide()
	{
		base.OnPopupHide();

		TPSingleton<ParallaxScrollingCam>.Get().EnableManualScrolling(true);

		if (TPSingleton<QuestManager>.Get()._CurrentQuestId == "TUTO_WATER")
		{
			// Either a conversion during this opening or an empty fruit stock completes the
			// tutorial step.
			if (_didConvert || TPSingleton<Inventory>.Get().GetItemQuantity("Fruit") == 0)
			{
				TPSingleton<QuestManager>.Get().ValidateCurrentQuestFlag(false);
			}
		}
	}

	public void ConvertFruitIntoWater()
	{
		// The effects in the CAMP_Fruit list are applied with a null first argument. SetContent
		// then refreshes the supply, the stock and the button state.
		CActionEffect.ApplyEffectsList(null, "CAMP_Fruit");
		SetContent();

		_didConvert = true;
	}
	
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
