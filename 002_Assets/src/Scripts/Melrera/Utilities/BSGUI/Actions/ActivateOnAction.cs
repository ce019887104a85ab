/*
 * Sets every listed object active or inactive when the Clickable on this object reports the chosen
 * event type. Both its click and enter events go to the same check, so the action can be a press,
 * release, enter or exit. Handlers are added in OnEnable and removed in OnDisable, so each enable
 * adds exactly one pair.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;
using Melrera;
[RequireComponent(typeof(Clickable))]
[AddComponentMenu("Melrera/BSGUI/Actions/Activate")]
public class ActivateOnAction : MonoBehaviour
{
	public ClickedEvent action;
	public Clickable clickable;
	public GameObject[] objects;
	public bool recursive;
	public bool activate = true;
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
			DoActivation();
		}
	}
	/// <summary>
	/// Enter and exit events take the same path as clicks, so hovering in or out can also trigger
	/// the change.
	/// </summary>
	void HandleClickableenterChanged (Clickable sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		if(type == action)
		{
			DoActivation();
		}
	}
	void DoActivation()
	{
		foreach(GameObject g in objects)
		{
			if(recursive)
			{
				// Applies the same state to every child, regardless of each child's current state.
				g.SetActiveRecursively(activate);
			}
			else
			{
				g.active = activate;
			}
		}
	}
}
