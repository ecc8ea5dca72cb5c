/*
 * Singleton that receives the OnTooltip message on its own object and passes the show flag to
 * Target through SendMessage, using the configurable method name. This lets another component
 * react to tooltip show and hide on this object.
 */
using UnityEngine;

public class TooltipForwarder : TPSingleton<TooltipForwarder>
{
    #region External references
    public MonoBehaviour Target;
    #endregion

    #region Local variables
    [SerializeField]
    protected string _targetMethodName = "OnTooltip";
    #endregion

    #region Unity
    protected override void Awake()
    {
        // Keep that order!
        base.Awake();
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

    private void OnTooltip(bool show)
    {
        // Send tooltip event
        Target.SendMessage(_targetMethodName, show, SendMessageOptions.DontRequireReceiver);
    }

    #region Debug
    [System.Serializable]
    public class TooltipForwarderDebug
    {
    }

    public TooltipForwarderDebug CustomDebug;
    #endregion

    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
}
