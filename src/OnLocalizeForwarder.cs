using System;
using UnityEngine;

// Used to forward OnLocalize messages to NGUI component which need to adapt to the current language
public class OnLocalizeForwarder : TPBehavior 
{
	// Properties..........................................................................
	public GameObject[] Targets;

	// DEBUG.........................................................................................
	[Serializable]
	public class OnLocalizeForwarderDebug
	{
	}
	public OnLocalizeForwarderDebug CustomDebug;
	// DEBUG.........................................................................................


	// Methods..............................................................................
	//------------------------------- MonoBehaviour functions ---------------------------------
	protected override void Awake()
	{
		base.Awake();

	}

	protected override void Start()
	{
		base.Start();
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

	// called by the UILocalize script on language switch
	private void OnLocalize()
	{	
		// An unset array makes the forwarder do nothing.
		if(Targets == null)
		{
			return;
		}

		// this object as been used to forward localization to all children
		for(int i = 0; i < Targets.Length; i++)
		{
			// Null entries are skipped; DontRequireReceiver lets targets without an OnLocalize
			// handler pass silently.
			if(Targets[i] != null)
			{
				Targets[i].SendMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	//------------------------------- from TPBehavior -----------------------------------------
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}

}
