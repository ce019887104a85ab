/*
 * Replays a remote peer's car from the state packets its connection delivers. Packets are kept
 * sorted newest first by timestamp and capped at maxPackets. On each physics step the controller
 * interpolates between the two newest packets or, once its clock passes the newest, extrapolates
 * them forward. It then pulls the rigidbody toward the predicted pose with velocity-change forces
 * and copies throttle, steer and brake.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Racer/Multiplayer/Match/Controllers/Remote")]
public class RemotePlayerController : MonoBehaviour {
	public Timer timer;
	public CarV3 car;
	public Melrera.Curve velocityScaleCurve;
	public Melrera.Curve orientationScaleCurve;
	public TrackData track;
	private SortedList<float, Racer.Packet> packets = new SortedList<float, Racer.Packet>(new SortGreaterThan());
	private PlayerConnection connection;
	private float time = 0f;
	private float maxDistance = 0f;
	public int maxPackets = 5;
	public float maximumDeviation = 5f;
	public float packetInterval = 0.05f;
	
	public CarV3 Car {
		get {
			return car;
		}
		set {
			car = value;
		}
	}
	
	public Racer.Packet Latest {
		get {
			return packets.Values[0];
		}
	}
	
	public Racer.Packet Previous {
		get {
			return packets.Values[1];
		}
	}
	
	public string Identifier {
		get {
			return connection.identifier;
		}
		// The old connection is unsubscribed first, so only one connection feeds packets at a
		// time; an unknown identifier leaves connection null with no subscription.
		set {
			if(connection != null) {
				connection.OnPacketReceived -= HandleConnectionOnPacketReceived;
			}
			connection = MatchTracker.Instance[value];
			if(connection != null) {
				connection.OnPacketReceived += HandleConnectionOnPacketReceived;
			}
		}
	}
	
	public void Start() {
		Debug.Log("RemotePlayerController->Start( " + gameObject.name + " )");
		time = Time.timeSinceLevelLoad;
	}

	private void HandleConnectionOnPacketReceived (string id, string packet)
	{
		Racer.Packet deserialised = Racer.Packet.DeserialiseFromString(packet);
		// A packet with an already stored timestamp is dropped, since the sorted list cannot hold
		// duplicate keys.
		if(!packets.ContainsKey(deserialised.time)) {
			packets.Add(deserialised.time, deserialised);
		}
		
		// With maxPackets 5, a sixth packet evicts the entry at the last index, which is the
		// oldest because of the descending order.
		if(packets.Count > maxPackets) {
			packets.RemoveAt(packets.Count-1);	
		}
	}
	
	public void FixedUpdate() {	
		// The clock starts from the level-load time taken in Start and advances by fixed steps;
		// Predict compares it with packet timestamps.
		time += Time.fixedDeltaTime;
		if(packets.Count > 1) {
			// The current position is projected three fixed steps ahead at the current velocity
			// before the gap to the prediction is measured.
			Vector3 oldPosition = car.transform.position + (car.Velocity * timer.CachedFixedDeltaTime * 3f);
			
			Racer.Packet predicted = Predict(time);
			Vector3 deltaAngular = new Vector3(Mathf.DeltaAngle(car.body.angularVelocity.x, predicted.angularVelocity.x),
				Mathf.DeltaAngle(car.body.angularVelocity.y, predicted.angularVelocity.y), Mathf.DeltaAngle(car.body.angularVelocity.z, predicted.angularVelocity.z));
			
			// update orientation
			car.body.MoveRotation(predicted.orientation);
			car.body.AddTorque(deltaAngular, ForceMode.VelocityChange);
			
			Vector3 targetPosition = (predicted.position - oldPosition);
			float carMag = targetPosition.magnitude;
			maxDistance = Mathf.Max(carMag, maxDistance);
			// The curve scales the correction by the gap length, so how hard the car is pulled
			// depends on how far it has drifted.
			Vector3 timeVelocity = targetPosition * velocityScaleCurve.Evaluate(carMag);
			car.body.AddForce(timeVelocity, ForceMode.VelocityChange);
			car.Acceleration = predicted.throttle;
			car.Steer = predicted.steer;
			car.Brake = predicted.brake;
		}
	}
	
	public void OnDisable() {
		if(connection != null) {
			connection.OnPacketReceived -= HandleConnectionOnPacketReceived;
		}
	}
	
	private Racer.Packet Predict(float time) {
		// Before the newest timestamp, Previous is blended into Latest by where time sits between
		// them; packets at 1.0 and 1.1 with time 1.05 give 0.5.
		if(time < Latest.time) {
			Racer.Packet p1 = Previous;
			Racer.Packet p2 = Latest;
			
			return new Racer.Packet(p1, p2, Mathfx.Linstep(time, p1.time, p2.time));
		}
		
		Racer.Packet extrap1 = Previous.Clone();
		Racer.Packet extrap2 = Latest.Clone();
		
		// extrapolate delta position
		float start = extrap2.time + connection.OneWayTrip;
		float end = extrap2.time + connection.OneWayTrip + packetInterval;
		
		float delta = Mathfx.Linstep(time, start, end);
		
		extrap1.Extrapolate(time);
		extrap2.Extrapolate(time);
		
		return new Racer.Packet(extrap1, extrap2, delta);
	}
	
	/// <summary>
	/// Binary search over the descending keys for the first index whose key is at or below t; keys
	/// 3, 2, 1 with t 2 give 1.
	/// </summary>
	private int LowerBound(float t) {
		IList<float> keys = packets.Keys;
	    var min = 0;
	    var length = keys.Count;
	    while (length > min)
	    {
	        var half = min + (length - min)/2;
	 
	        if (keys[half] <= t)
	            length = half;
	        else
	            min = half + 1;
	    }
	 
	    return length;
	}
	 
	private int UpperBound(float t) {
	    IList<float> keys = packets.Keys;
	    var min = 0;
	    var length = keys.Count;
	    while (length > min)
	    {
	        var half = min + (length - min)/2;
	 
	        if (keys[half] > t)
	            length = half;
	        else
	            min = half + 1;
	    }
	 
	    return length;
	}
	
	/// <summary>
	/// Reversing the comparison sorts keys in descending order. That puts the newest packet at
	/// index 0 for Latest and leaves the oldest at the end for the trim.
	/// </summary>
	private class SortGreaterThan : Comparer<float> {
	    public override int Compare  (float x, float y) {
	        return y.CompareTo(x);
	    }
	}
}
