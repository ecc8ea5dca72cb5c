using UnityEngine;
using System;

/// <summary>
/// Visual content of a room: props, ambience source, day-time lookup textures and camera scroll
/// range.
/// </summary>
public class RoomContent : TPBehavior
{
	public GameObject						PropsGO;
	[SerializeField] protected AudioClip	AmbientSfxClip;
	protected AudioSource					_ambientSource;

	public Texture2D[]						DayTimeLUTs =												new Texture2D[4];		// Morning, afternoon, evening, night (order = DayTimeIndex)
	
	// This holds the Vector2 values of the camera's scrollRange
	public Vector2							CamScrollRange =											Vector2.zero;			// RoomContent's CamScrollRangeY gameObject's position Y at the start and end
	
	
	public RoomContentDebug					CustomDebug;
	
	[Serializable]
	public class RoomContentDebug
	{
	}




	protected override void Awake()
	{
		base.Awake();
		
		// This'll make sure our camera range is adapted to the screen specifications
		RefreshCameraScrollRange();

		// Save ambient source ref and set its audio clip (always at runtime because we don't know if we need it just yet and it allows us inspector tweaking)
		_ambientSource = GetComponent<AudioSource>();
		// playAgain is false, so assigning the clip here never starts playback.
		SetAmbient(AmbientSfxClip, false);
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
		
		UpdateMyDayTimeAffectedContent();
	}


	protected override void OnDisable()
	{
		base.OnDisable();
	}
	
	// Makes our children with DayTimeAffectedContent (DaytimeContent/NighttimeContent/MorningContent/...) UpdateDayTimeAffectedContent now (so we don't have to wait for next day)
	// Message is sent on their gameObject directly, not this gameObject!
	public void UpdateMyDayTimeAffectedContent()
	{
		// The broadcast reaches this object and all its children. DontRequireReceiver keeps it
		// silent when none handle the message.
		BroadcastMessage("UpdateDayTimeAffectedContent", SendMessageOptions.DontRequireReceiver);
	}


    // PLAY *OR* STOP ROOM SOUND
    public void PlayAmbient(bool play=true)
    {
		// Returns when the source is already in the requested state, so a playing ambience is not
		// restarted.
		if (_ambientSource == null || _ambientSource.isPlaying == play) { return; }
		
		if (play) {
			_ambientSource.Play();
		} else {
			_ambientSource.Stop();
		}
    }
	
	
	// SET ROOM SOUND
	// if clip is not set, it will set it back to the clip hardcoded in the inspector! useful for rooms with no props, that sometimes still need ambience (see the "secret base" room for ex.)
	// playAgain is only used in cases where we want to change the sound while it's currently playing and we want to hear it immediately effective (see some sitings for OptionLoopSound)
	public void SetAmbient(AudioClip clip=null, bool playAgain=true)
	{
		if (_ambientSource == null) { return; }
		
		if (clip == null) {
			clip = AmbientSfxClip;
		}
		
		// The same clip is a no-op, so playAgain does not restart it.
		if (clip == _ambientSource.clip) { return; }
		
		_ambientSource.clip = clip;
		
		if (playAgain) {
			_ambientSource.Play();
		}
	}
	
	
	// Handy to compute the camscrollRangeY of the RoomContent script when the screen aspect ratio might be different than the regular 16/9
	public void RefreshCameraScrollRange()
	{
		// Only if a camera scroll range is defined
		if (CamScrollRange == Vector2.zero) { return; }
		
		float sRangeDistance = 10.1f;								// distance between the walls and the scroll range limits for the ideal aspect ratio
		float sIdealAspectRatio = 16f / 9f;
		float sAspectRatio = Camera.main.aspect;
		
		// STEP 1: left and right scroll range are pushed back to the walls
		CamScrollRange.x -= sRangeDistance;
		CamScrollRange.y += sRangeDistance;
		
		// STEP 2: left and right scroll range are shrunk again by the distance adapted to the current aspect ratio
		float sRestoreDx = sRangeDistance * sAspectRatio / sIdealAspectRatio;
		CamScrollRange.x += sRestoreDx;
		CamScrollRange.y -= sRestoreDx;
	}
	
	
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
