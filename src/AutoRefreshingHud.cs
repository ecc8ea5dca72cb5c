using UnityEngine;

/// <summary>
/// Base for HUD pieces showing an entity: the content is refreshed when enabled and then every frame
/// while there is a target.
/// </summary>
public abstract class AutoRefreshingHud : TPBehavior
{
    protected Entity _target;

    public virtual Entity Target
    {
        get { return _target; }
        set { _target = value; }
    }

    protected override void Update()
    {
        base.Update();

        if (_target != null)
            RefreshContent();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        if (_target != null)
            RefreshContent();
    }

    protected virtual void RefreshContent()
    {
    }
}
