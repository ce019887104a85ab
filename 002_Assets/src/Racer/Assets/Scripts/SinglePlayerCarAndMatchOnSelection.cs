/*
 * Sets the single-player car from a SwipeMenu selection, whose id is column times 2 plus row, so
 * halving gives the column when each column has at most two rows; for example, id 5 gives car 2.
 */
using UnityEngine;

[AddComponentMenu("Racer/Garage/Single Player Car and Match On Selection")]
public class SinglePlayerCarAndMatchOnSelection : MonoBehaviour {
	public SwipeMenu menu;
	public string[] tracks;
	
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
        tracker.playerCarId = (id / 2);
	}
}
