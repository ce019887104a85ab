/*
 * Sets the synchronised clock's time lock to a fixed value when the button is released.
 */
using UnityEngine;

/// <summary>
/// Set clock locked on button.
/// </summary>
[AddComponentMenu("Racer/BSGUI/Actions/Button/Lock Clock")]
[RequireComponent(typeof(BSGUIButton))]
public class SetClockLockedOnButton : MonoBehaviour 
{
	public BSGUIButton button;
	public bool newLock;
	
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
			// Writes the same configured value on every release rather than toggling, so locking
			// and unlocking take two components with different newLock values.
			SynchronisedClock.Instance.LockTime = newLock;
		}
	}
}
