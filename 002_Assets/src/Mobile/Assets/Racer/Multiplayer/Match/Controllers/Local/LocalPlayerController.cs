/*
 * Drives the local car and shares its state. Input components are enabled when the countdown
 * signals the race start. Once StartSending is called, it broadcasts a serialised packet
 * unreliably every packetDelay seconds and recomputes a catch-up boost every 0.1 seconds. The Car
 * property reads through the accelerometer controls and writes to both control schemes, so both
 * drive the same car.
 */
using UnityEngine;

[AddComponentMenu("Racer/Multiplayer/Match/Controllers/Local")]
public class LocalPlayerController : MonoBehaviour {
	public AccelerometerControls accelerometer;
	public OnScreenControls onScreen;
	public Timer timer;
	public Countdown countdown;
	public Melrera.Curve boostCurve;
	private MatchTracker tracker;
	public float packetDelay = 0.05f;
	
	public CarV3 Car {
		get {
			return accelerometer.controlled as CarV3;
		}
		set {
			accelerometer.controlled = onScreen.controlled = value;
		}
	}
	
	public void Start() {
		Debug.Log("LocalPlayerController->Start( " + gameObject.name + " )");
		tracker = MatchTracker.Instance;
		countdown.OnRaceStart += HandleCountdownOnRaceStart;
	}
	
	/// <summary>
	/// Nothing is sent until this is called; the first packet goes out after packetDelay, and the
	/// first boost step runs at once.
	/// </summary>
	public void StartSending() {
		InvokeRepeating("SendPackets", packetDelay, packetDelay);
		InvokeRepeating("Step", 0f, 0.1f);
	}
	
	public void Step() {
		// do boost calculations
		TrackData track = TrackData.Instance;
		RaceTracker race = RaceTracker.Instance;
		if(track != null && race != null) {
			CarV3 leader = race.Car(0);
			// The leader gets no boost update.
			if(leader != Car) {
				Racer.TrackCache carCache = track[Car];
				// Boost changes only while the car is within the tarmac bounds across the track;
				// otherwise the previous BoostScale stays.
				if(carCache.distanceAcross < carCache.metadata.tarmacBounds.max && carCache.distanceAcross > -carCache.metadata.tarmacBounds.min) {
					Racer.TrackCache leaderCache = track[leader];
					// Positive when behind: a leader at 500 and a car at 420 give 80, which the
					// curve maps to a boost scale.
					float distance = leaderCache.totalDistance - carCache.totalDistance;
					Car.BoostScale = boostCurve.Evaluate(distance);
				}
			}
		}
	}
	
	public void SendPackets() {
		// Prefixing the identifier lets MatchTracker.NewPacket route the packet to this player's
		// connection on each peer.
		string data = GameCenterBinding.playerIdentifier() + "-" + Racer.Packet.SerialiseToString(new Racer.Packet(Car));
		tracker.SendToAll("MatchTracker", "NewPacket", data, false);
	}
	
	private void HandleCountdownOnRaceStart () {
		accelerometer.enabled = true;
		onScreen.enabled = true;
	}
}
