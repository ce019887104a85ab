/*
 * Keeps this peer's game time in step with connected peers by steering Time.timeScale. Peers are
 * added and removed on GameCenter connect and disconnect events. Each peer's ClockData holds when
 * its last time report arrived and what it said, from which its current clock is projected. Each
 * frame the clock averages its own time with those projections and runs faster or slower toward
 * the average, unless LockTime holds time at 0.
 */
using UnityEngine;
using System.Collections.Generic;

using static Mathfx;

[AddComponentMenu("Racer/Multiplayer/Match/Synchronised Clock")]
public class SynchronisedClock : MonoBehaviour {
  public Range timeScaleRange = new Range(0.5f, 1.5f);
  public float maxTimeDelta = 1f;

  private Dictionary<string, ClockData> remoteTimes = new Dictionary<string, ClockData>();
  
  private class ClockData {
    public float myTime;
    public float theirTime;
    /// <summary>
    /// A report of 50 received at my time 48 projects their clock as 51 when my time reaches 49; a
    /// peer with no report yet projects exactly my time.
    /// </summary>
    public float TheirCurrentTime { get { return Time.timeSinceLevelLoad + (theirTime - myTime); } }
  }

  private static SynchronisedClock instance = null;
  public static SynchronisedClock Instance { get { return instance; } }

  public bool LockTime {
    get { return lockTime; }
    set {
      lockTime = value;
      Time.timeScale = lockTime ? 0 : 1;
    }
  }
  private bool lockTime;

  public void Awake() {
    // The first instance becomes the singleton; later instances stay unreferenced.
    if (instance == null) {
      instance = this;
    }
  }

  public void Start() {
    GameCenterMultiplayerManager.playerConnected += HandleGameCenterMultiplayerManagerplayerConnected;
    GameCenterMultiplayerManager.playerDisconnected += HandleGameCenterMultiplayerManagerplayerDisconnected;
  }

  /// <summary>
  /// Returning to the Menu scene unfreezes time and forgets all peers.
  /// </summary>
  public void OnLevelWasLoaded(int level) {
    if (Application.loadedLevelName == "Menu") {
      LockTime = false;
      remoteTimes.Clear();
    }
  }

  /// <summary>
  /// Reports from identifiers not registered through the connect event are ignored.
  /// </summary>
  public void UpdateTime(string identifier, float time) {
    ClockData data = null;
    if (remoteTimes.TryGetValue(identifier, out data)) {
      data.myTime = Time.timeSinceLevelLoad;
      data.theirTime = time;
    }
  }

  public void Update() {
    if (lockTime) {
      Time.timeScale = 0;
      return;
    }
    float myTime = Time.timeSinceLevelLoad;
    float currentTimeAverage = myTime;
    foreach (var data in remoteTimes) {
      currentTimeAverage += data.Value.TheirCurrentTime;
    }
    currentTimeAverage /= (1 + remoteTimes.Count);
    
    float timeDelta = Mathf.Clamp(currentTimeAverage - myTime, -maxTimeDelta, maxTimeDelta);
    // The clamped offset maps onto the scale range; with defaults, an average 0.5 s ahead gives t
    // 0.75 and scale 1.25, and no offset gives 1.0.
    Time.timeScale = Mathf.Lerp(timeScaleRange.min, timeScaleRange.max, timeDelta / maxTimeDelta * 0.5f + 0.5f);
  }

  private void HandleGameCenterMultiplayerManagerplayerDisconnected(string data) {
    remoteTimes.Remove(data);
  }

  void HandleGameCenterMultiplayerManagerplayerConnected (string data) {
    // Dictionary.Add throws if the same identifier connects twice without disconnecting.
    remoteTimes.Add(data, new ClockData());
  }
}
