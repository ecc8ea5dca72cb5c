/*
 * Guards a cooking action behind a warning about a low camp fire. DisplayIfNeeded keeps the action
 * and shows the popup only when the FireCamp flag is set and the fire camp's intensity is at or
 * below the critical threshold. Otherwise it runs the action at once through OnClickOK, the same
 * path the OK button takes.
 */
using UnityEngine;
using System.Collections.Generic;

public class CookWarningPopup : ScalingPopup
{
	[SerializeField] protected UIPlaySound _warningSfx = null;
	
	CAction _actionToPerform;
	
	#region Unity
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
	#endregion
    
	public void DisplayIfNeeded( CAction action )
	{
		_actionToPerform = action;
		
		// test if the fire camp has low flames

		if( GameFlags.Get().GetFlag("FireCamp").value == true )
		{	
			FireCampEntity fce = Logic.Get().CampRoom.GetCampEntity( "FireCampEntity" ) as FireCampEntity;
			if( fce != null && fce.Intensity <= DataLookup.__FIRE_INTENSITY_CRITICAL_THRESHOLD )
			{
				Display();
				return;
			}
		}
		
		OnClickOK();

	}
	
	public override void OnPopupDisplay()
	{
		base.OnPopupDisplay();
		
		// disable parallax scrolling while the popup is displayed
		ParallaxScrollingCam.Get().EnableManualScrolling(false, false);
		
		if( _warningSfx != null )
			_warningSfx.Play();
	}
	
	public override void OnPopupHide()
	{
		base.OnPopupHide();
		
		// enable parallax scrolling
		ParallaxScrollingCam.Get().EnableManualScrolling(true, false);
	}
	
	public override void OnPopupHidden()
	{
		base.OnPopupHidden();
	}

	/// <summary>
	/// Hides the popup first, then runs the stored action with an empty character list.
	/// </summary>
	public void OnClickOK()
	{
		Hide();
		
		// go back to action execute
		_actionToPerform.PrepareAndExecute( new List<CharacterEntity>() );
	}
}
