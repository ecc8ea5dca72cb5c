// Replacement for NGUI: UIEventTrigger, runs its delegate lists on the UICamera events its object gets.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	public List<EventDelegate> onHoverOver = new List<EventDelegate>();
	public List<EventDelegate> onHoverOut = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onDragStart = new List<EventDelegate>();
	public List<EventDelegate> onDrag = new List<EventDelegate>();
	public List<EventDelegate> onDragEnd = new List<EventDelegate>();
	public List<EventDelegate> onDragOver = new List<EventDelegate>();
	public List<EventDelegate> onDragOut = new List<EventDelegate>();

	/// <summary>
	/// Unlike NGUI's UIEventTrigger, this stub sets no static current trigger while a list runs.
	/// </summary>
	void OnHover(bool isOver) { EventDelegate.Execute(isOver ? onHoverOver : onHoverOut); }
	void OnClick() { EventDelegate.Execute(onClick); }
	void OnDragStart() { EventDelegate.Execute(onDragStart); }
	void OnDrag(Vector2 delta) { EventDelegate.Execute(onDrag); }
	void OnDragEnd() { EventDelegate.Execute(onDragEnd); }
	void OnDragOver(GameObject go) { EventDelegate.Execute(onDragOver); }
	void OnDragOut(GameObject go) { EventDelegate.Execute(onDragOut); }
}
