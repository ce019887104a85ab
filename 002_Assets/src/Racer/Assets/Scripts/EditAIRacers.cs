/*
 * Stepper for the AI opponent count kept on SinglePlayerTracker: Start sets it to 18 and shows it,
 * and each released tap on increment or decrement moves it by one within min..max, rewrites the
 * label, hides whichever button reached its bound and shows the other. The timeAttack object is
 * hidden on any increment and shown when the count falls to zero.
 */
using UnityEngine;

[AddComponentMenu("Racer/Garage/Edit AI Racers")]
public class EditAIRacers : MonoBehaviour {

    public BSGUIButton decrement;
	public BSGUIButton increment;
	public int min;
	public int max = 18;
	public TextMesh text;
    public GameObject timeAttack;

    public void OnEnable() {
        decrement.changed += HandleDecrementchanged;
		increment.changed += HandleIncrementchanged;
    }

	public void OnDisable() {
	    decrement.changed -= HandleDecrementchanged;
		increment.changed -= HandleIncrementchanged;
	}

    public void Start() {
        SinglePlayerTracker.Instance.TotalAI = 18;
        text.text = SinglePlayerTracker.Instance.TotalAI.ToString();
    }

#region Event handlers
	private void HandleIncrementchanged (BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type) {
		// Press and hold phases are ignored so that one tap changes the count only once.
		if(type != ClickedEvent.released) return;
		SinglePlayerTracker.Instance.TotalAI = Mathf.Clamp(SinglePlayerTracker.Instance.TotalAI + 1, min, max);
		text.text = SinglePlayerTracker.Instance.TotalAI.ToString();
		if(SinglePlayerTracker.Instance.TotalAI == max)
			increment.gameObject.active = false;
        timeAttack.active = false;
		decrement.gameObject.active = true;
	}

	private void HandleDecrementchanged (BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type) {
		if(type != ClickedEvent.released) return;
		SinglePlayerTracker.Instance.TotalAI = Mathf.Clamp(SinglePlayerTracker.Instance.TotalAI - 1, min, max);
		text.text = SinglePlayerTracker.Instance.TotalAI.ToString();
		if(SinglePlayerTracker.Instance.TotalAI == min) 
			decrement.gameObject.active = false;
        // With min left at its default of 0, this fires on the same tap that hides the decrement
        // button.
        if (SinglePlayerTracker.Instance.TotalAI == 0) timeAttack.active = true;
		increment.gameObject.active = true;
	}
#endregion
}
