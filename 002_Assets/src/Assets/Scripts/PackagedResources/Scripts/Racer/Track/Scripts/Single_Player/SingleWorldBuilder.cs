/*
 * Builds a single-player race in one coroutine. It locks the synchronised clock, loads the track
 * scene additively, and shuffles the AI car prefabs. It then spawns the AI cars in name order
 * followed by the player, and wires the camera, input, director, HUD and audio to the player's
 * car. It starts the race, unlocks the clock, and hides the loading screen. Each step yields a
 * frame so the steps are spread across frames. Input is enabled only when the countdown raises its
 * race-start event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Racer/Single Player/World Builder")]
public class SingleWorldBuilder : MonoBehaviour {
    
    private static SingleWorldBuilder instance = null;
    public static SingleWorldBuilder Instance { get
    {
        return instance;
    }}
    
    public string[] tracks;
    public GameObject[] cars;
    public GameObject carContainer;
    public TrackData track;
    public CarToGCId carToId;

    public HUDCenter hud;
    public EnableAIOnRaceFinished aiAfterRace;
    public ToggleCam toggleCam;
    public AccelerometerControls accelerometer;
    public OnScreenControls screenControls;
    public TextMesh log;
    public Countdown countdown;

    public Melrera.PlayerPrefsString offlinePlayerName;
    public string TrackName { get{ return tracks[tracker.Track]; }}
    CarV3 playerCar;
    public CarV3 PlayerCar{get { return playerCar; }}

    public string PlayerName { get {
        // The Game Center alias is used when the player is authenticated; otherwise the stored
        // offline name is used. SpawnCar relies on this name to tell the player's car apart from
        // the AI cars.
        return AuthenticateGameCenter.Instance.Authenticated ? GameCenterBinding.playerAlias() : offlinePlayerName.Value;
    }}
    private SinglePlayerTracker tracker;

    public void OnEnable()
    {
        countdown.OnRaceStart += HandleCountdownOnRaceStart;

        // The first builder to enable becomes the instance, and OnDisable clears it only when it
        // is that same instance.
        if (instance == null)
        {
            instance = this;
        }
    }

    public void Start()
    {
        tracker = SinglePlayerTracker.Instance;
        StartCoroutine(Build());
    }

    public void OnDisable()
    {
        countdown.OnRaceStart -= HandleCountdownOnRaceStart;

        if (instance == this)
        {
            instance = null;
        }
    }

    IEnumerator Build()
    {
        SynchronisedClock.Instance.LockTime = true;

        yield return null;
        
        Debug.Log("Load Track Mesh");
        // The additive load must finish before TrackData.Instance can be read below.
        yield return Application.LoadLevelAdditiveAsync(tracks[tracker.Track]);

        Debug.Log("Get Track Info");
        track = TrackData.Instance;
        track.laps = tracker.Laps;
        
        yield return null;

        Debug.Log("Cache Player Info");
        SortedList<string, int> players = new SortedList<string, int>();
        // Shuffles prefabs from index 3 to the end in place, leaving indices 0–2 fixed.
        // Random.Range with integers excludes its max, so i + 1 allows index i to be picked.
        for (int i = cars.Length - 1; i > 2; i--)
        {
            int randomIndex = Random.Range(3,i+1);
            Debug.Log("i = " + i + " : j = " + randomIndex);
            Mathfx.Swap(ref cars[randomIndex], ref cars[i]);
        }
        // One grid slot is kept free for the player. For example, TotalAI 3 with 6 grid positions
        // spawns 3 AI cars, taken from cars[3] to cars[5].
        for (int i = 0; i < Mathf.Min(tracker.TotalAI, track.gridPositions.Length - 1); i++)
        {
            // The list is keyed by prefab name. Two shuffled prefabs with the same name make Add
            // throw, and the AI cars are spawned in alphabetical order.
            players.Add(cars[i+3].name, i + 3);
        }

        if (players.Count > track.gridPositions.Length)
        {
            Debug.LogError("Not enough grid positions on track " + track.name + ", playerCount " + players.Count);
        }

        yield return null;
        Debug.Log("Decide Who Goes First");
        int polePositionCar = 0;

        Debug.Log("Spawn Cars");
        for(int i = 0; i < players.Count; ++i)
        {
            int carIndex = polePositionCar + i;
            // With polePositionCar at 0, this is simply i, so AI car i takes grid slot i.
            carIndex %= players.Count;

            Debug.Log("Spawn Car: " + i + " : " + carIndex);
            SpawnCar(players.Keys[carIndex], players.Values[carIndex], i, players.Count);

            yield return null;
        }

        players.Add(PlayerName, tracker.playerCarId);
        // After the Add, players.Count − 1 equals the number of AI cars. The player therefore
        // takes the grid slot right after the last AI car; with 3 AI cars, that is slot 3.
        SpawnCar(PlayerName, tracker.playerCarId, players.Count - 1, players.Count - 1);
        
        yield return null;

        Debug.Log("Setting camera.car.");
        Director.Instance.player = playerCar;
        // The director's target speed is chosen by the player's car id, so targetSpeedsMPH must
        // have an entry for each car id the player can pick.
        Director.Instance.maximumAverageSpeedMPH = track.targetSpeedsMPH[tracker.playerCarId];
        toggleCam.Car = playerCar;
        accelerometer.controlled = screenControls.controlled = playerCar;

        yield return null;

        RaceTracker race = RaceTracker.Instance;
        race.OnRacerFinish += HandleRaceOnRacerFinish;
        race.StartRace();
        
        yield return null;
        
        Debug.Log("Wait for everyone else.");
        
        Debug.Log("EVERYONE IS DONE!");
        
        hud.playerCar = playerCar;
        hud.gameObject.SetActiveRecursively(true);
        
        AudioListener listener = (AudioListener)FindObjectOfType(typeof(AudioListener));
        // The listener is parented to the player's car, so the race is heard from the car's
        // position.
        listener.transform.parent = hud.playerCar.transform;
        listener.transform.localPosition = Vector3.zero;
        listener.transform.localRotation = Quaternion.identity;

        CullHandler cull = FindObjectOfType(typeof(CullHandler)) as CullHandler;
        if (cull != null)
        {
            cull.playerCar = playerCar.gameObject;
            cull.Begin();
        }

        // The clock is unlocked only after every car, the HUD and culling are in place. AI
        // takeover after the finish is armed at the same point.
        SynchronisedClock.Instance.LockTime = false;
        aiAfterRace.gameObject.active = true;
        yield return new WaitForSeconds(0.5f);
        
        Debug.Log("Remove loading screen.");
        LoadingScreen.Instance.Hide();

        PreviewCamera preview = FindObjectOfType(typeof(PreviewCamera)) as PreviewCamera;
        preview.Car = playerCar;
    }

    void SpawnCar(string id, int carID, int position, int totalAI)
    {
        Debug.Log(id + " " + carID + " " + position);
        Transform grid = track.gridPositions[position];
        GameObject car = Instantiate(cars[carID], grid.position, grid.rotation) as GameObject;
        car.name = id;
        car.transform.parent = carContainer.transform;
        CarV3 carv3 = car.GetComponent<CarV3>();
        track.AddCar(carv3);
        
        carToId.Add(id, carv3);
        if (id == PlayerName)
        {
            playerCar = carv3;
            playerCar.gameObject.active = true;
        }
        else
        {
            // Each AI driver is allocated from the director, which is given the number of AI cars.
            IntelligentAI ai = Director.Instance.Allocate(totalAI);
            ai.car = carv3;
            ai.track = track.path;
            ai.gameObject.active = true;
            
        }
    }

    void HandleCountdownOnRaceStart()
    {
        accelerometer.enabled = true;
        screenControls.enabled = true;
    }
    
    void HandleRaceOnRacerFinish(CarV3 car, int position)
    {
        Debug.Log("Car, ( "+car.GetHashCode() +", " + carToId[car] + " ), has finished in position " + (position + 1));
    }
}
