// Replacement for NGUI: UIScrollView, keeps how far its content is scrolled (0 = start, 1 = end) and shows
// it on its scroll bars; nothing is clipped or moved.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	[SerializeField] float mOffset;

	public void ResetPosition()
	{
		mOffset = 0f;
		UpdateScrollbars();
	}

	// A positive delta scrolls back towards the start (up / left), as a mouse wheel turned up.
	public void Scroll(float delta)
	{
		mOffset = Mathf.Clamp01(mOffset - delta);
		UpdateScrollbars();
	}

	void UpdateScrollbars()
	{
		if (verticalScrollBar != null)
			verticalScrollBar.value = verticalScrollBar.fillDirection == UIProgressBar.FillDirection.TopToBottom ? mOffset : 1f - mOffset;
		if (horizontalScrollBar != null)
			horizontalScrollBar.value = horizontalScrollBar.fillDirection == UIProgressBar.FillDirection.RightToLeft ? 1f - mOffset : mOffset;
	}
}
