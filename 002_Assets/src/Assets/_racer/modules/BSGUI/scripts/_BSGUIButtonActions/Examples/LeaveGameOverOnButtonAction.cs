/*
 * On button release, sends the player either to the main menu or to the career lobby. The choice
 * depends on whether the active profile's last season is the final entry in the career manager's
 * season list.
 */
using UnityEngine;

/// <summary>
/// Leave game over on button action.
/// </summary>
[AddComponentMenu("Racer/BSGUI/Actions/Button/Leave game Over")]
[RequireComponent(typeof(BSGUIButton))]
public class LeaveGameOverOnButtonAction : MonoBehaviour 
{
	public BSGUIButton button;
	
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
			CareerManager.Profile p = CareerManager.Instance[CareerManager.Instance.ActiveProfile];
			// Example: with three seasons, a lastSeason of 2 equals Length - 1, so it is set to -1
			// before the menu loads; any other value goes to the lobby.
			if(p.lastSeason == CareerManager.Instance.seasons.Length -1)
			{
				p.lastSeason = -1;
				LoadingScreen.Instance.LoadScene("Menu",string.Empty, true);
			}
			else
				LoadingScreen.Instance.LoadScene("career_lobby",string.Empty, true);
			
		}
	}
}
