/*
 * On button release, looks up the active profile's current season and race and loads the career
 * race scene for that race's track.
 */
using UnityEngine;

/// <summary>
/// Start career race on button action.
/// </summary>
[RequireComponent(typeof(BSGUIButton))]
[AddComponentMenu("Racer/BSGUI/Actions/Button/Start Career Race")]
public class  StartCareerRaceOnButton : MonoBehaviour 
{
	public BSGUIButton button;
	public string[] trackNames;
	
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
			CareerManager.SeasonData sd = CareerManager.Instance.Season(p);
			
			// p.race indexes the season's track list, and the resulting id indexes trackNames.
			// Example: tracks {4, 1, 7} with race 1 give id 1 and the screen trackNames[1].
			int trackId = sd.tracks[p.race];
			
			LoadingScreen.Instance.LoadScene("career_race",trackNames[trackId], false);
			
		}
	}
}
