/*
 * Builds the race world for a multiplayer match from a single coroutine started in Start. It
 * freezes game time, additively loads the track scene chosen by the match data, and collects the
 * local and connected players, each with their car choice. It seeds Random from all player
 * identifiers so every peer picks the same pole car, then spawns one car per grid slot. It starts
 * the race and exchanges AreYouDone/IAmDone messages until every peer reports finishing its build.
 * Only then does it wire the HUD, audio listener and culling, release time, start sending local
 * state and hide the loading screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Racer/Multiplayer/Match/World Builder")]
public class MatchWorldBuilder : MonoBehaviour {
  public string[] tracks;

  public GameObject[] cars;
  public GameObject carContainer;

  public TrackData track;

  public LocalPlayerController local;
  public RemotePlayerController[] remotes;
  public CarToGCId carToId;
  public HUDCenter hud;

  public EnableAIOnRaceFinished aiAfterRace;

  public ToggleCam toggleCam;

  /// <summary>
  /// Next free slot in remotes; it advances once per remote car spawned and is never reset, so it
  /// assumes Build runs once per instance.
  /// </summary>
  private int remotePlayersUsed;

  /// <summary>
  /// Identifiers that have reported their build done, the local one included; the set keeps a peer
  /// that answers repeatedly from being counted twice in Build's wait loop.
  /// </summary>
  private HashSet<string> playersConnected = new HashSet<string>();

  public void Start() {
    StartCoroutine(Build());
  }
    
  /// <summary>
  /// Target of the IAmDone message: records a peer as done and logs only the first report from that
  /// peer.
  /// </summary>
  private void IAmDone(string id) {
    if (!playersConnected.Contains(id)) {
      Debug.Log(id + " IS DONE!");
      playersConnected.Add(id);
    }
  }

  /// <summary>
  /// Target of the AreYouDone message: replies to the asker only after this peer has marked itself
  /// done in Build, so a peer still building stays silent while the asker keeps polling.
  /// </summary>
  private void AreYouDone(string id) {
    if (playersConnected.Contains(GameCenterBinding.playerIdentifier())) {
      MatchTracker.Instance.SendToIndividual(id, "MatchWorldBuilder", "IAmDone", GameCenterBinding.playerIdentifier());
    }
  }

  private IEnumerator Build() {
    // Sets Time.timeScale to 0 while the world is built; no scaled WaitForSeconds runs before this
    // is released further down, since such a wait would never end at scale zero.
    SynchronisedClock.Instance.LockTime = true;
    
    yield return null;
    
    Debug.Log("Load Track Mesh");
    MatchTracker match = MatchTracker.Instance;
    MatchTracker.MatchData data = match.Data;
    // The match data's track value indexes the tracks array; a value outside its range throws
    // here.
    yield return Application.LoadLevelAdditiveAsync(tracks[data.track]);

    Debug.Log("Get Track Info");
    track = TrackData.Instance;
    
    yield return null;

    Debug.Log("Cache Player Info");
    // Keyed by identifier so every peer sees the players in the same order; Add throws if a
    // connection shares an identifier already present.
    SortedList<string, int> players = new SortedList<string, int>();

    LocalPlayer localPlayer = LocalPlayer.Instance;
    players.Add(GameCenterBinding.playerIdentifier(), localPlayer.CarID);

    foreach (var player in match.Connections) {
      PlayerConnection connection = player.Value;
      players.Add(player.Key, connection.CarID);
    }

    // This only logs; spawning still proceeds and SpawnCar will index past the grid array for the
    // extra players.
    if (players.Count > track.gridPositions.Length) {
      Debug.LogError("Not enough grid positions on track " + track.name + ", playerCount " + players.Count); 
    }

    yield return null;

    int seed = 0;
    foreach (string name in players.Keys) {
      // Rolling hash over every identifier in sorted order, wrapping on int overflow; for
      // identifiers "A" then "B" the seed becomes 65, then 65*31+66 = 2081.
      foreach (char c in name) seed = seed * 31 + c;
    }
    
    Debug.Log("Decide Who Goes First");
    Random.seed = seed;
    // The integer Range excludes its maximum, so the pole index is 0 to Count-1.
    int polePositionCar = Random.Range(0, players.Count);
    
    Debug.Log("Spawn Cars");
    for (int i = 0; i < players.Count; ++i) {
      // Rotates the sorted list so the pole player takes grid slot 0; with 3 players and pole 2,
      // slots 0, 1, 2 get players 2, 0, 1.
      int carIndex = polePositionCar + i;
      carIndex %= players.Count;

      Debug.Log("Spawn Car: " + i + " : " + carIndex);
      SpawnCar(players.Keys[carIndex], players.Values[carIndex], i);
      yield return null;
    }
    
    Debug.Log("Setting camera.car.");
    toggleCam.Car = local.Car;
    yield return null;
    
    RaceTracker race = RaceTracker.Instance;
    race.OnRacerFinish += HandleRaceOnRacerFinish;
    race.StartRace();

    yield return null;
    
    Debug.Log("Wait for everyone else.");
    IAmDone(GameCenterBinding.playerIdentifier());
    // Waits for the local entry plus one per remote player, re-sending AreYouDone each frame to
    // every connection not yet heard from.
    while (playersConnected.Count < match.Players + 1) {
      foreach (var player in match.Connections) {
        if (!playersConnected.Contains(player.Key)) {
          match.SendToIndividual(player.Key, "MatchWorldBuilder", "AreYouDone", GameCenterBinding.playerIdentifier());
        }
      }
      yield return null;
    }
    
    Debug.Log("EVERYONE IS DONE!");
    hud.playerCar = carToId[GameCenterBinding.playerIdentifier()];
    hud.gameObject.SetActiveRecursively(true);
    
    // Reparenting the listener and zeroing its local pose makes audio follow the local car from
    // its origin.
    AudioListener listener = FindObjectOfType(typeof(AudioListener)) as AudioListener;
    listener.transform.parent = hud.playerCar.transform;
    listener.transform.localPosition = Vector3.zero;
    listener.transform.localRotation = Quaternion.identity;

    CullHandler handler = FindObjectOfType(typeof(CullHandler)) as CullHandler;
    if (handler != null)
    {
      handler.playerCar = hud.playerCar.gameObject;
      handler.Begin();
    }
    
    // From here the clock's Update drives Time.timeScale again.
    SynchronisedClock.Instance.LockTime = false;
    local.StartSending();
    aiAfterRace.gameObject.active = true;

    yield return new WaitForSeconds(0.5f);
    
    Debug.Log("Remove loading screen.");
    LoadingScreen.Instance.Hide();

    PreviewCamera preview = FindObjectOfType(typeof(PreviewCamera)) as PreviewCamera;
    preview.Car = hud.playerCar;
  }

  /// <summary>
  /// Places a car at the grid slot for the given start position and names it after the player. It
  /// registers the car with the track and the id map, then binds it to the local controller when
  /// the id is this player's, or else to the next unused remote controller. An unknown car id falls
  /// back to car 0.
  /// </summary>
  private void SpawnCar(string id, int carID, int position) {
    Debug.Log(id + " " + carID + " " + position);
    Transform grid = track.gridPositions[position];
    if (carID < 0 || carID >= cars.Length) {
      Debug.LogError("Unknown car id " + carID + " for " + id + ", using car 0");
      carID = 0;
    }
    GameObject newCar = Instantiate(cars[carID], grid.position, grid.rotation) as GameObject;
    newCar.name = id;
    newCar.transform.parent = carContainer.transform;

    CarV3 car = newCar.GetComponent<CarV3>();
    track.AddCar(car);

    carToId.Add(id, car);

    if (id == GameCenterBinding.playerIdentifier()) {
      local.Car = car;
      local.Car.remote = false;
      local.gameObject.active = true;
    } else {
      remotes[remotePlayersUsed].Car = car;
      remotes[remotePlayersUsed].Car.remote = true;
      remotes[remotePlayersUsed].Identifier = id;
      remotes[remotePlayersUsed].track = track;
      remotes[remotePlayersUsed].gameObject.active = true;
      remotePlayersUsed++;
    }
  }

  void HandleRaceOnRacerFinish(CarV3 car, int position) {
    // The race position is zero-based, hence the +1 when logging.
    Debug.Log("Car, ( " + car.GetHashCode() + ", " + carToId[car] + " ), has finished in position " + (position + 1));
  }
}
