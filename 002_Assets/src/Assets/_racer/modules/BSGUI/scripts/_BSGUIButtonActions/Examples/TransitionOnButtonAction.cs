/*
 * Switches the transition manager to a named menu when the button is released.
 */
using UnityEngine;

/// <summary>
/// Transition on button action.
/// </summary>
[RequireComponent(typeof(BSGUIButton))]
[AddComponentMenu("Racer/BSGUI/Actions/Button/Transition")]
public class TransitionOnButtonAction : MonoBehaviour 
{
	public BSGUIButton button;
	public TransitionManager transition;
	public string destination = string.Empty;
	
	public void Reset()
	{
		button = GetComponent<BSGUIButton>();
		// Reset takes the first TransitionManager found in the scene and defaults the destination
		// to this GameObject's name, so an object named after its menu needs no further setup.
		transition = FindObjectOfType(typeof(TransitionManager)) as TransitionManager;
		destination = name;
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
			transition.SwitchMenu(destination);
		}
	}
}
