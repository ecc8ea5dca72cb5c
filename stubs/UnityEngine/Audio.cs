// Stand-in for the Unity engine (UnityEngine.AudioClip, AudioSource, AudioListener): keep the values set, play nothing.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, mute, ignoreListenerVolume, playOnAwake = true;
		bool _playing;

		// True from Play until Stop or Pause: the clips never end here.
		public bool isPlaying => _playing;
		public void Play() => _playing = true;
		public void Stop() => _playing = false;
		public void Pause() => _playing = false;
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
		public static bool pause;
	}
}
