/*
 * Keeps this object at the top of a camp entity slot plus AdditionalOffset, refreshing on enable
 * and every frame; nothing moves while Target is null.
 */
using UnityEngine;

public class FollowCampSlot : TPBehavior
{
	//------------------------------------------------------------------
	// MEMBERS
	protected CampEntitySlot _target;

    public bool UseSlotNameDisplayOffset = true;

	#region Unity API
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

        SetPosition();
	}

	protected override void OnEnable()
	{
		base.OnEnable();

        SetPosition();
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
	}
	#endregion
	
	#region Getters/Setters
    public CampEntitySlot Target
    {
        get
        {
            return _target;
        }
        set
        {
            _target = value;
        }
    }
	#endregion
	
	#region Behaviour
    public UnityEngine.Vector2 AdditionalOffset = UnityEngine.Vector2.zero;

    protected void SetPosition()
    {
        if (_target == null) { return; }

        // UseSlotNameDisplayOffset is passed on to GetTop as its second argument.
        _transform.localPosition = _target.GetTop(true, UseSlotNameDisplayOffset) + AdditionalOffset;
    }
	#endregion
}
