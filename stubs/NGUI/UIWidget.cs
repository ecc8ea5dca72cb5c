// Replacement for NGUI: UIWidget, the base of every drawn element; keeps its colour, alpha and size (nothing is drawn).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected AspectRatioSource mKeepAspectRatio = AspectRatioSource.Free;
	public float aspectRatio = 1f;
	Transform mTrans;

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	public Color color { get { return mColor; } set { mColor = value; } }

	public float alpha { get { return mColor.a; } set { mColor.a = value; } }

	// Alpha with the alpha of the widgets above it multiplied in, as NGUI shows it.
	public float finalAlpha
	{
		get
		{
			float a = mColor.a;
			for (Transform t = cachedTransform.parent; t != null; t = t.parent)
			{
				UIWidget w = t.GetComponent<UIWidget>();
				if (w != null) a *= w.alpha;
			}
			return a;
		}
	}

	public int width
	{
		get { return mWidth; }
		set
		{
			if (mKeepAspectRatio == AspectRatioSource.BasedOnHeight) return;
			mWidth = value;
			if (mKeepAspectRatio == AspectRatioSource.BasedOnWidth) mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
			else UpdateAspect();
		}
	}

	public int height
	{
		get { return mHeight; }
		set
		{
			if (mKeepAspectRatio == AspectRatioSource.BasedOnWidth) return;
			mHeight = value;
			if (mKeepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
			else UpdateAspect();
		}
	}

	public AspectRatioSource keepAspectRatio
	{
		get { return mKeepAspectRatio; }
		set { mKeepAspectRatio = value; UpdateAspect(); }
	}

	void UpdateAspect()
	{
		if (mHeight != 0) aspectRatio = (float)mWidth / mHeight;
	}

	// The art has no pixel size here, so the widget keeps its size; only the position is rounded.
	public virtual void MakePixelPerfect()
	{
		Vector3 p = cachedTransform.localPosition;
		cachedTransform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}

	// NGUI looks up the widget's panel again here; there are no panels.
	public void ParentHasChanged() { }
}
