/*
 * Creates a new career profile named from a text field when the button is released, and makes the
 * value returned by New the active profile.
 */
using UnityEngine;

/// <summary>
/// New profile.
/// </summary>
[AddComponentMenu("Racer/BSGUI/Actions/Button/New Profile")]
[RequireComponent(typeof(BSGUIButton))]
public class NewProfileOnButtonAction : MonoBehaviour 
{
	public BSGUIButton button;
	public CustomFont text;
	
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
			// The text is read at release time, not when the component is enabled.
			CareerManager.Instance.ActiveProfile = CareerManager.Instance.New(text.Text);
		}
	}
}
