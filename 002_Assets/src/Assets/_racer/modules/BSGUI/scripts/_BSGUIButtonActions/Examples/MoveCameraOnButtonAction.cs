/*
 * Snaps a target object to the world position and rotation of a chosen transform when the button
 * is released. There is no animation, and scale is left alone.
 */
using UnityEngine;

/// <summary>
/// Moves the camera on button action.
/// </summary>
[RequireComponent(typeof(BSGUIButton))]
[AddComponentMenu("Racer/BSGUI/Actions/Button/Move Camera")]
public class MoveCameraOnButtonAction : MonoBehaviour 
{
	public BSGUIButton button;
	public GameObject target;
	public Transform newTransform;
	
	public void Reset()
	{
		button = GetComponent<BSGUIButton>();
	}
	
	public void OnEnable()
	{
		button.changed += HandleButtonchanged;
	}
	public void OnDisable()
	{
		button.changed -= HandleButtonchanged;
	}
	void HandleButtonchanged (BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		if(type == ClickedEvent.released)
		{
			// Both target and newTransform must be assigned, or the release throws.
			target.transform.position = newTransform.position;
			target.transform.rotation = newTransform.rotation;
		}
	}
}
