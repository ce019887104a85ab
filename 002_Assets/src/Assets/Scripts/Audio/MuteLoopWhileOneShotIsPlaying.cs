/*
 * Fades the looping track music, found by the "track_music" tag, to silence over half a second
 * when the linked one-shot starts, and back to full volume when it finishes.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Racer/Audio/Mute Loop while one shot is playing")]
public class MuteLoopWhileOneShotIsPlaying : MonoBehaviour
{
	public OneShot			oneShot;
	
	public void Reset()
	{
		oneShot = GetComponent<OneShot>();
	}
	
	public void OnEnable()
	{
		oneShot.OnClipStarted += OnStart;
		oneShot.OnClipFinished += OnFinish;
	}
	
	public void OnDisable()
	{
		oneShot.OnClipStarted -= OnStart;
		oneShot.OnClipFinished -= OnFinish;
	}
	
	private void OnStart()
	{
		StartCoroutine(ChangeVolume(0.0f));
	}
	
	private void OnFinish()
	{
		StartCoroutine(ChangeVolume(1.0f));
	}
	
	/// <summary>
	/// Steps from the current volume to newVolume over 0.5 s of frame time, then sets the final
	/// value exactly. Does nothing if no tagged object or LoopWhileActive is found.
	/// </summary>
	private IEnumerator ChangeVolume(float newVolume)
	{
		GameObject loopObject = GameObject.FindWithTag("track_music");
		if (loopObject != null)
		{
			LoopWhileActive loop = loopObject.GetComponent<LoopWhileActive>();
			if (loop != null)
			{
				float time = 0.0f;
				float startVolume = loop.Volume;
				while (time < 0.5f)
				{
					loop.Volume = Mathf.Lerp(startVolume, newVolume, Mathfx.Linstep(time, 0.0f, 0.5f));
					time += Time.deltaTime;
					yield return null;
				}
				loop.Volume = newVolume;
			}
		}
		yield break;
	}
}
