// Stand-in for the Unity engine (UnityEngine.AudioClip, AudioSource, AudioListener): keep the values set, play nothing
// but say on the console which clip is played ("[Sound] <clip>").
namespace UnityEngine
{
	public sealed class AudioClip : Object { }

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, ignoreListenerVolume;
		bool _playing;

		// True from Play until Stop: the clips never end here.
		public bool isPlaying => _playing;
		public void Play() { _playing = true; Played(clip); }
		public void Stop() => _playing = false;
		public void PlayOneShot(AudioClip clip, float volumeScale) => Played(clip);

		static void Played(AudioClip clip)
		{
			if (clip != null) System.Console.WriteLine("[Sound] " + clip.name);
		}
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}
}
