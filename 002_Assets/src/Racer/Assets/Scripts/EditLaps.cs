/*
 * Stepper for the lap count on SinglePlayerTracker: each time it is enabled it loads the preset
 * for the current track from lapsForTracks and shows it. Released taps on the buttons then add or
 * subtract one within min..max (1..9 by default), hiding the button whose bound was reached and
 * showing the opposite one again.
 */
using UnityEngine;

[AddComponentMenu("Racer/Garage/Edit Laps")]
public class EditLaps : MonoBehaviour {

	public BSGUIButton decrement;
	public BSGUIButton increment;
	public int min = 1;
	public int max = 9;
	public int[] lapsForTracks;
	public TextMesh text;
	
	public void OnEnable() {
		decrement.changed += HandleDecrementchanged;
		increment.changed += HandleIncrementchanged;
		// Track indexes lapsForTracks directly, so the array needs an entry for every track index,
		// and each re-enable overwrites any laps chosen earlier.
		SinglePlayerTracker.Instance.Laps = lapsForTracks[SinglePlayerTracker.Instance.Track];
        text.text = SinglePlayerTracker.Instance.Laps.ToString();
	}
	
	public void OnDisable() {
		decrement.changed -= HandleDecrementchanged;
		increment.changed -= HandleIncrementchanged;
	}
	
	#region Event handlers
	private void HandleIncrementchanged (BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type) {
		if(type != ClickedEvent.released) return;
		SinglePlayerTracker.Instance.Laps = Mathf.Clamp(SinglePlayerTracker.Instance.Laps + 1, min, max);
		text.text = SinglePlayerTracker.Instance.Laps.ToString();
		if(SinglePlayerTracker.Instance.Laps == max)
			increment.gameObject.active = false;
		decrement.gameObject.active = true;
	}
	
	private void HandleDecrementchanged (BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type) {
		if(type != ClickedEvent.released) return;
		SinglePlayerTracker.Instance.Laps = Mathf.Clamp(SinglePlayerTracker.Instance.Laps - 1, min, max);
		text.text = SinglePlayerTracker.Instance.Laps.ToString();
		if(SinglePlayerTracker.Instance.Laps == min) 
			decrement.gameObject.active = false;
		increment.gameObject.active = true;
	}
	#endregion
}
