/*
 * Plays every listed PlayAnimation when this object's Clickable reports the chosen event type,
 * from either its click or its enter event. Handlers are added on enable and removed on disable,
 * so a disabled component reacts to nothing.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;
using Melrera;
[RequireComponent(typeof(Clickable))]
[AddComponentMenu("Melrera/BSGUI/Actions/Animate")]
public class AnimateOnAction : MonoBehaviour
{
	public ClickedEvent action;
	public Clickable clickable;
	public PlayAnimation[] objects;
	public void Reset()
	{
		clickable = GetComponent<Clickable>();
	}
	public void OnEnable()
	{
		clickable.clickChanged += HandleClickableclickChanged;
		clickable.enterChanged += HandleClickableenterChanged;
	}
	public void OnDisable()
	{
		clickable.clickChanged -= HandleClickableclickChanged;
		clickable.enterChanged -= HandleClickableenterChanged;
	}
	void HandleClickableclickChanged (Clickable sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		if(type == action)
		{
			DoAnimation();
		}
	}
	void HandleClickableenterChanged (Clickable sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		if(type == action)
		{
			DoAnimation();
		}
	}
	void DoAnimation()
	{
		// Players start in list order; an empty array does nothing.
		foreach(PlayAnimation a in objects)
		{
			a.Play();
		}
	}
}
