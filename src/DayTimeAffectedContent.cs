using System;

using UnityEngine;

/// <summary>
/// DayTimeAffectedContent is meant to define content that will be affected by the DayManager.
/// Given a number of daytime/pm/am and an array containing values defining if a GameObject
/// is active during the daytime, we can decide to disable/enable it using the 'TimeChanged'
/// event.
/// </summary>
public class DayTimeAffectedContent : TPBehavior
{
    #region Fields / PRoperties
    // Reference to the ParticleSystem GameObject.
    protected ParticleSystem _ps;

    // Array containing values telling wether or not certain content
    // will be activated or not based on its index (0 = DayTime, 1 = PM, 2= AM)
    [SerializeField]
    protected bool[] _isActiveForDaytime = new bool[DayManager.DAYTIME_DIVISION];
    #region Debug
    // METADATA
    // Date: 14/11/2015
    // Description: CustomDebug variable for the Inspector.
    public DayTimeAffectedContentDebug CustomDebug;

    [Serializable]
    public class DayTimeAffectedContentDebug
    {
        public DayTimeAffectedContentDebug()
        {
        }
    }
    #endregion
    #endregion

    #region UNITY METHODS
    /// <summary>
    /// This function is called when the script instance is being loaded.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        _ps = GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// Start is called on the frame when a script is enabled just before 
    /// any of the Update methods is called the first time.
    /// </summary>
    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// This function is called when the object becomes enabled and active.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
    }

    /// <summary>
    /// This function is called when the behaviour becomes disabled () or inactive.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
    }
    #endregion

    #region EVENTS
    public void UpdateDayTimeAffectedContent()
    {
        // The time of day is used straight as an index, so every value it can take needs an entry
        // in this array.
        bool mustDisplayParticles = _isActiveForDaytime[DayManager.Get()._TimeOfDay];

        // If we there is a particle system we handle the emission
        // (the particle system has to be always activated).
        if (_ps != null)
        {
            _ps.enableEmission = mustDisplayParticles;
        }
        else
        {
            gameObject.SetActive(mustDisplayParticles);
        }
    }
    #endregion

    #region DEBUG
    /// <summary>
    /// Intercepts F1-F12 inputs while the GO is activated.
    /// </summary>
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion
}
