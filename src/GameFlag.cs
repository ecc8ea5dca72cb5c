/*
 * Named boolean whose setter raises ValueChanged only when the stored value actually changes.
 */
using UnityEngine;

[System.Serializable]
public class GameFlag
{
	public delegate void FlagDelegateValue(bool val);
	public delegate void FlagDelegate();

	public string Name;
	public bool ValueOnStart;
	public event GameFlag.FlagDelegateValue ValueChanged;

	protected bool _value;

	public bool value
	{
		get
		{
			return this._value;
		}
		set
		{
			if (this._value == value)
			{
				return;
			}
			this._value = value;
			this.TriggerOnValueChanged();
		}
	}


	public void Init()
	{
		// Storing the opposite first makes the setter see a change, so subscribers always receive
		// the start value; Load does the same for a saved value.
		this._value = !this.ValueOnStart;
		this.value = this.ValueOnStart;
	}


	public void Load(bool val)
	{
		this._value = !val;
		this.value = val;
	}


	private void TriggerOnValueChanged()
	{
		if (this.ValueChanged != null)
		{
			this.ValueChanged(this.value);
		}
	}
}
