/*
 * Keeps the state of a Game Center match in a first-come singleton. It starts matchmaking with a
 * bit mask of the match settings and gathers peers into a dictionary that gives each new
 * identifier the next PlayerConnection from a fixed pool. It loads the lobby once every expected
 * peer has arrived. Peers address ChooseCar, NewPacket, CatchPing and similar methods by receiver
 * and function name through SendToAll, passing dash-separated strings that are routed to the
 * matching connection. Disconnect clears connections and data so another match can be found.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

[AddComponentMenu("Racer/Multiplayer/Match/Match Tracker")]
public class MatchTracker : MonoBehaviour {
	private static MatchTracker instance = null;
	public static MatchTracker Instance {
		get {
			return instance;
		}
	}
	
	/// <summary>
	/// Pool handed out in connection order: a new peer takes players[n], where n is the current
	/// connection count.
	/// </summary>
	public PlayerConnection[] players;
	private MatchData data;
	/// <summary>
	/// Peer count reported by the matchmaker; a nonzero value means a match is in progress, which
	/// InMatch reports and Data's setter checks.
	/// </summary>
	private int expectedConnections = 0;
	private Dictionary<string, PlayerConnection> connections;
	private Dictionary<string, string> aliasLookup; // identifier: alias
	/// <summary>
	/// Set by the connection-failed callback and checked by WaitForPeers, which then abandons the
	/// match.
	/// </summary>
	private bool connectionFailed = false;
	
	public bool InMatch {
		get {
			return expectedConnections != 0;
		}
	}
	public int Players {
		get {
			return connections.Count;
		}
	}
	public Dictionary<string, PlayerConnection> Connections {
		get {
			return connections;
		}
	}
	
	/// <summary>
	/// Returns null for an unknown identifier instead of throwing.
	/// </summary>
	public PlayerConnection this[string id] {
		get {
			PlayerConnection connection = null;
			connections.TryGetValue(id, out connection);
			return connection;
		}
	}
	
	/// <summary>
	/// Position follows dictionary enumeration order, the same order ID counts in; an index at or
	/// past Players gives null.
	/// </summary>
	public PlayerConnection this[int index] {
		get {
			foreach(PlayerConnection pc in connections.Values) {
				if(index == 0) return pc;
				index--;
			}
			return null;
		}
	}
	
	public MatchData Data {
		get {
			return data;
		}
		// Changes are refused with an error while a match runs; Disconnect clears data directly
		// instead.
		set {
			if(InMatch) {
				Debug.LogError("Can't change match data while in a match.");
				return;
			}
			data = value;
		}
	}
	
	public void Awake() {
		connections = new Dictionary<string, PlayerConnection>();
		aliasLookup = new Dictionary<string, string>();
		// Only the first instance becomes the singleton; later ones still build their dictionaries
		// but cannot be reached through Instance.
		if(instance == null) instance = this;
	}
	
	/// <summary>
	/// Subscribing here, after Awake has created the dictionaries, ensures the handlers never find
	/// them missing.
	/// </summary>
	public void Start() {
		GameCenterManager.playerDataLoaded += HandleGameCenterManagerplayerDataLoaded;
		GameCenterManager.loadPlayerDataFailed += HandleGameCenterManagerloadPlayerDataFailed;
		
		GameCenterMultiplayerManager.matchmakerFoundMatch += HandleGameCenterMultiplayerManagermatchmakerFoundMatch;
		GameCenterMultiplayerManager.matchmakerCancelled += HandleGameCenterMultiplayerManagermatchmakerCancelled;
		
		GameCenterMultiplayerManager.playerConnected += HandleGameCenterMultiplayerManagerplayerConnected;
		GameCenterMultiplayerManager.playerDisconnected += HandleGameCenterMultiplayerManagerplayerDisconnected;
		GameCenterMultiplayerManager.playerConnectionFailed += HandleGameCenterMultiplayerManagerplayerConnectionFailed;
	}
	
	public string Alias(string id) {
		string alias = string.Empty;
		aliasLookup.TryGetValue(id, out alias);
		// TryGetValue sets alias to null on a miss, so the coalesce makes unknown identifiers
		// return an empty string.
		return alias ?? string.Empty;
	}
	
	/// <summary>
	/// Counts keys in enumeration order, matching the integer indexer; returns -1 when the
	/// identifier is not connected.
	/// </summary>
	public int ID(string identifier) {
		int id = 0;
		foreach(string stringID in connections.Keys) {
			if(stringID == identifier) {
				return id;
			}
			id++;
		}
		return -1;
	}
	
	#region MultiplayerManager Functions
	public void FindMatch(MatchData data, int players) {
		// Ignored during a match, which is also why the Data setter accepts the new settings. The
		// same players value is passed as both minimum and maximum, with the settings mask as the
		// filter.
		if(InMatch) return;
		
		Data = data;
		// Logs the mask as eight hex digits; track 0, 2 airacers and 3 laps give 0x00030201.
		Debug.Log("Find Match: 0x" + Convert.ToString(data.BuildMask(), 16).PadLeft(8, '0'));
		GameCenterMultiplayerBinding.showMatchmakerWithFilters(players, players, data.BuildMask(), 0);
	}
	
	/// <summary>
	/// Defaults to reliable delivery; car packets use the four-argument form with false.
	/// </summary>
	public void SendToAll(string receiver, string function, string data) {
		SendToAll(receiver, function, data, true);
	}
	
	public void SendToAll(string receiver, string function, string data, bool reliably) {
		GameCenterMultiplayerBinding.sendMessageToAllPeers(receiver, function, data, reliably);	
	}
	
	public void SendToIndividual(string target, string receiver, string function, string data) {
		SendToIndividual(target, receiver, function, data, true);
	}
	
	public void SendToIndividual(string target, string receiver, string function, string data, bool reliably) {
		GameCenterMultiplayerBinding.sendMessageToPeers(new string[]{target}, receiver, function, data, reliably);	
	}
	
	public void Disconnect() {
		// Aliases are not cleared here; the next player data load replaces them.
		if(InMatch) {
			// disconnect as early as we can
			GameCenterMultiplayerBinding.disconnectFromMatch();
			
			// reset
			connections.Clear();
			expectedConnections = 0;
			connectionFailed = false;
			data = null;
		}	
	}
	
	public void EnsureMatchConsistency(string maskString) {
		Debug.Log("EnsureMatchConsistency->" + maskString);
		// Parses the peer's mask as hexadecimal. With no local data yet, the match data is rebuilt
		// from the mask; otherwise a mismatch is only logged and local data is kept.
		uint incoming = Convert.ToUInt32(maskString, 16);
		if(data == null) {
			data = MatchData.FromMask(incoming);
		} else {
			if(incoming != data.BuildMask()) {
				Debug.LogError("Uh oh... different masks...", this);	
			}	
		}
	}
	
	#region Pings
		public void ReboundPing(string id) {
			// Replies with this player's identifier and current level time, written with two
			// decimals in the invariant culture so the receiver's float.Parse reads it the same
			// way.
			SendToIndividual(id, "MatchTracker", "CatchPing", GameCenterBinding.playerIdentifier() + "-" + Time.timeSinceLevelLoad.ToString("0.00", CultureInfo.InvariantCulture));
		}
	
		public void CatchPing(string idAndTime) {
			string[] split = idAndTime.Split(new char[]{'-'});
			PlayerConnection connection = null;
			// A ping from an identifier that is not connected is ignored.
			if(connections.TryGetValue(split[0], out connection)) {
				connection.CatchPing(float.Parse(split[1], CultureInfo.InvariantCulture));	
			}
		}	
	#endregion
	
	/// <summary>
	/// Expects the identifier-dash-car string that LocalPlayer.AssignCar sends; messages from
	/// unknown identifiers are dropped.
	/// </summary>
	public void ChooseCar(string idAndCar) {
		string[] split = idAndCar.Split(new char[]{'-'});
		PlayerConnection connection = null;
		if(connections.TryGetValue(split[0], out connection)) {
			connection.ChooseCar(int.Parse(split[1]));	
		}
	}
	
	public void NewPacket(string idAndPacket) {
		// Splitting only at the first dash passes everything after it to the connection unchanged,
		// whatever characters the serialised packet holds.
		int separator = idAndPacket.IndexOf('-');
		string identifier = idAndPacket.Substring(0, separator);
		PlayerConnection connection = null;
		if(connections.TryGetValue(identifier, out connection)) {
			connection.NewPacket(idAndPacket.Substring(separator+1));	
		} else {
			Debug.Log("NEW PACKET RECEIVER NOT FOUND: " + identifier);	
		}
	}
	
	#endregion
	
	#region Callbacks
	
		#region Matchmaking
			// called when the matchmaker successfully finds a match. Number of expected connections is passed in
			public event RemotePlayerStringEvent OnConnect;
			private void HandleGameCenterMultiplayerManagermatchmakerFoundMatch( int count ) {
				// Records the expected peer count, which makes InMatch true, then starts polling
				// for peers and fades the screen.
				expectedConnections = count;
				StartCoroutine(WaitForPeers());
				Debug.Log("MATCH FOUND: " + count);
				LoadingScreen.Instance.ShowScreenNow("fade");
			}		

			// called when the match was cancelled
			private void HandleGameCenterMultiplayerManagermatchmakerCancelled() {
				// Resetting the count leaves InMatch false so that FindMatch can be called again.
				expectedConnections = 0;
				Debug.Log("MATCH CANCELLED");
			}
		
			private void HandleGameCenterMultiplayerManagerplayerConnected( string data ) {
				// Duplicate reports are ignored, which lets WaitForPeers pass every polled
				// identifier through this handler each frame.
				if(connections.ContainsKey(data)) {
					return;
				}
				connections.Add(data, players[connections.Count]);
				Debug.Log("PLAYER CONNECTED: " + data);
				if(OnConnect != null) OnConnect(data);
			}
		
			public event RemotePlayerStringEvent OnDisconnect;
			private void HandleGameCenterMultiplayerManagerplayerDisconnected( string data ) {
				PlayerConnection connection = null;
				// Only a known peer's connection is ended and removed and OnDisconnect raised;
				// unknown identifiers are just logged.
				if(connections.TryGetValue(data, out connection)) {
					connection.End();
					connections.Remove(data);
					if(OnDisconnect != null) OnDisconnect(data);
				}
				Debug.Log("PLAYER DISCONNECTED: " + data);
			}
		#endregion
		
		#region PlayerData
			private void HandleGameCenterManagerplayerDataLoaded(List<GameCenterPlayer> players) {
				// Rebuilds the table from scratch on each load, with the local player first and
				// then every loaded player.
				aliasLookup.Clear();
				aliasLookup.Add(GameCenterBinding.playerIdentifier(), GameCenterBinding.playerAlias());
				foreach(GameCenterPlayer player in players) {
					aliasLookup.Add(player.playerId, player.alias);
				}
			}

			private void HandleGameCenterManagerloadPlayerDataFailed(string error) {
				// On failure the load is retried with the currently connected ids, provided there
				// are any.
				if(GameCenterMultiplayerBinding.getAllConnectedPlayerIds() != null && GameCenterMultiplayerBinding.getAllConnectedPlayerIds().Length > 0) {
					GameCenterBinding.loadPlayerData(GameCenterMultiplayerBinding.getAllConnectedPlayerIds());
				}
			}
		#endregion
		
		private void HandleGameCenterMultiplayerManagerplayerConnectionFailed( string error ) {
			Debug.Log("CONNECTION FAILED: " + error);
			// Only sets a flag; WaitForPeers acts on it on its next pass.
			connectionFailed = true;
		}
	
	#endregion
	
	private void HandleEtceteraManageralertButtonClicked (string button)
	{
		// Hides the loading screen when the alert's OK button is pressed.
		if(button == "OK") {
			LoadingScreen.Instance.HideNow();	
		}
	}
	
	/// <summary>
	/// Polls the connected player ids until all expected players are connected, as the connection
	/// callbacks alone do not always report every player, then launches the lobby.
	/// </summary>
	private IEnumerator WaitForPeers() {
		// Cleared first so that a failure from an earlier attempt does not end this one at once.
		connectionFailed = false;
		while(connections.Count != expectedConnections) {
			string[] allIds = GameCenterMultiplayerBinding.getAllConnectedPlayerIds();
			if(allIds != null) {
				Debug.Log("CONNECTED IDS: " + allIds.Length);
				foreach(string id in allIds) {
					Debug.Log("ID: " + id);
					// Blank or whitespace identifiers from the binding are skipped.
					if(!string.IsNullOrEmpty(id.Trim())) {
						HandleGameCenterMultiplayerManagerplayerConnected(id);
					}
				}
			}
			if(connectionFailed) {
				Disconnect();
				Debug.Log("CONNECTION FAILED");
				yield break;	
			}
			yield return null;	
		}
		
		// Each connection receives its identifier through Begin only after every expected peer is
		// in.
		foreach(KeyValuePair<string, PlayerConnection> pair in connections) {
			pair.Value.Begin(pair.Key);
		}
		
		// get everyone's data :]
		GameCenterBinding.loadPlayerData(GameCenterMultiplayerBinding.getAllConnectedPlayerIds());
		
		Debug.Log("LAUNCHING LOBBY");
		LoadingScreen.Instance.HideNow();
		while(LoadingScreen.Instance.Loading) yield return null;
		LoadingScreen.Instance.LoadScene("syncing", "lobby", true);
	}
	
	public delegate void RemotePlayerStringEvent(string data);
	
	/// <summary>
	/// Match settings packed one byte each into a uint: track+1 in bits 0 to 7, airacers in bits 8
	/// to 15 and laps in bits 16 to 23. NumberOf equals the field count, 3.
	/// </summary>
	public class MatchData {
		private enum Values {
			Track,
			AI, // number of ais
			Laps,
			NumberOf
		}
		
		public byte track;
		public byte airacers; // easier to set
		public byte laps = 3; // easier to set
		
		/// <summary>
		/// laps keeps its default of 3 when only the track is given.
		/// </summary>
		public MatchData(byte track) {
			this.track = track;	
		}
		
		public MatchData(byte track, byte airacers, byte laps) {
			this.track = track;
			this.airacers = airacers;
			this.laps = laps;
		}
		
		public uint BuildMask() {
			// Track is stored plus one, so track 2 becomes 3; FromMask's decrement reverses it,
			// and byte wrap-around makes 255 round-trip through 0.
			uint mask = Mask((byte)(track+1), Values.Track);
			mask |= Mask(airacers, Values.AI);
			mask |= Mask(laps, Values.Laps);
			return mask;
		}
		
		/// <summary>
		/// Inverse of BuildMask: 0x00030201 gives track 0, 2 airacers and 3 laps.
		/// </summary>
		public static MatchData FromMask(uint mask) {
			byte track = FromMask(mask, Values.Track);
			track--;
			byte airacers = FromMask(mask, Values.AI);
			byte laps = FromMask(mask, Values.Laps);
			return new MatchData(track, airacers, laps);
		}
		
		private static uint Mask(byte b, Values v) {
			int shiftLength = (int)v * 8; // 8 bits for each value in mask
			// Masking with uint.MaxValue just widens b; the shift then moves it 8 bits per enum
			// position, so laps at position 2 moves 16 bits.
			uint mask = uint.MaxValue & b;
			mask <<= shiftLength;
			return mask;
		}
		
		private static byte FromMask(uint m, Values v) {
			int shiftLength = (int)v * 8; // 8 bits for each value in mask
			uint shifted = m >> shiftLength;
			shifted &= 0xFFu; // just the 8 bit value
			return (byte)shifted;
		}
	}
}
