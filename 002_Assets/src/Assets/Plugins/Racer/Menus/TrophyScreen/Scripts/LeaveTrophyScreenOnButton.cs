/*
 * When the attached button is released, asks the career manager to hide the trophy screen for
 * whichever profile is currently active.
 */
using UnityEngine;

[AddComponentMenu("Racer/BSGUI/Actions/Button/Leave Trophy Screen")]
public class  LeaveTrophyScreenOnButton : MonoBehaviour 
{
	public BSGUIButton button;
	
	public void Reset()
	{
		button = GetComponent<BSGUIButton>();
	}
	
	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps exactly one handler attached while the
	/// component is enabled.
	/// </summary>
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
			CareerManager.Profile p = CareerManager.Instance[CareerManager.Instance.ActiveProfile];
			CareerManager.Instance.HideTrophyScreen(p);
		}
	}
}
