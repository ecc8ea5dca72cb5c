// Replacement for NGUI: UIPlaySound; Play plays its clip once through an audio source on its object.
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
	public float volume = 1f;

	public void Play()
	{
		if (audioClip != null) gameObject.AddMissingComponent<AudioSource>().PlayOneShot(audioClip, volume);
	}
}
