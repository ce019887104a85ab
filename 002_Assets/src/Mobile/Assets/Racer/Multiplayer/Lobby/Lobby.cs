/*
 * Runs the lobby countdown. It waits up to timerDuration seconds for every participant to lock in,
 * and if time runs out it locks the local player automatically. It then waits until all are
 * locked, counts down timerDelayDuration more seconds and loads the race scene with the agreed
 * track. Lock-ins are stored as player identifiers and broadcast to peers through the match
 * tracker.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Racer/Multiplayer/Lobby")]
public class Lobby : MonoBehaviour {
	public CustomFont countdownText;
	public string[] trackName;
	public float timerDuration = 60f;
	public float timerDelayDuration = 10f;
	private float counter;
	private List<string> lockedPlayers = new List<string>();
	
	public bool AllLocked {
		get {
			// Players counts tracker connections; the +1 makes room for the local identifier that
			// LockLocal adds.
			return lockedPlayers.Count == MatchTracker.Instance.Players + 1;
		}
	}
	
	public void Start() {
		counter = timerDuration;
		StartCoroutine(CountDown());
	}
	
	public void LockLocal() {
		Lock(GameCenterBinding.playerIdentifier());
		MatchTracker.Instance.SendToAll("lobby", "Lock", GameCenterBinding.playerIdentifier());
	}
	
	/// <summary>
	/// Repeated lock messages for the same identifier are ignored, so the count that AllLocked
	/// compares against is not inflated.
	/// </summary>
	private void Lock(string id) {
		if(!lockedPlayers.Contains(id)) {
			Debug.Log("Locking: " + id);
			lockedPlayers.Add(id);
			PlayerConnection connection = MatchTracker.Instance[id];
			if(connection != null) {
				connection.LockIn();
			}
		}
	}
	
	private IEnumerator CountDown() {
		while(counter >= 0f && !AllLocked) {
			countdownText.Text = Mathf.RoundToInt(counter).ToString();
			counter -= Time.deltaTime;
			yield return null;
		}
		
		counter = 0f;
		countdownText.Text = counter.ToString();
		
		if(!lockedPlayers.Contains(GameCenterBinding.playerIdentifier())) {
			// A negative CarID means no car is set, so one is assigned before locking.
			if(LocalPlayer.Instance.CarID < 0) {
				LocalPlayer.Instance.AssignRandomly();	
			}
			LockLocal();
		}
		
		while(!AllLocked) yield return null;
		
		counter = timerDelayDuration;
		while(counter >= 0f) {
			countdownText.Text = Mathf.RoundToInt(counter).ToString();
			counter -= Time.deltaTime;
			yield return null;
		}
		
		Debug.Log("START-O GAME-O");
		// everyone agreed!
		LoadingScreen.Instance.LoadScene("multiplayer_race", trackName[MatchTracker.Instance.Data.track], false);
	}
}
