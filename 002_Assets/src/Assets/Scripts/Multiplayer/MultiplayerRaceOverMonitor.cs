/*
 * Handles the end of a multiplayer race. When the local car finishes or times out, it broadcasts
 * that to peers, records it locally, and waits until every racer is counted as finished or timed
 * out. It then fills the results table with finishers in time order followed by time-outs, and
 * moves the GUI camera to the results screen. A finish also shows the placing screen with voice
 * clips and, in a default-lap race, submits a record. A disconnecting player counts as timed out,
 * and their car hierarchy is deactivated.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;

[AddComponentMenu("Racer/Multiplayer/Match/Race Over Monitor")]
public class MultiplayerRaceOverMonitor : MonoBehaviour {
  public Countdown countdown;
  public Transform placedScreen;
  public float placedScreenDuration = 5f;
  public Transform resultsScreen;
  public Transform timeoutScreen;
  public Transform nothingScreen;
  public Camera guiCamera;

  public CarToGCId carToId;
  public LocalPlayerController local;
  public PlacedScreen placed;
  public Results results;
  public HUDQueueMessages messages;

  public AudioClip timeOutClip;
  public AudioClip youPlacedClip;
  public AudioClip[] positionClips;

  public OneShot timeOutOneShot;

  private RaceTracker race;
  /// <summary>
  /// Level time at which the placed screen appears, five seconds after the local finish; it stays 0
  /// after a time-out.
  /// </summary>
  private float finishedTime;
  private MatchTracker match;

  /// <summary>
  /// Timed-out identifiers in arrival order; NotifyTimeOut keeps it free of duplicates.
  /// </summary>
  private List<string> timedOut = new List<string>();
  /// <summary>
  /// Keyed by finish time so enumeration runs in finishing order; the value is the player
  /// identifier.
  /// </summary>
  private SortedList<float, string> finishedTimes = new SortedList<float, string>();

  /// <summary>
  /// On the first enable match is still null and Start subscribes instead; later re-enables
  /// resubscribe here.
  /// </summary>
  public void OnEnable() {
    countdown.OnRaceStart += HandleCountdownOnRaceStart;
    if (match != null) {
      match.OnDisconnect += HandleMatchOnDisconnect;
    }
  }

  public void Start() {
    messages = FindObjectOfType(typeof(HUDQueueMessages)) as HUDQueueMessages;
    match = MatchTracker.Instance;
    match.OnDisconnect += HandleMatchOnDisconnect;
  }

  public void OnDisable() {
    countdown.OnRaceStart -= HandleCountdownOnRaceStart;
    match.OnDisconnect -= HandleMatchOnDisconnect;
  }

  /// <summary>
  /// Expects "id,time". A time already taken is nudged by fixedDeltaTime until it is unique, so two
  /// finishes at 83.2 with a step of 0.02 store the second at 83.22. A repeat report for the same
  /// id replaces its earlier entry.
  /// </summary>
  public void NotifyFinished(string data) {
    string[] args = data.Split(new char[] { ',' });
    var id = args[0];
    
    float time = float.Parse(args[1], CultureInfo.InvariantCulture);
    while (finishedTimes.ContainsKey(time)) {
      time += Time.fixedDeltaTime;
    }
    if (!finishedTimes.ContainsValue(id)) {
      finishedTimes.Add(time, id);
    } else {
      finishedTimes.RemoveAt(finishedTimes.IndexOfValue(id));
      finishedTimes.Add(time, id);
    }
    // in case of out off sync events, reset placed. on local player, perhaps a nasty hack, rather than pass position about
    if (race.HasCarFinished(local.Car)) {
      placed.Placed = finishedTimes.IndexOfValue(carToId[local.Car]);
    }
  }

  public void NotifyTimeOut(string id) {
    if (!timedOut.Contains(id)) timedOut.Add(id);
  }

  void HandleCountdownOnRaceStart() {
    // The race is only fetched at countdown start, so it stays null before then, which
    // HandleMatchOnDisconnect checks.
    race = RaceTracker.Instance; 

    race.OnRacerTimeOut += HandleRaceOnRacerTimeOut;
    race.OnRacerFinish += HandleRaceOnRacerFinish;
  }

  void HandleRaceOnRacerFinish(CarV3 car, int position) {
    // Only the local car reports its own finish; remote finishes arrive through NotifyFinished.
    if (local.Car == car) {
      // notify other players
      var data = carToId [car] + "," + race.CarData (car).TotalTime.ToString(CultureInfo.InvariantCulture);
      match.SendToAll("MatchOverMonitor", "NotifyFinished", data, true);
      // Applies the same data locally, since the broadcast does not come back to this peer.
      NotifyFinished(data);
      HandleRaceTrackerOnRaceComplete();
      // show placed
      placed.Placed = position;
      // The five-second delay matches the finishedTime set below, which WaitForRemotePlayers uses
      // to time the results screen.
      Invoke("ShowPlacedScreen", 5f);
      // show finished
      messages.Enqueue("Finnish", 5f);
      finishedTime = Time.timeSinceLevelLoad + 5f;
      
      if (TrackData.Instance.laps == TrackData.Instance.defaultLaps) {
        RecordHolder.RecordData records = new RecordHolder.RecordData();
        records.name = match.Alias(carToId[car]);
        records.table = TrackData.Instance.recordTableName;
        
        var totalRaceTime = race.CarData(car).TotalTime;
        // Score is in hundredths of a second, rounded to nearest; 83.456 s gives 8346.
        records.score = System.Convert.ToInt64(totalRaceTime * 100);
        
        var fastestRaceTime = race.CarData(car).LapRecord;
        // Formats as mm:ss:cc, so 83.456 s becomes "01:23:45".
        int minutes = Mathf.FloorToInt(fastestRaceTime / 60);
        int seconds = Mathf.FloorToInt(fastestRaceTime) - minutes * 60;
        int milliseconds = Mathf.FloorToInt((fastestRaceTime - Mathf.Floor(fastestRaceTime)) * 100); 
        
        var fastestTime = minutes.ToString("D2") + ":" + seconds.ToString("D2") + ":" + milliseconds.ToString("D2");

        minutes = Mathf.FloorToInt(totalRaceTime / 60);
        seconds = Mathf.FloorToInt(totalRaceTime) - minutes * 60;
        milliseconds = Mathf.FloorToInt((totalRaceTime - Mathf.Floor(totalRaceTime)) * 100); 
        
        var overallTime = minutes.ToString("D2") + ":" + seconds.ToString("D2") + ":" + milliseconds.ToString("D2");
        
        records.metadata.Add("overall_time", overallTime);
        records.metadata.Add("fastest_lap", fastestTime);
        records.metadata.Add("car", LocalPlayer.Instance.CarID.ToString());
             
        RecordHolder.Instance.Submit(records);
      }
    }
  }

  void HandleRaceTrackerOnRaceComplete() {
    StartCoroutine(WaitForRemotePlayers());
  }

  /// <summary>
  /// On a local time-out, broadcasts and records it, starts waiting for the others and switches
  /// straight to the timeout screen.
  /// </summary>
  void HandleRaceOnRacerTimeOut(CarV3 car) {
    if (local.Car == car) {
      match.SendToAll("MatchOverMonitor", "NotifyTimeOut", carToId[car]);
      NotifyTimeOut(carToId[car]);
      HandleRaceTrackerOnRaceComplete();

      guiCamera.transform.position = timeoutScreen.position;
      guiCamera.transform.rotation = timeoutScreen.rotation;
      timeOutOneShot.enabled = true;
    }
  }

  void HandleMatchOnDisconnect(string id) {
    CarV3 disconnected = carToId[id];
    // A player leaving before the race starts, or mid-race without finishing or timing out, is
    // counted as timed out so the results wait can still complete.
    if (race == null || !race.HasCarFinished(disconnected) && !race.HasTimedOut(disconnected)) {
      NotifyTimeOut(id);
    }

    Debug.Log(disconnected + " : " + disconnected.name);
    DebugDeactivateTransform(disconnected.transform);
  }

  private void DebugDeactivateTransform(Transform t) {
    string message = string.Empty;
    DebugDeactivateTransformImpl(t, 0, ref message);
    Debug.Log(message);
  }
  
  /// <summary>
  /// Deactivates t and every descendant depth-first, adding one dash-indented line per name to the
  /// message.
  /// </summary>
  private void DebugDeactivateTransformImpl(Transform t, int level, ref string message) {
    for (int i = 0; i < level; ++i) {
      message += "-";
    }
    message += t.name + "\n";
    t.gameObject.active = false;
    for (int i = 0; i < t.GetChildCount(); ++i) {
      DebugDeactivateTransformImpl(t.GetChild(i), level + 1, ref message);
    }
  }

  private IEnumerator ShowResultsScreen(float delay) {
    yield return new WaitForSeconds(delay);
      
    guiCamera.transform.position = resultsScreen.position;
    guiCamera.transform.rotation = resultsScreen.rotation;
  }

  /// <summary>
  /// Polls each frame until finishers plus time-outs reach the racer count; positions are
  /// zero-based and times use dots, so 83.456 s reads "01.23.45".
  /// </summary>
  IEnumerator WaitForRemotePlayers() {
    do {
      yield return null;
    } while (finishedTimes.Count + timedOut.Count < race.Racers);
    
    results.TableSize = race.Racers;
    int i = 0;
    foreach (var finished in finishedTimes) {
      Results.RacerData d = new Results.RacerData();
      d.position = i++;
      d.name = match.Alias(finished.Value).ToLower();
      float time = finished.Key;
      int minutes = Mathf.FloorToInt(time / 60);
      int seconds = Mathf.FloorToInt(time) - minutes * 60;
      int milliseconds = Mathf.FloorToInt((time - Mathf.Floor(time)) * 100); 
     
      d.time = minutes.ToString("D2") + "." + seconds.ToString("D2") + "." + milliseconds.ToString("D2");
      results.AddResult(d);
    }
    foreach (var dnf in timedOut) {
      Results.RacerData d = new Results.RacerData();
      d.position = i++;
      d.name = match.Alias(dnf).ToLower();
      d.time =  "dnf"; 
      results.AddResult(d);
    }
    results.ShowPage(0);
    
    float placedScreenActive = Time.timeSinceLevelLoad - finishedTime;
    // Keeps the placed screen visible for its full duration; if it appeared at 100 s and results
    // are ready at 102 s with duration 5, the switch waits 3 s, and never less than zero.
    float remainingTime = placedScreenDuration - placedScreenActive;
    StartCoroutine(ShowResultsScreen(Mathf.Max(0f, remainingTime)));
  }

  /// <summary>
  /// Plays the "you placed" clip and, once it ends, the clip for the placing index; nothing plays
  /// if no clip exists for that index.
  /// </summary>
  void ShowPlacedScreen() {
    guiCamera.transform.position = placedScreen.position;
    guiCamera.transform.rotation = placedScreen.rotation;
    if (placed.Placed < positionClips.Length) {
      AudioPool.Handle h = AudioPool.Instance.Play(youPlacedClip);
      h.AddOnFinishedListener(delegate() {
        AudioPool.Instance.Play(positionClips[placed.Placed]);
      });
    }
  }
}
