/*
 * Runs an infirmary with a medic slot and two patient slots. Each treatment needs the medic, a
 * patient in its slot and its required item in the inventory. ExecuteAction runs the sickness
 * treatment before the injury one, each as a nested coroutine that finishes before the next
 * starts, passing the medic first and then the patient. The entity needs to act when either
 * treatment is possible. Its action power comes from the sickness action evaluated with the medic
 * alone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InfirmaryCampEntity : CampEntity
{
	[SerializeField]
	protected CampEntitySlot _medicSlot;
	[SerializeField]
	protected CampEntitySlot _injurySlot;
	[SerializeField]
	protected CampEntitySlot _sicknessSlot;

	[SerializeField]
	protected string _injuryNeededItem;
	[SerializeField]
	protected string _sicknessNeededItem;

	[SerializeField]
	protected CampEntityAction _injuryAction;
	[SerializeField]
	protected CampEntityAction _sicknessAction;


	protected override void Awake()
	{
		base.Awake();
		// The inherited single action slot points at the injury action.
		_Action = _injuryAction;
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
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	public CampEntitySlot _MedicSlot { get { return _medicSlot; } }
	public CampEntitySlot _InjurySlot { get { return _injurySlot; } }
	public CampEntitySlot _SicknessSlot { get { return _sicknessSlot; } }



	public override IEnumerator ExecuteAction()
	{
		if (_NeedsToExecuteSicknessAction && _sicknessAction != null)
		{
			yield return StartCoroutine(_sicknessAction.Execute(new List<CharacterEntity>() { _medicSlot.AssignedCharacter, _sicknessSlot.AssignedCharacter }));
		}
		if (_NeedsToExecuteInjuryAction && _injuryAction != null)
		{
			yield return StartCoroutine(_injuryAction.Execute(new List<CharacterEntity>() { _medicSlot.AssignedCharacter, _injurySlot.AssignedCharacter }));
		}
	}

	public override float GetActionPower()
	{
		// With no sickness action, power is reported as int.MaxValue, converted to float.
		if (_sicknessAction == null)
			return int.MaxValue;

		return _sicknessAction.GetActionPower(new List<CharacterEntity>() { _medicSlot.AssignedCharacter });
	}

	public override bool _NeedsToExecuteAction
	{
		get { return _NeedsToExecuteInjuryAction || _NeedsToExecuteSicknessAction; }
	}

	public bool _NeedsToExecuteInjuryAction
	{
		get
		{
			return _medicSlot != null && _medicSlot.AssignedCharacter != null &&
				   _injurySlot != null && _injurySlot.AssignedCharacter != null &&
				   TPSingleton<Inventory>.Get().IsItemInInventory(_injuryNeededItem);
		}
	}

	public bool _NeedsToExecuteSicknessAction
	{
		get
		{
			return _medicSlot != null && _medicSlot.AssignedCharacter != null &&
				   _sicknessSlot != null && _sicknessSlot.AssignedCharacter != null &&
				   TPSingleton<Inventory>.Get().IsItemInInventory(_sicknessNeededItem);
		}
	}
	
	#region Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	
	[System.Serializable]
	public class InfirmaryCampEntityDebug
	{
	}
	#endregion
}
