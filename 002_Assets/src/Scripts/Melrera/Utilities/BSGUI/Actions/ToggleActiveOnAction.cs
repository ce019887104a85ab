/*
 * Flips the active state of each listed object when this object's Clickable reports the chosen
 * event type, through either its click or its enter event. Listeners follow the component's
 * enabled state.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;
[RequireComponent(typeof(Clickable))]
[AddComponentMenu("Melrera/BSGUI/Actions/Toggle Active")]
public class ToggleActiveOnAction : MonoBehaviour
{
	public ClickedEvent action;
	public Clickable clickable;
	public GameObject[] objects;
	public bool recursive;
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
				// With recursive set, the whole hierarchy takes the opposite of the root's own
				// flag, so children end up uniform.
				g.SetActiveRecursively(!g.active);
			}
			else
			{
				g.active = !g.active;
			}
		}
	}
}
