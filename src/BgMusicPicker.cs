using System;
using UnityEngine;


[RequireComponent (typeof (AudioSource))]
public class BgMusicPicker : TPBehavior
{
	public                   AudioClip[] MusicClips;                                                      // The music clips available for BG musics
	[SerializeField] private AudioSource _source;                                                         // This component's audiosource (*) auto-assigned - see Awake()
	
	private int              _currentClipIndex;
	
	public BgMusicPickerDebug CustomDebug;
	[Serializable]
	public class BgMusicPickerDebug
	{
	}


	
	protected override void Awake()
	{
		base.Awake();
		
		if (_source == null) { _source = GetComponent<AudioSource>(); }
		
		// A chosen clip repeats until Play, PlayNext or Stop is called.
		_source.loop = true;
		_currentClipIndex = 0;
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
	
	
	// Stops the currently playing clip (if there's one playing)
	public void Stop()
	{
		if (_source == null) { return; }
		
		_source.Stop();
	}
	
	
	// Picks a random clip and starts playing it
	public void PlayRandom()
	{
		if (_source == null || MusicClips == null || MusicClips.Length == 0) { return; }
		
		int random = UnityEngine.Random.Range(0, MusicClips.Length);
		Play(random);
	}
	
	
	// Plays the clip at index=index; if index is left default, plays a random clip
	public void Play(int index=-1)
	{
		if (_source == null || MusicClips == null || MusicClips.Length == 0) { return; }
		
		// -1 hands over to PlayRandom, which always passes a valid index back.
		if (index == -1) {
			PlayRandom();
			return;
		}
		
		// The index must lie within MusicClips. Only a null entry is skipped; the current index is
		// kept.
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
	}
	
	
	// Plays the next clip after the current playing clip
	public void PlayNext()
	{
		// Wraps to the first clip. With 3 clips, index 2 goes to 0. MusicClips must be non-empty,
		// since this path has no length check.
		Play((_currentClipIndex + 1) % MusicClips.Length);
	}

	
	protected override void DebugInputs()
	{
		base.DebugInputs();
	}
}
