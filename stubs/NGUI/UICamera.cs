// Replacement for NGUI: UICamera, the event sender. The host (start, tests) calls Hover/Click/Drag; the
// messages go by SendMessage to the target object's own components, as NGUI's camera did after a raycast.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public GameObject current;	// object under the pointer
		public GameObject last;		// object the pointer was last over (the drop target at the end of a drag)
		public GameObject pressed;
		public GameObject dragged;
	}

	public LayerMask eventReceiverMask = new LayerMask { value = -1 };

	public static MouseOrTouch currentTouch = null;
	public static int currentTouchID = -100;
	public static GameObject hoveredObject = null;

	static readonly List<UICamera> _list = new List<UICamera>();

	void OnEnable() { _list.Add(this); }
	void OnDisable() { _list.Remove(this); }

	// An object gets events when it is active, its layer is in the mask of an enabled UICamera (any
	// layer when there is none) and no disabled UIButton on it switches its events off.
	public static bool IsReceiver(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		UIButton btn = go.GetComponent<UIButton>();
		if (btn != null && !btn._receivesEvents) return false;
		if (_list.Count == 0) return true;
		foreach (UICamera cam in _list)
			if ((cam.eventReceiverMask.value & (1 << go.layer)) != 0) return true;
		return false;
	}

	static void Send(GameObject go, string message, object arg)
	{
		if (IsReceiver(go)) go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}

	static void Send(GameObject go, string message)
	{
		if (IsReceiver(go)) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}

	// Pointer leaves the hovered object (OnTooltip(false), OnHover(false)) and enters go (OnHover(true),
	// OnTooltip(true)). go may be null: hover out only.
	public static void Hover(GameObject go)
	{
		MouseOrTouch prevTouch = currentTouch;
		int prevID = currentTouchID;
		currentTouch = new MouseOrTouch { current = go, last = go };
		currentTouchID = -1;
		GameObject old = hoveredObject;
		if (old != null && old != go)
		{
			Send(old, "OnTooltip", false);
			Send(old, "OnHover", false);
		}
		hoveredObject = go;
		if (go != null && old != go)
		{
			Send(go, "OnHover", true);
			Send(go, "OnTooltip", true);
		}
		currentTouch = prevTouch;
		currentTouchID = prevID;
	}

	// The pointer moves onto go (see Hover) and stays there; a press and release on go: OnPress(true),
	// OnPress(false), OnClick. touchID -1 is the left mouse button, -2 the right one.
	public static void Click(GameObject go, int touchID = -1)
	{
		Hover(go);
		MouseOrTouch prevTouch = currentTouch;
		int prevID = currentTouchID;
		currentTouch = new MouseOrTouch { current = go, last = go, pressed = go };
		currentTouchID = touchID;
		Send(go, "OnPress", true);
		Send(go, "OnTooltip", false);	// a press hides the tooltip, as NGUI's camera did
		Send(go, "OnPress", false);
		Send(go, "OnClick");
		currentTouch = prevTouch;
		currentTouchID = prevID;
	}

	// Press on from, drag it over to and release there: from gets OnPress(true), OnDragStart, OnDrag;
	// to gets OnDragOver, a frame runs, then to gets OnDrop; from gets OnDragEnd and OnPress(false);
	// to gets OnDragOut. The target is found once the drag has begun (it may show drop targets); when
	// it is not found the release is over nothing, then the finder's error goes on to the caller.
	public static void Drag(GameObject from, System.Func<GameObject> target)
	{
		MouseOrTouch prevTouch = currentTouch;
		int prevID = currentTouchID;
		GameObject prevHover = hoveredObject;
		MouseOrTouch t = currentTouch = new MouseOrTouch { current = from, last = from, pressed = from };
		currentTouchID = -1;
		hoveredObject = from;
		// Only the press is found through the event mask; the pressed object then gets the drag and
		// the release whatever the mask becomes meanwhile.
		bool pressed = IsReceiver(from);
		Send(from, "OnPress", true);
		t.dragged = from;
		if (pressed) from.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
		if (pressed) from.SendMessage("OnDrag", Vector2.zero, SendMessageOptions.DontRequireReceiver);
		GameObject to = null;
		System.Exception notFound = null;
		try { to = target(); } catch (System.Exception e) { notFound = e; }
		t.current = t.last = hoveredObject = to;
		Send(to, "OnDragOver", from);
		// The pointer rests a frame over the target before the release, as a hand does.
		Engine.Frame();
		Send(to, "OnDrop", from);
		if (pressed) from.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
		t.dragged = null;
		if (pressed) from.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		// The target is left once the drag has ended (a food drop needs the hovered character then).
		Send(to, "OnDragOut", from);
		currentTouch = prevTouch;
		currentTouchID = prevID;
		hoveredObject = prevHover;
		if (notFound != null) throw notFound;
	}
}
