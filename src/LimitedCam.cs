/*
 * Moves or rotates this object a limited amount toward the mouse every frame. Each mouse axis is
 * mapped to the range -1..1 around the screen centre. The result is scaled by MoveMaxValue for
 * local position or RotateMaxValue for local Euler angles, depending on MotionType.
 */
using UnityEngine;

public class LimitedCam : TPSingleton<LimitedCam>
{
	#region Members
	public float MoveMaxValue = 0.5f;
	public float RotateMaxValue = 1.6f;
	public E_MotionType MotionType;

	/// <summary>
	/// Fraction of the half-screen at which the offset reaches its limit; Awake clamps it to 0..1.
	/// </summary>
	public float MaxValueMousePos = 1;

	public LimitedCamDebug CustomDebug;
	#endregion

	#region Init
	protected override void Awake()
	{
		base.Awake();
		MaxValueMousePos = Mathf.Clamp01(MaxValueMousePos);
	}


	protected override void Start()
	{
		base.Start();
	}
	#endregion

	#region Functions
	protected override void Update()
	{
		base.Update();
		// With the mouse at 75% of the width and MaxValueMousePos 0.5, x is (0.75 - 0.5) * 2 / 0.5
		// = 1.0, the full limit; with 1 it would be 0.5.
		Vector2 valMouse = new Vector2(
			Mathf.Clamp((Mathf.Clamp01(Input.mousePosition.x / Screen.width) - 0.5f) * 2 / MaxValueMousePos, -1, 1),
			Mathf.Clamp((Mathf.Clamp01(Input.mousePosition.y / Screen.height) - 0.5f) * 2 / MaxValueMousePos, -1, 1)
			);
		// Move keeps local z. Rotate pitches by -y and yaws by x, and keeps the current roll.
		if (MotionType == E_MotionType.Move)
			_transform.localPosition = new Vector3(valMouse.x * MoveMaxValue, valMouse.y * MoveMaxValue, _transform.localPosition.z);
		else if (MotionType == E_MotionType.Rotate)
			_transform.localRotation = Quaternion.Euler(new Vector3(-valMouse.y * RotateMaxValue, valMouse.x * RotateMaxValue, _transform.localEulerAngles.z));
		else
		{
			// MoveRotate shifts opposite to the mouse while rotating the same way as Rotate.
			_transform.localPosition = new Vector3(-valMouse.x * MoveMaxValue, -valMouse.y * MoveMaxValue, _transform.localPosition.z);
			_transform.localRotation = Quaternion.Euler(new Vector3(-valMouse.y * RotateMaxValue, valMouse.x * RotateMaxValue, _transform.localEulerAngles.z));
		}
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

	#region Utilities
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	#endregion

	#region Classes
	[System.Serializable]
	public class LimitedCamDebug
	{

	}

	public enum E_MotionType
	{
		Move,
		Rotate,
		MoveRotate
	}
	#endregion
}
