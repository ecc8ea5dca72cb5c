using UnityEngine;

public class WaterSupplies : TPSingleton<WaterSupplies>
{
    #region Variables

    /* ------------------------------------------
    VARIABLES
    ------------------------------------------ */

    //These variables can be accessed from others scripts:
    //----------------------
    // PUBLIC /
    //------------
    public UILabel WaterSuppliesLbl;

    public int StartingSupplies = 50;

    private int _value = -1;
    public int Value
    {
        get
        {
            return _value;
        }

        set
        {
            // Held as a float so the offset computed below is a float, which is why it is rounded
            // back to an int for the dynamic log entry.
            float prevValue = _value;

            // -1 is the floor and means the game is over, so any larger loss still ends at -1. For
            // example, 3 minus 10 is stored as -1 and logged as an offset of -4.
            _value = Mathf.Max(value, -1);

            var offset = _value - prevValue;
            // The critical check reads the value just stored. Every assignment is logged, even one
            // with an offset of 0.
            TPSingleton<EffectsLog>.Get().AddEntry(Localization.Format("LOG_WaterSuppliesOffset", ((offset >= 0) ? "+" : string.Empty), offset, _value, (_IsUnderCriticalThreshold ? "[FF0000]" : "[9E393A]"), ("[9E393A]")));
            TPSingleton<EffectsLog>.Get().AddDynamicLogEntry(new DLE_WaterSuppliesOffset(null, (int)Mathf.Round(offset)));

            //Update UI
            OnLocalize();

            //GAME OVER
            if (_value == -1)
            {
                // Runs on every assignment that leaves the value at -1, including a repeated one
                // or a Load of -1.
                TPSingleton<EffectsLog>.Get().AddEntry(string.Format("[b]{0}{2}{1}[/b]", "[FF0000]", "[9E393A]", Localization.Get("LOG_NoMoreWater")));
                TPSingleton<Logic>.Get().GameIsOver = true;
            }
        }
    }

    public bool _IsUnderCriticalThreshold
    {
        get
        {
            if (!TPSingleton<Logic>.Get()._IsInited)
                return false;

            // Critical means fewer than 2 units per living character: with 4 alive, anything below
            // 8. It is always false until Logic is inited.
            return Value < 2 * CharacterEntity.__NbCharactersAlive;
        }
    }

    #endregion



    #region Debug class


    /// <summary>
    /// This class is used to separate the water supplies' debug variables from the others (in the inspector)
    /// </summary>
    [System.Serializable]
    public class WaterSuppliesDebug
    {
        public int SuppliesToAdd = 1;

        #region Constructors

        /* ------------------------------------------
        CONSTRUCTORS
        ------------------------------------------ */

		public WaterSuppliesDebug()
		{
		
		}

		#endregion
    }
	#endregion
	
    public WaterSuppliesDebug CustomDebug;

    #region Functions

    /* ------------------------------------------
    FUNCTIONS
    ------------------------------------------ */

    protected override void Awake()
    {
        // Pre-Register the singleton with TPSingleton
        base.Awake();
    }

    /// <summary>
    /// Use this for initialization.
    /// </summary>
	protected override void Start()
	{
        base.Start();

        // -1 is also the initial value, so it is only replaced here when nothing (such as Load)
        // has set a value before Start. A value at -1 from game over would be reset too.
        if (Value == -1)
        {
            Value = StartingSupplies;
        }
	}

	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	protected override void Update()
	{
        base.Update();
	}

    // Also sent on a language change, so the label follows it.
    private void OnLocalize()
    {
        if (WaterSuppliesLbl != null)
        {
            WaterSuppliesLbl.text = string.Format("{0}: {1}", Localization.Get(Constants.__LOC_WATER_SUPPLIES), _value);
        }
    }

	/// <summary>
	/// This function is called when the object becomes enabled and active.
	/// </summary>
	protected override void OnEnable()
	{
        base.OnEnable();
	}

	/// <summary>
	/// This function is called when the behaviour becomes disabled.
	/// </summary>
	protected override void OnDisable()
	{
        base.OnDisable();
	}

    public void Load(int waterSupplies)
    {
        // Goes through the setter, so loading logs an offset from the previous value and can
        // trigger game over.
        Value = waterSupplies;
    }

    #endregion

    #region Debug

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    #endregion
}
