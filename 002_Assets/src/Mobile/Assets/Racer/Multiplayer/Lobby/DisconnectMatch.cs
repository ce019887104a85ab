/*
 * While enabled, it subscribes to the match tracker's disconnect event and looks up the leaving
 * player's alias. Its alert handler, when given "OK", leaves the match and loads the Menu scene.
 */
using UnityEngine;

[AddComponentMenu("Racer/Multiplayer/Lobby/Diconnect Match")]
public class DisconnectMatch : MonoBehaviour {
	
	public void OnEnable() {
		MatchTracker.Instance.OnDisconnect += HandleMatchTrackerInstanceOnDisconnect;
	}
	
	public void OnDisable() {
		MatchTracker.Instance.OnDisconnect -= HandleMatchTrackerInstanceOnDisconnect;
	}
	
	void HandleMatchTrackerInstanceOnDisconnect (string data)
	{
		string alias = MatchTracker.Instance.Alias(data);
	}

	void HandleAlertButtonClicked (string button)
	{
		Debug.Log("button");
		if(button == "OK") {
			MatchTracker.Instance.Disconnect();
			LoadingScreen.Instance.LoadScene("Menu", string.Empty, true);
		}
	}
}
