/*
 * Base class for a HUD attached to one camp entity slot. Setting TargetSlot stores the slot and,
 * for dragged-character info HUDs, also passes it to a FollowCampSlot on the same object.
 * RefreshContent points FollowEntity at the slot's character and shows the level-up notification
 * when that character has skill points to distribute.
 */
using UnityEngine;

public abstract class AutoRefreshingHud_CampEntitySlot : TPBehavior
{
    [SerializeField] protected GameObject _characterLevelUpNotifGO;
    [SerializeField] protected bool _isDraggedCharInfo;

    protected CampEntitySlot _targetSlot;
    protected FollowEntity _followEntity;

    protected override void Awake()
    {
        base.Awake();

        _followEntity = GetComponent<FollowEntity>();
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

        // Specific check cause we don't want to call this method at all.
        if (!_isDraggedCharInfo && TargetSlot == null)
            return;

        RefreshContent();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    public CampEntitySlot TargetSlot
    {
        get { return _targetSlot; }
        set
        {
            _targetSlot = value;

            if (_isDraggedCharInfo)
                GetComponent<FollowCampSlot>().Target = TargetSlot;
        }
    }

    protected virtual void RefreshContent()
    {
        if (TargetSlot == null || TargetSlot.AssignedCharacter == null)
            return;

        if (_followEntity != null)
        {
            _followEntity.Target = TargetSlot.AssignedCharacter;

            if (_characterLevelUpNotifGO != null)
                _characterLevelUpNotifGO.SetActive(TargetSlot.AssignedCharacter._SkillPointsToDistribute > 0);
        }
    }
}
