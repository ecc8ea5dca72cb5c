using UnityEngine;

/// <summary>
/// Value kept within 0 to 100. Example: setting 150 stores 100.
/// </summary>
[System.Serializable]
public class State
{
	protected float _value;
	
	public State(float startValue)
	{
		// The constructor does not call OnValueChange.
		_value = Mathf.Clamp(startValue, 0, 100);
	}
	
	public float Value
	{
		get
		{
			return _value;
		}
		set
		{
			_value = Mathf.Clamp(value, 0, 100);
			// Runs on every assignment, even when the clamped value is unchanged.
			OnValueChange();
		}
	}

	/// <summary>
	/// Called when the value is changed
	/// </summary>
	protected virtual void OnValueChange()
	{
	}
}
