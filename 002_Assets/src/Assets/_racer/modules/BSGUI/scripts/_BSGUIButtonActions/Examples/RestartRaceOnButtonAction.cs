/*
 * Restarts the current single-player race on button release. It hides the loading screen
 * immediately and reloads the single-player race scene for the track the world builder reports.
 */
using UnityEngine;

/// <summary>
/// Restart race on button action.
/// </summary>
[RequireComponent(typeof(BSGUIButton))]
[AddComponentMenu("Racer/BSGUI/Actions/Button/Restart Race")]
public class RestartRaceOnButtonAction : MonoBehaviour 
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
			// String.Replace strips every "-r" in the name, not only a trailing one.
			LoadingScreen.Instance.LoadScene("singleplayer_race",SingleWorldBuilder.Instance.TrackName.Replace("-r", string.Empty), false);
		}
	}
}
