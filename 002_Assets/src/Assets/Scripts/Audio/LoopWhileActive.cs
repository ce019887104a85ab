/*
 * Keeps a looping clip playing from the pool while this component is enabled, and stops it on
 * disable.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Racer/Audio/Loop while active")]
public class LoopWhileActive : MonoBehaviour
{
	public AudioClip			clip;
	public bool					is3D;
	
	private AudioPool.Handle	handle;
	
	/// <summary>
	/// Reads 1 and ignores writes while no clip is playing.
	/// </summary>
	public float Volume
	{
		get { return (handle != null && handle.Valid) ? handle.Volume : 1.0f; }
		set { if (handle != null && handle.Valid) handle.Volume = value; }
	}
	
	public void OnEnable()
	{
		StartCoroutine(DelayedStart());
	}
	
	public void OnDisable()
	{
		if (handle != null)
			handle.Stop();
	}
	
	/// <summary>
	/// Waits two frames before asking the pool; in 3D mode the sound follows this transform.
	/// </summary>
	private IEnumerator DelayedStart()
	{
		yield return null;
		yield return null;
		if (is3D)
			handle = AudioPool.Instance.Play(clip, this.transform);
		else
			handle = AudioPool.Instance.Play(clip);
		if (handle != null)
			handle.Looped = true;
	}
}
