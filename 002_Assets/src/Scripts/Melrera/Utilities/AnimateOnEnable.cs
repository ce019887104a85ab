/*
 * On each enable, plays the linked PlayAnimation after waiting one frame and then waiting until
 * the player has a target.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;
[RequireComponent(typeof(PlayAnimation))]
[AddComponentMenu("Melrera/Utilities/Animate On Enable")]
public class AnimateOnEnable : MonoBehaviour
{
	public PlayAnimation player;
	public void Reset()
	{
		player = GetComponent<PlayAnimation>();
	}
	public void OnEnable()
	{
		StartCoroutine(DelayedPlay());
	}
	IEnumerator DelayedPlay()
	{
		// The one-frame wait gives Clickable time to work out Entered before the animation starts.
		yield return null;//must delay in order for Clickable to accurately calculate Entered
		while(player.target == null)
		{
			// Re-fetches the PlayAnimation from the same object every frame until its target is
			// set.
			player = player.gameObject.GetComponent<PlayAnimation>();
			yield return null;
		}
		player.Play();
	}
}
