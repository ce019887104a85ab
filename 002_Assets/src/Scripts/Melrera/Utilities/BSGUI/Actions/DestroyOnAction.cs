/*
 * Destroys every listed object when this object's Clickable reports the chosen event type, through
 * either its click or its enter event. Handlers are added on enable and removed on disable.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;
[RequireComponent(typeof(Clickable))]
[AddComponentMenu("Melrera/BSGUI/Actions/Destroy")]
public class DestroyOnAction : MonoBehaviour
{
	public ClickedEvent action;
	public Clickable clickable;
	public GameObject[] objects;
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
			DoDestroy();
		}
	}
	void HandleClickableenterChanged (Clickable sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		if(type == action)
		{
			DoDestroy();
		}
	}
	void DoDestroy()
	{
		foreach(GameObject g in objects)
		{
			// Unity's Destroy takes effect at the end of the frame, so the objects still exist for
			// the rest of this frame.
			Destroy(g);
		}
	}
}
