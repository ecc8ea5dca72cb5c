/*
 * Singleton that survives scene loads by calling DontDestroyOnLoad in Awake. It exposes a public
 * end-of-demo day constant, and its other lifecycle overrides only forward to the base class.
 */
using UnityEngine;

using System;

using Random = UnityEngine.Random;

// ---

/// <summary>
///     <para> Manages the exposition mode (camera, UI, difficulty, etc.)</para>
///     
///     <para>Keep persistent for the whole demo duration</para>
/// </summary>

public class DemoManager : TPSingleton<DemoManager>
{
    /// <summary>
    /// Public constant of 5; no member of this class reads it.
    /// </summary>
    public const int                    __END_OF_DEMO_DAY_NUMBER = 5;

    // -------------------------

    public DemoManagerDebug CustomDebug;

    #region TPSingleton

    protected override void Awake()
    {
        base.Awake();

        // Runs after base.Awake so the singleton is set up before the object is marked to persist
        // across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    // ---

    protected override void Start()
    {
        base.Start();
    }

    #endregion

    // -----

    #region TPSingleton

    protected override void Update()
    {
        base.Update();
    }

    // ---

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    // ---

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    #endregion

    // -----

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }

    #region Debug

    [System.Serializable]
    public class DemoManagerDebug
    {

    }

    #endregion
}
