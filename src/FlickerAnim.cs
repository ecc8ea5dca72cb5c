/*
 * Makes a set of renderers flicker by switching their "_TintColor" between its original value and
 * a slightly darker copy at random intervals. Awake puts both ranges in order and draws the first
 * wait, OnEnable records the colors, and Update calls Flicker once the time since the last switch
 * reaches the current wait. Flicker flips the lit state, draws the next wait from the range for
 * that state and applies the colors. OnDisable writes the original colors back. Both color lists
 * are filled and read by index alongside _targetRenderers, so that list must keep its order and
 * count while enabled.
 */
using UnityEngine;
using System.Collections.Generic;



public class FlickerAnim : TPBehavior
{
    #region Custom debug
    public FlickerLayerDebug CustomDebug;

    [System.Serializable]
    public class FlickerLayerDebug
    {

    }
    #endregion


    #region Members
    /// <summary>
    /// Each material must have a "_TintColor" property, which InitColors reads and Flicker writes.
    /// </summary>
    public List<Renderer> _targetRenderers = new List<Renderer>(); // light renderers

    /// <summary>
    /// Seconds, min in x and max in y, that the lights stay lit before going dark.
    /// </summary>
    [SerializeField] protected Vector2 _flickerDelayRange;
    /// <summary>
    /// Seconds the lights stay dark before relighting.
    /// </summary>
    [SerializeField] protected Vector2 _flickerDurationRange;
    /// <summary>
    /// Added to the HSV value of each original color, so with the default a value of 0.8 becomes
    /// 0.75.
    /// </summary>
    [SerializeField] protected float _unlitColorValueOffset = -0.05f; // how much the "unlit light" must be darker

    protected List<Color> _colorsBackup = new List<Color>(); // light renderers colors
    protected List<Color> _colorsUnlit = new List<Color>(); // unlit colors

    /// <summary>
    /// False while showing the original colors.
    /// </summary>
    private bool _isUnlit = false;
    private float _delay;
    private float _lastFlickerTime;
    #endregion


    #region Initialization
    protected override void Awake()
    {
        base.Awake();

        // Swaps a reversed range, e.g. (3, 1) becomes (1, 3), so x is always the lower bound
        // passed to Random.Range.
        if (_flickerDelayRange.x > _flickerDelayRange.y)
            _flickerDelayRange = new Vector2(_flickerDelayRange.y, _flickerDelayRange.x);

        if (_flickerDurationRange.x > _flickerDurationRange.y)
            _flickerDurationRange = new Vector2(_flickerDurationRange.y, _flickerDurationRange.x);


        // _isUnlit still holds its initial false here, so the first wait comes from the lit delay
        // range.
        RandomDelay();
        _lastFlickerTime = Time.time;
        _isUnlit = false;
    }


    protected override void Start()
    {
        base.Start();
    }
    #endregion


    #region Update
    protected override void Update()
    {
        base.Update();


        // Shortcut
        if (Time.time >= _lastFlickerTime + _delay)
        {
            // Only one switch per frame: with the last switch at 10.0 s and a wait of 2.5 s, the
            // first frame at or after 12.5 s flips the state.
            Flicker();
        }
    }
    #endregion


    #region OnEnable and OnDisable
    protected override void OnEnable()
    {
        base.OnEnable();


        // With no list the behaviour turns itself off, so Update never calls Flicker.
        if (_targetRenderers == null)
        {
            enabled = false;
            return;
        }

        // Colors are read again on each enable; OnDisable has already restored the originals, so a
        // disable during a dark phase doesn't record the dark color as original.
        InitColors();
    }


    protected override void OnDisable()
    {
        base.OnDisable();


        // Puts the original colors back whatever the current state, so a disable never leaves the
        // lights dark.
        RestoreTargetRenderersColor();
    }
    #endregion


    #region Methods
    void RandomDelay()
    {
        // Picks the wait for the state just entered: a dark duration after going unlit, a lit
        // delay after relighting.
        _delay = _isUnlit ? Random.Range(_flickerDurationRange.x, _flickerDurationRange.y) : Random.Range(_flickerDelayRange.x, _flickerDelayRange.y);
    }


    void Flicker()
    {
        // The state is flipped before RandomDelay so the new wait matches the new state.
        _isUnlit = !_isUnlit;
        _lastFlickerTime = Time.time;
        RandomDelay();

        SetTargetRenderersColor();
    }


    void SetTargetRenderersColor()
    {
        for (int i = 0; i < _targetRenderers.Count; i++)
        {
            // Renderer.material gives each renderer its own material instance, so objects sharing
            // the material are not tinted.
            _targetRenderers[i].material.SetColor("_TintColor", _isUnlit ? _colorsUnlit[i] : _colorsBackup[i]);
        }
    }

    void InitColors()
    {
        _colorsBackup.Clear();
        _colorsUnlit.Clear();

        // Create color lists
        Color nativeColor;
        float hue, sat, value, alpha;
        for (int i = 0; i < _targetRenderers.Count; i++)
        {
            nativeColor = _targetRenderers[i].material.GetColor("_TintColor");

            // Save Native color
            _colorsBackup.Add(nativeColor);

            // Save unlit color
            TPHelpers.RGBToHSV(nativeColor, out hue, out sat, out value);
            // Alpha is saved and put back after conversion so only brightness changes, not
            // transparency.
            alpha = nativeColor.a;
            // Only the value component changes, e.g. HSV (0.1, 0.5, 0.6) becomes (0.1, 0.5, 0.55).
            nativeColor = TPHelpers.HSVToRGB(hue, sat, value + _unlitColorValueOffset);
            nativeColor.a = alpha;
            _colorsUnlit.Add(nativeColor);
        }
    }

    void RestoreTargetRenderersColor()
    {
        for (int i = 0; i < _targetRenderers.Count; i++)
        {
            // Relies on InitColors having filled _colorsBackup for the same renderers in the same
            // order.
            _targetRenderers[i].material.SetColor("_TintColor", _colorsBackup[i]);
        }
    }
    #endregion


    #region Debug
    protected override void DebugInputs()
    {
        base.DebugInputs();
    }
    #endregion
}
