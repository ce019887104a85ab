using UnityEngine;

using Melrera;

/// <summary>
/// A simple audio script that wraps AudioSource.PlayOneShot and allows it to be invoked.
/// </summary>
[AddComponentMenu("Melrera/Utilities/Play One Shot")]
public class PlayOneShot : MonoBehaviour
{
	public AudioSource source;
	public AudioClip clip;
	public float volume = 1.0f;

	public void Reset()
	{
		source = GetComponent<AudioSource>();
	}
	[ContextMenu("Play")]
	public void Play()
	{
		// PlayOneShot does not interrupt the clip already playing on the source. volume scales
		// this shot only.
		source.PlayOneShot(clip, volume);
	}
}
