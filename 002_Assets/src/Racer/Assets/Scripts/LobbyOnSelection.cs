/*
 * On each menu selection, replaces MatchTracker's match data with one built from the selected id
 * plus 2 and the constants 0 and 3; for example, id 1 gives 3 as the first value.
 */
using UnityEngine;

[AddComponentMenu("Racer/Garage/Lobby On Selection")]
public class LobbyOnSelection : MonoBehaviour {
    public SwipeMenu menu;
    private MatchTracker multiplayerMatch;

	public void Reset() {
		menu = GetComponent<SwipeMenu>();
	}
	
	public void Start() {
		multiplayerMatch = MatchTracker.Instance;
	}
	
	public void OnEnable() {
		menu.OnSelection += HandleMenuOnSelection;
	}

	public void OnDisable() {
		menu.OnSelection -= HandleMenuOnSelection;
	}

	private void HandleMenuOnSelection (int id) {
        multiplayerMatch.Data = new MatchTracker.MatchData(
                (byte)(id + 2),
                0,
                3
                );        
	}
}
