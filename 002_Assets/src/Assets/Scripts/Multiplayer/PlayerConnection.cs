/*
 * Represents one remote peer: it relays that peer's car choice, lock-in and state packets to
 * subscribers as events, and measures ping. Begin resets state, clears subscribers and starts a
 * loop sending ReboundPing requests. On each reply, CatchPing smooths the round-trip time and
 * passes an estimate of the peer's clock to SynchronisedClock. End stops the loop and drops
 * subscribers.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Racer/Multiplayer/Match/Player Connection")]
public class PlayerConnection : MonoBehaviour {

  public delegate void PacketReceived(string id, string packet);
  public delegate void CarUpdated(string id, int car);
  public delegate void LockedIn(string id);

  public event PacketReceived OnPacketReceived;
  public event CarUpdated OnNewCar;

  public event LockedIn OnLockIn;

  public string identifier = string.Empty;

  public float Ping { get { return roundTripTime; } }
  public float OneWayTrip { get { return Ping * 0.5f; } }
  
  private float roundTripTime;
  private float startTime;
  public float rttSmoothingFactor = 0.5f;

  public int CarID { get { return carID; } }
  /// <summary>
  /// -1 until the peer picks a car.
  /// </summary>
  private int carID = -1;

  private bool caught;

  public void Begin(string id) {
    identifier = id;

    roundTripTime = 0f;
    carID = -1;

    enabled = true;
    
    OnPacketReceived = null;
    OnNewCar = null;
    OnLockIn = null;

    StartCoroutine(SyncLoop());
  }

  public void CatchPing(float time) {
    caught = true;
    
    float timeToSend = Time.realtimeSinceStartup - startTime;
    // With factor 0.5, a previous 0.2 s and a new 0.1 s give 0.15 s; the first sample after Begin
    // blends from 0, so it starts at half the measured value.
    roundTripTime = Mathf.Lerp(roundTripTime, timeToSend, rttSmoothingFactor);

    // The peer's time at sending plus half the round trip approximates their clock at this moment.
    float theirTime = time + OneWayTrip;
    SynchronisedClock.Instance.UpdateTime(identifier, theirTime);
  }

  public void ChooseCar(int id) {
    Debug.Log(identifier + " has new car, " + id);
    carID = id;

    if (OnNewCar != null) {
      OnNewCar(identifier, carID);
    }
  }
  
  public void LockIn() {
    Debug.Log("LockIn " + identifier + " locked in");
    if (OnLockIn != null) {
      OnLockIn(identifier);
    }
  }

  public void NewPacket(string packet) {
    if (OnPacketReceived != null) {
      OnPacketReceived(identifier, packet);
    }
  }

  public void End() {
    StopAllCoroutines();
    enabled = false;

    OnPacketReceived = null;
    OnNewCar = null;
    OnLockIn = null;
  }

  /// <summary>
  /// Keeps one ping in flight, waiting for its reply before pausing 2 s; the pause uses scaled
  /// time, so it stalls while time scale is 0.
  /// </summary>
  private IEnumerator SyncLoop() {
    while (enabled) {
      startTime = Time.realtimeSinceStartup;
      caught = false;
      MatchTracker.Instance.SendToIndividual(identifier, "MatchTracker", "ReboundPing", GameCenterBinding.playerIdentifier(), true);
      
      yield return null;
      while (!caught) {
        yield return null;
      }
      yield return new WaitForSeconds(2f);
    }
  }
}
