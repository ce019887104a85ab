/*
 * Logs and plays the linked PlayAnimation each time something enters this object's trigger. Reset
 * links the PlayAnimation on the same object.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;
[AddComponentMenu("Melrera/Utilities/Animate On Trigger Enter")]
public class AnimateOnTriggerEnter : MonoBehaviour
{
	public PlayAnimation player;
	public void Reset()
	{
		player = GetComponent<PlayAnimation>();
	}
	public void OnTriggerEnter()
	{
		Debug.Log("AnimateOnTriggerEnter->OnTriggerEnter");
		player.Play();
	}
}
