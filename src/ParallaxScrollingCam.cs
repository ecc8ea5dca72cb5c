/*
 * Drives a camera that combines parallax, horizontal scrolling and a timed "drunk" effect, updated
 * in that order every frame. Scrolling accumulates into _posScrollOffset, clamped to
 * CamOffsetRange, and the Move and MoveRotate parallax modes place the camera at that offset plus
 * a tilt-driven shift. Each enable/disable pair stores the active mode in a backup field while
 * disabled and restores it on enable. AutoScrollTo tweens _posScrollOffset with HOTween while
 * manual scrolling is forced off, and OnAutoScrollComplete may turn it back on. OnStartScrolling
 * and OnStopScrolling keep _IsScrolling and the entity hover display in step with camera motion.
 */
using UnityEngine;
using System.Collections;
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class ParallaxScrollingCam : TPSingleton<ParallaxScrollingCam>
{
	// Properties..........................................................................
	public enum E_ParallaxMotionType
	{
		None 		= 0,
		Move	 	= 1,
		Rotate		= 2,
		MoveRotate 	= 3,
	}
	public E_ParallaxMotionType ParallaxMotionType = E_ParallaxMotionType.None;
	/// <summary>
	/// Holds the parallax mode while parallax is disabled; None means nothing is stored, so
	/// EnableParallax(true) leaves ParallaxMotionType unchanged.
	/// </summary>
	protected E_ParallaxMotionType _parallaxMotionTypeBckup;

	public Vector2 MoveMaxValue = new Vector2(21.33f, 0.5f);
	public float RotateMaxValue = 1f;
	public float MaxValueMousePos = 1f;

	public enum E_ScrollMotionType
	{
		None 			= 0,
		ScreenBorders 	= 1,
		DistFromCenter 	= 2,
		MomentumBased	= 3
	}
	public E_ScrollMotionType ScrollMotionType = E_ScrollMotionType.None;
	protected E_ScrollMotionType _scrollMotionTypeBckup;
	/// <summary>
	/// Set to -1, 0 or 1 by the border hover events and read only by the ScreenBorders mode.
	/// </summary>
	protected int _direction = 0;

	protected Tweener _translationTweener = null;
	
	/// <summary>
	/// x is the left limit and y the right limit for _posScrollOffset.x; Vector2.zero makes
	/// EnableManualScrolling switch scrolling off even when asked to enable it.
	/// </summary>
	public Vector2 CamOffsetRange { get; set; }

	protected float _autoScrollTargetPosX;
	protected bool _reenableManualScrollingAfter;

	public float ScrollSpeed = 2f;

	/// <summary>
	/// Measured from the viewport center, whose half-width is 0.5: with 0.33, scrolling starts once
	/// the pointer is past 0.83 or before 0.17 of the screen width.
	/// </summary>
	public float DeadZoneXCenterBased = 0.33f;
	public float DeadZoneYBoundBased = 0.33f;
	protected Vector3 _mouseRegisteredPosition;
	public float ScrollSpeed2 = 21.33f;
	public float MomentumGain = 1f;
	public float MaxMomentum = 1f;
	public float MinMomentum = 0.0001f;
	public float ChangeDirBoost = 10f;
	public float MomentumDampenStrength = 3f;
	protected float drag_scrolling_speed = 0.35f;
	protected float MaxDragSpeed = 6f;
	/// <summary>
	/// Only x is used, as a per-frame displacement added to _posScrollOffset without a deltaTime
	/// factor.
	/// </summary>
	protected Vector2 _momentumV = Vector2.zero;

	/// <summary>
	/// HOTween targets this property by its name string in AutoScrollTo, so renaming it breaks
	/// auto-scrolling.
	/// </summary>
	public Vector3 _posScrollOffset { get; set; }

	public bool _IsScrolling { get; protected set; }
	public bool _IsAutoScrolling { get; protected set; }

	public bool _WaitingToBeDrunk { get; protected set; }
	[SerializeField] protected Animator _animator = null;
	/// <summary>
	/// -1 means no drunk effect is running; UpdateDrunkness only checks the timer otherwise.
	/// </summary>
	protected float _drunkStartTime;
	protected float _drunkDuration;

	// DEBUG.........................................................................................
	[Serializable]
	public class LimitedCamDebug
	{

	}
	public LimitedCamDebug CustomDebug;
	// DEBUG.........................................................................................

	// Helpers
	protected Vector3 _lastGyroPosRegistered;
	protected Vector3 _smoothedGyro;


	// Methods..............................................................................
	//------------------------------- MonoBehaviour functions ---------------------------------
	protected override void Awake()
	{
		base.Awake();

		_drunkStartTime = -1;
		_WaitingToBeDrunk = false;

		MaxValueMousePos = Mathf.Clamp01(MaxValueMousePos);

		// Disables with the inspector modes saved in the backups; Reinit in Start turns them back
		// on.
		EnableParallaxAndScrolling(false);
	}

	protected override void Start()
	{
		base.Start();

		// Reinit default values
		Reinit(Vector2.zero);
	}

	protected override void Update()
	{
		base.Update();

		UpdateParallax();
		UpdateScrolling();
		UpdateDrunkness();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	public void Reinit(Vector2 offsetRange)
	{
		CamOffsetRange = offsetRange;
		
		// Center the cam
		transform.position = new Vector3(0, transform.position.y, transform.position.z);

		// Runs after centering, so the scroll offset's x becomes 0 while its y and z stay as they
		// were.
		_posScrollOffset = new Vector3(transform.position.x, _posScrollOffset.y, _posScrollOffset.z);

		// NEED TO INIT THIS !!!!
		OnStopScrolling();

		EnableParallaxAndScrolling(true);

		if(_translationTweener != null)
		{
			_translationTweener.Kill();
		}

		Debug.LogWarning("Cam init done");
	}
	
	/// <summary>
	/// Coroutine; speed is the tween duration in seconds unless speedBased, then units per second.
	/// The target is clamped first: with range (-10, 30), posX 50 scrolls to 30.
	/// </summary>
	public IEnumerator AutoScrollTo(float posX, float speed = 10, bool speedBased = false, bool reenableManualScrollingAfter = true)
	{
		float targetX = Mathf.Clamp(posX, CamOffsetRange.x, CamOffsetRange.y);
		
		if(_translationTweener != null)
		{
			// Any running tween is jumped to its end before the new one starts.
			_translationTweener.Complete();
		}

		// force bypasses the DayManager check so scrolling is always switched off here.
		EnableManualScrolling(false, true);

		_IsAutoScrolling = true;

		OnStartScrolling();

		_autoScrollTargetPosX = targetX;
		_reenableManualScrollingAfter = reenableManualScrollingAfter;

		_translationTweener = HOTween.To(this, speed, new TweenParms().Id("CamAutoScroll").SpeedBased(speedBased).Prop("_posScrollOffset", new Vector3(_autoScrollTargetPosX, _posScrollOffset.y, _posScrollOffset.z)).AutoKill(true).OnComplete(OnAutoScrollComplete).Ease(EaseType.EaseInOutQuad));
		yield return new WaitForSeconds(_translationTweener.duration);


	}
	
	public void EnableParallaxAndScrolling(bool enable)
	{
		EnableParallax(enable);
		EnableManualScrolling(enable);
	}

	/// <summary>
	/// Returns early while DayManager is advancing time unless forced. A disable saves the mode
	/// only when the backup is None, so a second disable does not overwrite it; an enable restores
	/// the backup and clears it. The camp HUD is then shown exactly when a scroll mode is active.
	/// </summary>
	public void EnableManualScrolling(bool enable, bool force = false)
	{
		if(force == false && TPSingleton<DayManager>.Get(false)._AdvancingTime)
		{
			return;
		}

		OnStopScrolling();

		if(enable == false || CamOffsetRange == Vector2.zero)
		{
			if(_scrollMotionTypeBckup == E_ScrollMotionType.None)
			{
				_scrollMotionTypeBckup = ScrollMotionType;
			}
			ScrollMotionType = E_ScrollMotionType.None;
		}
		else
		{
			_momentumV = Vector2.zero;
			if(_scrollMotionTypeBckup != E_ScrollMotionType.None)
			{
				ScrollMotionType = _scrollMotionTypeBckup;
			}
			_scrollMotionTypeBckup = E_ScrollMotionType.None;
		}

		TPSingleton<Logic>.Get(false).EnableCampHUD(ScrollMotionType != E_ScrollMotionType.None);

	}

	public void EnableParallax(bool enable)
	{
		if(enable == false)
		{
			// Applies a zero ratio before switching off, so the camera returns to _posScrollOffset
			// with no parallax tilt.
			UpdateParallax(Vector2.zero);

			if(_parallaxMotionTypeBckup == E_ParallaxMotionType.None)
			{
				_parallaxMotionTypeBckup = ParallaxMotionType;
			}
			ParallaxMotionType = E_ParallaxMotionType.None;
		}
		else
		{
			if(_parallaxMotionTypeBckup != E_ParallaxMotionType.None)
			{
				ParallaxMotionType = _parallaxMotionTypeBckup;
			}
			_parallaxMotionTypeBckup = E_ParallaxMotionType.None;
		}
	}

	
	public void UpdateParallax()
	{
		// The error sentinel tells the overload to read the accelerometer instead of a forced
		// ratio.
		UpdateParallax(TPHelpers.__VECTOR2_ERROR);
	}

	public void UpdateParallax(Vector2 forceMousePos)
	{
		if(ParallaxMotionType != E_ParallaxMotionType.None)
		{
			Vector2 posRatio;
			
			if(forceMousePos == TPHelpers.__VECTOR2_ERROR)
			{
				// Averages the previous sample with the current one, halving frame-to-frame
				// jitter.
				_smoothedGyro = new Vector3(Mathf.Lerp(_lastGyroPosRegistered.x, Input.acceleration.x, 0.5f), Mathf.Lerp(_lastGyroPosRegistered.y, Input.acceleration.y, 0.5f), Mathf.Lerp(_lastGyroPosRegistered.z, Input.acceleration.z, 0.5f));
				// x maps as x*4, y as (y+0.5)*-4, each clamped to -1..1; e.g. acceleration x 0.1
				// gives ratio 0.4, which in Move mode shifts x by 0.4*21.33 = 8.53.
				posRatio = new Vector2(Mathf.Clamp(_smoothedGyro.x * 4f, -1, 1), Mathf.Clamp((_smoothedGyro.y + 0.5f) * -4f, -1, 1));
				// The raw reading is stored, not the smoothed one, so smoothing spans only two
				// samples.
				_lastGyroPosRegistered = Input.acceleration;
			}
			else
			{
				posRatio = forceMousePos;
			}

			if(ParallaxMotionType == E_ParallaxMotionType.Move)
			{
				_transform.localPosition = _posScrollOffset + new Vector3(posRatio.x * MoveMaxValue.x, posRatio.y * MoveMaxValue.y, _transform.localPosition.z);
			}
			else if(ParallaxMotionType == E_ParallaxMotionType.Rotate)
			{
				_transform.localRotation = Quaternion.Euler(new Vector3(-posRatio.y * RotateMaxValue, posRatio.x * RotateMaxValue, _transform.localEulerAngles.z));
			}
			else if(ParallaxMotionType == E_ParallaxMotionType.MoveRotate)
			{
				// Unlike Move, the position shift is negated here, moving opposite to the
				// rotation.
				_transform.localPosition = _posScrollOffset + new Vector3(-posRatio.x * MoveMaxValue.x, -posRatio.y * MoveMaxValue.y, _transform.localPosition.z);
				_transform.localRotation = Quaternion.Euler(new Vector3(-posRatio.y * RotateMaxValue, posRatio.x * RotateMaxValue, _transform.localEulerAngles.z));
			}
		}
	}

	public void UpdateScrolling()
	{
		if(ScrollMotionType != E_ScrollMotionType.None)
		{
			if(ScrollMotionType == E_ScrollMotionType.ScreenBorders)
			{
				if(_direction != 0)
				{
					_posScrollOffset += new Vector3(ScrollSpeed * _direction, 0, 0) * Time.deltaTime;
				}
			}
			else if(ScrollMotionType == E_ScrollMotionType.DistFromCenter)
			{

				Vector2 posRatio = (Vector2)(Camera.main.ScreenToViewportPoint(Input.mousePosition)) - (new Vector2(0.5f, 0.5f));
				float ratioX = Mathf.Abs(posRatio.x);
				if(ratioX >= DeadZoneXCenterBased)
				{
					// 0 at the dead zone edge, 1 at the screen edge: dead zone 0.33 and ratio
					// 0.415 give 0.5, i.e. 10.665 units per second at ScrollSpeed2 21.33.
					float pow = (ratioX - DeadZoneXCenterBased) / (0.5f - DeadZoneXCenterBased);
					_posScrollOffset += new Vector3(Mathf.Sign(posRatio.x) * pow * ScrollSpeed2 * Time.deltaTime, 0, 0);
				}
			}
			else if(ScrollMotionType == E_ScrollMotionType.MomentumBased)
			{	
				Vector2 posRatio = (Vector2)(Camera.main.ScreenToViewportPoint(Input.mousePosition)) - (new Vector2(0.5f, 0.5f));
				float xRatio = Mathf.Clamp(Mathf.Abs(posRatio.x), 0f, 0.5f);
				float dir = Mathf.Sign(posRatio.x);
				float yRatio = Mathf.Clamp(Mathf.Abs(posRatio.y), 0f, 0.5f);
				// Edge push applies only while the button is held, the pointer is inside the
				// vertical band, and a character is being picked without simulated drag.
				if(xRatio >= DeadZoneXCenterBased && yRatio <= DeadZoneYBoundBased && Input.GetMouseButton(0) && TPSingleton<CampEntitiesSlotsManager>.Get(false)._SlotPickingCharacter != null && TPSingleton<CampEntitiesSlotsManager>.Get(false)._SlotPickingCharacter.SimulateDrag == false)
				{
					// Returning here also skips the range clamp and mouse registration below for
					// this frame.
					if((dir < 0 && _posScrollOffset.x <= CamOffsetRange.x) || (dir > 0 && _posScrollOffset.x >= CamOffsetRange.y))
					{
						// don't scroll anymore - we are at the limits
						return;
					}
					else
					{
						if(_momentumV.x == 0)
						{
							OnStartScrolling();
						}

						float pow = (xRatio - DeadZoneXCenterBased) / (0.5f - DeadZoneXCenterBased);

						// Exponential on the edge ("hyper mode")
						if(xRatio >= 0.46f) // hard coded edge threshold
						{
							// Doubles the push within 0.04 of the screen edge.
							pow *= 2f;
						}

						if(_momentumV.x != 0 && Mathf.Sign(_momentumV.x) != dir) // changing dir
						{
							// A push against current momentum is multiplied by ChangeDirBoost so
							// reversing is quick.
							pow *= ChangeDirBoost;
						}

						float momentumX = _momentumV.x;
						// E.g. gain 1, pow 0.5, deltaTime 0.02 adds 0.01 per frame, capped at
						// MaxMomentum.
						momentumX += dir * MomentumGain * pow * Time.deltaTime;
						if(Mathf.Abs(momentumX) > MaxMomentum)
						{
							momentumX = Mathf.Sign(momentumX) * MaxMomentum;
						}
						_momentumV = new Vector2(momentumX, _momentumV.y);		
					}
				}
				else
				{
					// Drag mode: button held with no character picked, or picking mode with a
					// simulated drag.
					if(Input.GetMouseButton(0) && (TPSingleton<CampEntitiesSlotsManager>.Get(false)._SlotPickingCharacter == null || (TPSingleton<CampEntitiesSlotsManager>.Get(false)._SlotPickingMode && TPSingleton<CampEntitiesSlotsManager>.Get(false)._SlotPickingCharacter.SimulateDrag)))
					{
						// Set the current mouse pos as the register one
						if(Input.GetMouseButtonDown(0))
						{
							_mouseRegisteredPosition = Input.mousePosition;
						}

						// Compute momentum based on the distance / time taken between two frames
						float momentumX = 0f;
						if(_mouseRegisteredPosition != Input.mousePosition)
						{
							// Dragging left (mouse x falling) scrolls right: a 100 px move at
							// deltaTime 0.016 gives 100*0.016*0.35 = 0.56.
							momentumX = (_mouseRegisteredPosition.x - Input.mousePosition.x) * Time.deltaTime * drag_scrolling_speed;
							_mouseRegisteredPosition = Input.mousePosition;
						}
						else
						{
							momentumX = 0f;
						}

						// Cap speed to avoid high velocity using the 'drag' mode
						if(Mathf.Abs(momentumX) > MaxDragSpeed)
						{
							momentumX = Mathf.Sign(momentumX) * MaxDragSpeed;
						}

						// starting point anyway
						_momentumV = new Vector2(momentumX, 0);
					}
					// No longer pressing -> we want the camera to stop 'naturally' as a result of forces
					else if(Mathf.Abs(_momentumV.x) > 0f)
					{
						// With no input, momentum decays toward zero and is snapped to zero,
						// ending the scroll, once at or below MinMomentum.
						NGUIMath.SpringDampen(ref _momentumV, MomentumDampenStrength, Time.deltaTime);
						if(Mathf.Abs(_momentumV.x) <= MinMomentum)
						{
							_momentumV = Vector2.zero;
							
							OnStopScrolling();
						}
					}				
				}

				// move
				if(Mathf.Abs(_momentumV.x) > 0f)
				{
					_posScrollOffset += new Vector3(_momentumV.x, 0f, 0f);					
				}

				// Check for closest spot (using the speed at which we are scrolling)
				GoToCampRoomSpot.RefreshClosestSpotSelected();
			}
			
			// Registered every frame so the next drag delta covers one frame of mouse movement.
			_mouseRegisteredPosition = Input.mousePosition;
			
			// Clamps to the range; in MomentumBased mode hitting a limit also kills momentum and
			// ends the scroll.
			if(_posScrollOffset.x < CamOffsetRange.x)
			{
				_posScrollOffset = new Vector3(CamOffsetRange.x, _posScrollOffset.y, _posScrollOffset.z);

				if(ScrollMotionType == E_ScrollMotionType.MomentumBased)
				{
					_momentumV = Vector2.zero;
					OnStopScrolling();
				}
			}
			else if(_posScrollOffset.x > CamOffsetRange.y)
			{
				_posScrollOffset = new Vector3(CamOffsetRange.y, _posScrollOffset.y, _posScrollOffset.z);

				if(ScrollMotionType == E_ScrollMotionType.MomentumBased)
				{
					_momentumV = Vector2.zero;
					OnStopScrolling();
				}
			}
		}
	}

	/// <summary>
	/// Without dontWait this only raises _WaitingToBeDrunk; the effect starts when StartBeingDrunk
	/// is called.
	/// </summary>
	public void BeDrunk(float duration, bool dontWait = false)
	{
		_drunkDuration = duration;

		if(dontWait)
		{
			StartBeingDrunk();
		}
		else
		{
			_WaitingToBeDrunk = true;
		}
	}

	public void StartBeingDrunk()
	{
		_WaitingToBeDrunk = false;

		TPSingleton<SoundManager>.Get(false).PlayGetDrunkSound();
		
		_drunkStartTime = Time.time;
		_animator.SetBool("IsDrunk", true);
	}

	public void StopBeingDrunk()
	{
		_drunkStartTime = -1;
		_animator.SetBool("IsDrunk", false);
	}

	private void UpdateDrunkness()
	{
		// Ends the effect once the stored duration has elapsed since StartBeingDrunk.
		if(_drunkStartTime != -1 && (Time.time >= (_drunkStartTime + _drunkDuration)))
		{
			StopBeingDrunk();
		}
	}

	public void PlayFightFx()
	{
		_animator.SetTrigger("Fight");
	}

	public void OnAutoScrollComplete()
	{
		// Snaps exactly to the target in case the tween stops short of it.
		_posScrollOffset = new Vector3(_autoScrollTargetPosX, _posScrollOffset.y, _posScrollOffset.z);

		_IsAutoScrolling = false;

		if(_reenableManualScrollingAfter)
		{
			OnStopScrolling();
			// Not forced, so if DayManager is advancing time manual scrolling stays off.
			EnableManualScrolling(true);
		}
		
	}

	//------------------------------- Events -----------------------------
	public void OnStartScrolling()
	{
		_IsScrolling = true;
		
		// While scrolling the hover display is hidden, except in slot picking mode where it is
		// left alone.
		if(TPSingleton<CampEntitiesSlotsManager>.Get(false)._SlotPickingMode == false)
		{
			TPSingleton<EntityHighligther>.Get(false).HideHover(true, false);
		}
	}
	
	public void OnStopScrolling()
	{
		_IsScrolling = false;
		
		if(TPSingleton<CampEntitiesSlotsManager>.Get(false)._SlotPickingMode == false)
		{
			TPSingleton<EntityHighligther>.Get(false).HideHover(false, false);
		}
	}

	//----------------------------- NGUI events -------------------------

	// Right border hovered over
	public void OnRightBorderHoveredOver()
	{
		// Border hover events set the ScreenBorders direction; hovering out of either border stops
		// it.
		_direction = 1;
	}

	// Right border hovered out
	public void OnRightBorderHoveredOut()
	{
		_direction = 0;
	}

	// Left border hovered over
	public void OnLeftBorderHoveredOver()
	{
		_direction = -1;
	}
	
	// Left border hovered out
	public void OnLeftBorderHoveredOut()
	{
		_direction = 0;
	}

	//------------------------------- from TPBehavior -----------------------------------------
	protected override void DebugInputs()
	{
		base.DebugInputs();

		if(Input.GetKeyDown(KeyCode.F2))
		{
			// F2 toggles manual scrolling based on whether a scroll mode is currently active.
			EnableManualScrolling(ScrollMotionType == E_ScrollMotionType.None);
		}

		if(Input.GetKeyDown(KeyCode.F3))
		{
			TPSingleton<Logic>.Get(false).EnableCampHUD(true);
		}

		if(Input.GetKeyDown(KeyCode.F4))
		{
			TPSingleton<Logic>.Get(false).EnableCampHUD(false);
		}
	}

}
