/*
 * Stepper for the player count on a MatchmakingOnButton: on enable it seeds the count from the
 * number already in the label. Released taps then change it by one within min..max (2..4 by
 * default), write it back to the label and hide the button at its bound.
 */
using UnityEngine;

[AddComponentMenu("Racer/Garage/Edit Players")]
public class EditPlayers : MonoBehaviour {

	public BSGUIButton decrement;
	public BSGUIButton increment;
	public int min = 2;
	public int max = 4;
	public TextMesh text;
    public MatchmakingOnButton matchmaking;

	public void OnEnable() {
		decrement.changed += HandleDecrementchanged;
		increment.changed += HandleIncrementchanged;
        // The label serves as the stored value between enables; int.Parse throws if it does not
        // hold a plain integer, and a value such as 7 is clamped to 4 with the increment button
        // hidden.
        matchmaking.players = Mathf.Clamp(int.Parse(text.text), min, max);
        if (matchmaking.players == max)
            increment.gameObject.active = false;
        if (matchmaking.players == min)
            decrement.gameObject.active = false;
	}
	
	public void OnDisable() {
		decrement.changed -= HandleDecrementchanged;
		increment.changed -= HandleIncrementchanged;
	}
	
	#region Event handlers
	private void HandleIncrementchanged (BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type) {
		if(type != ClickedEvent.released) return;
        matchmaking.players = Mathf.Clamp(matchmaking.players + 1, min, max);
		text.text = matchmaking.players.ToString();
		if(matchmaking.players == max)
			increment.gameObject.active = false;
		decrement.gameObject.active = true;
	}
	
	private void HandleDecrementchanged (BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type) {
		if(type != ClickedEvent.released) return;
        matchmaking.players = Mathf.Clamp(matchmaking.players - 1, min, max);
        text.text = matchmaking.players.ToString();
        if (matchmaking.players == min) 
			decrement.gameObject.active = false;
		increment.gameObject.active = true;
	}
	#endregion
}
