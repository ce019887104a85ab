/*
 * Restarts the current career race on button release by hiding the loading screen at once and
 * reloading the career race scene for the current track.
 */
using UnityEngine;

[AddComponentMenu("Racer/BSGUI/Actions/Button/Restart Career Race")]
[RequireComponent(typeof(BSGUIButton))]
public class  RestartCareerraceOnButton : MonoBehaviour 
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
			LoadingScreen.Instance.HideNow();
			// Every "-r" is removed from the track name, so "coast-r" would load the screen
			// "coast".
			LoadingScreen.Instance.LoadScene("career_race",CareerWorldBuilder.Instance.TrackName.Replace("-r", string.Empty), false);
		}
	}
}
