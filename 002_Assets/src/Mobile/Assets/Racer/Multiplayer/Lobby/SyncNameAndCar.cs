/*
 * Binds one lobby slot to the connection at position index in the match tracker. It shows that
 * player's alias trimmed to maxLength, then follows their car choice and lock-in through the
 * connection's events. If no connection exists at that index, the slot keeps its scene defaults
 * and subscribes to nothing.
 */
using UnityEngine;

[AddComponentMenu("Racer/Multiplayer/Lobby/Sync Name And Car")]
public class SyncNameAndCar : MonoBehaviour {
	public int index;
	public GameObject[] icons;
	public GameObject[] ready;
	public TextMesh text;
	private MatchTracker match;
	/// <summary>
	/// Starts at 0, so the first car message hides icons[0] before showing the chosen icon.
	/// </summary>
	private int currentCar = 0;
	private string identifier = string.Empty;
	public int maxLength = 11;
	
	public void Start() {
		Debug.Log(identifier + " : " + currentCar);
		Debug.Log(icons[0]);
		Debug.Log(icons[1]);
		Debug.Log(icons[2]);
		match = MatchTracker.Instance;
		PlayerConnection connection = match[index];
		if(connection == null) return;
		
		identifier = connection.identifier;
		string alias = match.Alias(identifier);
		if(alias.Length > maxLength) {
			alias = alias.Remove(maxLength, Mathf.Max(0, alias.Length - maxLength));
		}
		text.text = alias;
		
		connection.OnLockIn += HandleConnectionOnLockIn;
		connection.OnNewCar += HandleConnectionOnNewCar;
	}
	
	public void OnDisable() {
		PlayerConnection connection = match[index];
		if(connection == null) return;
		
		connection.OnNewCar -= HandleConnectionOnNewCar;
		connection.OnLockIn -= HandleConnectionOnLockIn;
	}

	/// <summary>
	/// Every slot hears every event from its connection, and the identifier check limits changes to
	/// this slot's own player.
	/// </summary>
	void HandleConnectionOnNewCar (string id, int car)
	{
		if(id == identifier) {
			Debug.Log(identifier + " : " + currentCar + " : " + car);
			Debug.Log(icons[0]);
			Debug.Log(icons[1]);
			Debug.Log(icons[2]);
			icons[currentCar].active = false;
			currentCar = car;
			icons[currentCar].active = true;
		}
	}
	
	void HandleConnectionOnLockIn (string id)
	{
		Debug.Log("HandleConnectionOnLockIn " + id + " locked in");
		// Marks this slot ready by showing ready[0] in place of ready[1].
		if(id == identifier) {
			ready[0].active = true;
			ready[1].active = false;
		}
	}
}
