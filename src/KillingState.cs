/*
 * A State that kills its owning LivingEntity, passing this state's id, when its value becomes
 * exactly 100.
 */
using UnityEngine;

[System.Serializable]
public class KillingState : State
{
	
	public const float __MAX_VALUE = 100f;
	
	protected LivingEntity _owner;
	public readonly string _Id;
	
	public KillingState(float startValue, LivingEntity owner, string id)
	: base(startValue)
	{
		_owner = owner;
		_Id = id;
	}
	
	public KillingState(LivingEntity owner, string id) : this(0f, owner, id){}
	
	protected override void OnValueChange()
	{
		base.OnValueChange();
		
		if (Value == __MAX_VALUE)
		{
			_owner.Kill(_Id);
		}
	}
}
