/*
 * Pools the dialog face objects placed as children of this object, keeping one stored instance per
 * face name. GetFace lends the stored face by moving it under the caller's parent when it is still
 * here. Otherwise it creates a copy from the prefab of the same name under Resources. ReturnFace
 * puts a face back under this object and hidden when the stored one is lent out, and destroys it
 * when a stored face is already present. Init runs from Start and must fill the dictionary before
 * either call.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * [Singleton] Stores every faces for dialogs
 */
public class DialogFacesStorage : TPSingleton<DialogFacesStorage>
{
	/// <summary>
	/// Stores every faces. Key = face name (= Prefab name & Transform name), Value = the face.
	/// </summary>
	protected Dictionary<string, DialogExpressionAnim> _faces;

	#region Inspector
	public DialogFacesStorageDebug CustomDebug;
	
	[System.Serializable]
	public class DialogFacesStorageDebug
	{
	}
	#endregion


	#region Unity Methods
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void Start()
	{
		base.Start();
		Init();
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
	#endregion


	#region Private Methods
	public override void Init()
	{
		base.Init();

		// Keyed by object name. Dictionary.Add throws if two children share a name.
		_faces = new Dictionary<string, DialogExpressionAnim>();

		foreach(Transform child in transform) {
			DialogExpressionAnim face = child.GetComponent<DialogExpressionAnim>();
			if(face != null) {
				_faces.Add(face.name, face);
				face.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Available means the stored face is still parented here, that is, not currently lent out.
	/// Unknown ids count as unavailable.
	/// </summary>
	private bool IsFaceAvailable(string id)
	{
		DialogExpressionAnim face;
		if(!_faces.TryGetValue(id, out face)) {
			TPDebug.LogError(string.Format("IsFaceAvailable() => id {0} not found. Aborting...", id), this);
			return false;
		}
		return (face._transform.parent == _transform);
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Unknown ids log an error and return null.
	/// </summary>
	public DialogExpressionAnim GetFace(string id, Transform parent)
	{
		DialogExpressionAnim face;
		if(!_faces.TryGetValue(id, out face)) {
			TPDebug.LogError(string.Format("GetFace() => id {0} not found. Aborting...", id), this);
			return null;
		}
		if(face == null && _extendedDebug.Logs) TPDebug.LogWarning(string.Format("GetFace() => id {0} found but the actual face value is NULL! Hopefully my awesome security workaround will trigger...", id), this);

		if(face != null && IsFaceAvailable(id)) {
			face.transform.parent = parent;
			face.transform.localPosition = Vector3.zero;
			face.transform.localScale = Vector3.one;
			
			UIWidget[] widgets = face.GetComponents<UIWidget>();
			foreach(UIWidget widget in widgets) {
				if(widget != null) {
					// Lets each NGUI widget on the face react to the new parent.
					widget.ParentHasChanged();
				}
			}
			face.gameObject.SetActive(true);
		}
		else {
			if(_extendedDebug.Logs) TPDebug.Log("GetFace() => NOT AVAILABLE => Duplication", null);
			bool overrideNeeded = false;
			if(face == null) {
				if(_extendedDebug.Logs) TPDebug.LogWarning(string.Format("Awesome security workaround triggered!", id), this);
				overrideNeeded = true;
			}
				
			// Named after the id so that ReturnFace can find its dictionary entry.
			face = NGUITools.AddChild(parent.gameObject, Resources.Load("Prefabs/Interface/Dialogs/Faces/" + id) as GameObject).GetComponent<DialogExpressionAnim>();
			face.name = id;

			// A null stored entry is replaced by the new copy, which is then treated as the stored
			// face.
			if(overrideNeeded) {
				_faces[id] = face;
			}
		}
		return face;
	}

	public void ReturnFace(DialogExpressionAnim face)
	{
		if(face == null) {return;}
		DialogExpressionAnim trueFace;
		if(!_faces.TryGetValue(face.name, out trueFace)) {
			TPDebug.LogError(string.Format("ReturnFace() => id {0} not found. Aborting...", face.name), this);
			return;
		}
		face.UnPrepare();
		// When the stored face is lent out, the returned face becomes the stored one. For example,
		// original A is lent and copy B is created; if B comes back first, B is stored and A is
		// destroyed on its return.
		if(!IsFaceAvailable(face.name)) {
			if(face != trueFace) {
				if(_extendedDebug.Logs) TPDebug.Log("ReturnFace() => Copy returned before original => Swap", null);
				_faces[face.name] = face;
			}
			face.transform.parent = _transform;
			face.transform.localPosition = Vector3.zero;
			face.transform.localScale = Vector3.one;
			UIWidget[] widgets = face.GetComponents<UIWidget>();
			foreach(UIWidget widget in widgets) {
				if(widget != null) {
					widget.ParentHasChanged();
				}
			}
			face.gameObject.SetActive(false);
		}
		else { // One must destroy it
			if(_extendedDebug.Logs) TPDebug.Log("ReturnFace() => AVAILABLE => Destruction", null);
			Destroy(face.gameObject);
		}
	}
	#endregion

	#region Debug
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
	#endregion
}
