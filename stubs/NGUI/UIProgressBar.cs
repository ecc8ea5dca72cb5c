// Replacement for NGUI: UIProgressBar, a 0..1 value with a fill direction (also the scroll views' bars).
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public enum FillDirection { LeftToRight, RightToLeft, TopToBottom }

	public FillDirection fillDirection = FillDirection.LeftToRight;
	[SerializeField] float mValue = 1f;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}
