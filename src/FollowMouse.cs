using UnityEngine;

/// <summary>
/// Attaching this script to a game object will make it follow the mouse position,
/// which is useful for creating custom mouse cursors or during development.
/// Supports resolutions with arbitrary aspect ratios.
/// </summary>
public class FollowMouse : MonoBehaviour
{
	[SerializeField]
    protected Camera uiCam;
	
	Transform mTrans;

	void Awake ()
	{
		mTrans = transform;
		// The object starts disabled and only follows the mouse once something enables it.
		gameObject.SetActive(false);
    }

    void OnEnable ()
	{
		SetPosition();
	}

    void Update ()
	{
        SetPosition();
    }

    void SetPosition()
	{
		Vector3 mouseAbsolute = Input.mousePosition;

        if (uiCam != null)
        {
			// bounds [0.0f ... 1.0f]
			mouseAbsolute.x = Mathf.Clamp01(mouseAbsolute.x / Screen.width);
			mouseAbsolute.y = Mathf.Clamp01(mouseAbsolute.y / Screen.height);

            mTrans.position = uiCam.ViewportToWorldPoint(mouseAbsolute);

            // With an orthographic camera the local position is rounded to whole units to keep the
            // cursor on pixels.
            if (uiCam.isOrthoGraphic)
            {
                Vector3 localPos = mTrans.localPosition;
                localPos.x = Mathf.Round(localPos.x);
                localPos.y = Mathf.Round(localPos.y);
                mTrans.localPosition = localPos;
            }
        }
        else
        {
            // Without a camera, the origin moves from the screen's bottom-left to its centre; e.g.
            // on 1920x1080 the mouse at (960, 540) goes to (0, 0).
            mouseAbsolute.x -= Screen.width * 0.5f;
            mouseAbsolute.y -= Screen.height * 0.5f;
            mouseAbsolute.x = Mathf.Round(mouseAbsolute.x);
            mouseAbsolute.y = Mathf.Round(mouseAbsolute.y);
            mTrans.localPosition = mouseAbsolute;
        }
    }
}
