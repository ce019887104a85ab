/*
 * Each frame, shows the tracks entry that matches the match data's track and hides the one shown
 * before; while Data is null, nothing changes.
 */
using UnityEngine;

[AddComponentMenu("Racer/Multiplayer/Lobby/Sync Track")]
public class SyncTrack : MonoBehaviour {
	public GameObject[] tracks;
	private MatchTracker match;
	private int current = 0;
	
	public void Start() {
		match = MatchTracker.Instance;
	}
	
	public void Update() {
		Sync();
	}

	private void Sync () {
		MatchTracker.MatchData data = match.Data;
		if(data != null && data.track != current) {
			tracks[current].active = false;
			current = data.track;
			tracks[current].active = true;
		}
	}
}
