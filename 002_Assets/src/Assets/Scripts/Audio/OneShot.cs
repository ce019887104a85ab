/*
 * Plays its clip once from the pool at the end of the frame it is enabled in, announcing start and
 * finish through its events.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Racer/Audio/One Shot")]
public class OneShot : MonoBehaviour
{
	public AudioClip			clip;
	
	public event AudioHandle.ClipFinished OnClipStarted;
	public event AudioHandle.ClipFinished OnClipFinished;
	
	public void OnEnable()
	{
		StartCoroutine(DelayedPlay());
	}
	
	private void OnFinished()
	{
		if (OnClipFinished != null)
			OnClipFinished();
	}
	
	private IEnumerator DelayedPlay()
	{
		yield return new WaitForEndOfFrame();
		AudioPool.Handle handle = AudioPool.Instance.Play(clip);
		// Neither event is raised if the pool had no free handle or the clip has no category.
		if (handle != null)
		{
			handle.AddOnFinishedListener(OnFinished);
			if (OnClipStarted != null)
				OnClipStarted();
		}
		yield break;
	}
}
