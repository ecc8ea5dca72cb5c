/*
 * Keeps this object above an entity, updating on enable, whenever Target is set and in every
 * LateUpdate. For a camp entity with UseHudOffsetIfCampEntity on, it uses the entity's HUD info
 * position; otherwise it uses the entity's top. AdditionalOffset is added in both cases.
 */
using UnityEngine;

public class FollowEntity : TPBehavior
{
    public bool UseHudOffsetIfCampEntity;

	//------------------------------------------------------------------
	// MEMBERS
    [SerializeField]
	protected Entity _target;
    /// <summary>
    /// Cached cast of _target, updated only by the Target setter; a target assigned in the
    /// inspector leaves it null, so that target gets GetTop placement.
    /// </summary>
    protected CampEntity _targetAsCampEntity;

	#region DEBUG
	public FollowEntityDebug CustomDebug;
	[System.Serializable]
	public class FollowEntityDebug
	{
	}
	#endregion
	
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
    }

    /// <summary>
    /// Runs after every Update has finished this frame, so the target's movement from its Update is
    /// already included.
    /// </summary>
    protected void LateUpdate()
    {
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
    public Entity Target
    {
        get
        {
            return _target;
        }
        set
        {
            _target = value;
            // Caches the cast and repositions at once, so the object jumps to the new target
            // without waiting a frame.
            _targetAsCampEntity = _target as CampEntity;
            SetPosition();
        }
    }
	#endregion
	
	#region Behaviour
    public UnityEngine.Vector2 AdditionalOffset = UnityEngine.Vector2.zero;

    protected void SetPosition()
    {
        // Returns without moving while there is no target or no cached transform.
        if (_target == null || _transform == null) { return; }

        if (_targetAsCampEntity != null && UseHudOffsetIfCampEntity)
        {
            _transform.localPosition = _targetAsCampEntity.GetHudInfoPosition() + AdditionalOffset;
        }
        else
        {
            _transform.localPosition = _target.GetTop() + AdditionalOffset;
        }
    }
	#endregion
	
	#region Utils
	#endregion

	#region Utils Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	#endregion
}
