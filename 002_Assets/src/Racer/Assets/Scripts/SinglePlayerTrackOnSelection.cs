/*
 * Stores each SwipeMenu selection id unchanged as the single-player track, which EditLaps later
 * reads to pick the lap preset.
 */
using UnityEngine;

[AddComponentMenu("Racer/Garage/Single Player Track On Selection")]
public class SinglePlayerTrackOnSelection : MonoBehaviour {
    public SwipeMenu menu;
    SinglePlayerTracker tracker;

	public void Reset() {
		menu = GetComponent<SwipeMenu>();
	}
	
	public void Start() {
		tracker = SinglePlayerTracker.Instance;
	}
	
	public void OnEnable() {
		menu.OnSelection += HandleMenuOnSelection;
	}

	public void OnDisable() {
		menu.OnSelection -= HandleMenuOnSelection;
	}

	private void HandleMenuOnSelection (int id) {
        tracker.Track = id;
	}
}
