// Replacement for NGUI: UIPlaySound; the sound itself is the host's, so Play does nothing.
using UnityEngine;

public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
	public float volume = 1f;

	public void Play() { }
}
