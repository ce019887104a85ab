/*
 * Deactivates each lobby icon from index Players onward, so only as many icons as there are
 * tracker connections stay visible.
 */
using UnityEngine;

[AddComponentMenu("Racer/Multiplayer/Lobby/Active Players")]
public class ActivePlayers : MonoBehaviour {
	public GameObject[] icons;
	
	public void Start() {
		MatchTracker tracker = MatchTracker.Instance;
		for(int i=tracker.Players;i<icons.Length;i++) {
			icons[i].SetActiveRecursively(false);
		}
	}
}
