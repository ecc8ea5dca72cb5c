using System;
using UnityEngine;


[RequireComponent (typeof (AudioSource))]
public class BgMusicRotation : TPBehavior
{
	public                   AudioClip[] MusicClips;                                                      // The music clips available for BG musics
	
	private int              _currentClipIndex;
	private AudioSource      _source;																	  // This component's audiosource (*) auto-assigned - see Awake()
	/// <summary>
	/// Tracks whether playback was requested, as distinct from the source's own state, so Update
	/// can tell a finished clip from a deliberate stop.
	/// </summary>
	private bool			 _isPlaying;
	
	public BgMusicRotationDebug CustomDebug;
	[Serializable]
	public class BgMusicRotationDebug
	{
	}


	
	protected override void Awake()
	{
		base.Awake();
		
		_source = GetComponent<AudioSource>();
		_currentClipIndex = 0;
		_isPlaying = false;
	}


	protected override void Start()
	{
		base.Start();
	}
	


	protected override void Update()
	{
		base.Update();
		
		// If there is a clip playing and the source is done playing, start the next one
		if (_isPlaying && !_source.isPlaying) {
			PlayNext();
		}
	}
	
	
	protected override void OnEnable()
	{
		base.OnEnable();
	}
	
	
	protected override void OnDisable()
	{
		base.OnDisable();
	}
	
	
	// Stops the currently playing clip (if there's one playing)
	public void Stop()
	{
		if (_source == null) { return; }
		
		_source.Stop();
		_isPlaying = false;
	}
	
	
	// UNUSED - USE PlayNext() AFTER A CALL TO "Stop()" INSTEAD!!
	// Picks a random clip and starts playing it
	public void PlayRandom()
	{
		if (_source == null || MusicClips == null || MusicClips.Length == 0) { return; }
		
		int random = UnityEngine.Random.Range(0, MusicClips.Length);
		Play(random);
	}

	
	// Plays the clip at index=index
	private void Play(int index)
	{
		if (_source == null || MusicClips == null || MusicClips.Length == 0) { return; }

		// A null entry returns without advancing, so the index stays where it was.
		if (MusicClips[index] == null) { return; }
		
		// Save clip playing index so we can start the next/previous clip easily next
		_currentClipIndex = index;
		
		// If there's already a clip playing, stop it
		if (_source.isPlaying) {
			_source.Stop();
		}
		
		// Play the music
		_source.clip = MusicClips[_currentClipIndex];
		_source.Play();
		_isPlaying = true;
	}

	
	// Plays the next clip after the current playing clip;
	public void PlayNext()
	{
		// Wraps around. MusicClips must be non-empty, since this path has no length check.
		Play((_currentClipIndex + 1) % MusicClips.Length);
	}

	
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
