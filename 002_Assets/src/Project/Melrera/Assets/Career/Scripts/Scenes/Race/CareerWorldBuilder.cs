/*
 * Builds a career race scene from the active profile. Start runs the Build coroutine, which locks
 * the shared clock, additively loads the season's current track, picks opponents from the
 * profile's leaderboard and spawns them before the player's car. It then wires camera, controls,
 * HUD and audio to the player car, starts the RaceTracker, unlocks the clock and hides the loading
 * screen. The properties read season data through CareerManager on each call, so they follow
 * whichever profile is active.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

[AddComponentMenu("Racer/Career/World Builder")]
public class CareerWorldBuilder : MonoBehaviour 
{
	[System.Serializable]
	public class Pair
	{
		public int maxAI = 18;
	}
	/// <summary>
	/// Scene names, indexed by the track IDs in season data.
	/// </summary>
	public string[] tracks;
	public List<Pair> aiTotalLookup;
	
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
	
	private CarV3 playerCar;
	private CareerManager career;
	
	private static CareerWorldBuilder instance = null;
	public static CareerWorldBuilder Instance { get { return instance; } }
	public int TrackID
	{
		get
		{
			CareerManager.Profile profile = career[CareerManager.Instance.ActiveProfile];
			CareerManager.SeasonData season = career.Season(profile);
			return season.tracks[profile.race];
		}
	}
	
	public int TotalAI
	{
		get
		{
			CareerManager.Profile profile = career[CareerManager.Instance.ActiveProfile];
			CareerManager.SeasonData season = career.Season(profile);
			
			// Caps the season's AI count at 18, so a season asking for 20 gets 18.
			return Mathf.Min(season.ai, this.MaxAllowedAI);
		}
	}
	
	public int MaxAllowedAI { get { return 18; } }
	
	public int CarID
	{
		get
		{
			CareerManager.Profile profile = career[CareerManager.Instance.ActiveProfile];
			CareerManager.SeasonData season = career.Season(profile);
			return season.car;
		}
	}
	
	public float Difficulty
	{
		get
		{
			CareerManager.Profile profile = career[CareerManager.Instance.ActiveProfile];
			CareerManager.SeasonData season = career.Season(profile);
			return season.difficulty;
		}
	}
	
	public string TrackName
	{
		get
		{
			return tracks[TrackID];
		}
	}
	
	public CarV3 PlayerCar
	{
		get 
		{
			return playerCar;
		}
	}

	[ContextMenu("Fill AI Lookup")]
	public void FillAILookup()
	{
	}
	
	public void OnEnable()
	{
		countdown.OnRaceStart += HandleCountdownOnRaceStart;
		
		// The first enabled builder becomes the instance, and OnDisable clears it only if it still
		// points here.
		if(instance == null)
		{
			instance = this;
		}
	}

	public void Start () 
	{
		career = CareerManager.Instance;	
		StartCoroutine(Build());
	}
	
	public void OnDisable()
	{
		countdown.OnRaceStart -= HandleCountdownOnRaceStart;
		
		if(instance == this)
		{
			instance = null;
		}
	}
	
	private IEnumerator Build()
	{
		// Locked while the track loads and cars spawn, and unlocked just before the after-race AI
		// object is enabled.
		SynchronisedClock.Instance.LockTime = true;
		yield return null;

		Debug.Log ("Load Track Mesh");
		yield return Application.LoadLevelAdditiveAsync(TrackName);
		
		Debug.Log ("Get Track Info");
		track = TrackData.Instance;
		
		yield return null;
		
		Debug.Log ("Cache Player Info");
		// Keyed by driver name, so the SortedList orders opponents alphabetically and rejects
		// duplicate names.
		SortedList<string, int> players = new SortedList<string, int>();
		
		// Shuffles only cars[3] onward, leaving the first three prefabs in place; Random.Range(3,
		// i + 1) picks from 3..i.
		for(int i = cars.Length - 1; i > 2; --i)
		{
			int replacement = UnityEngine.Random.Range(3, i + 1);
			Debug.Log("i = " + i + " : j = " + replacement);
			Mathfx.Swap(ref cars[replacement], ref cars[i]);
		}
		
		CareerManager.Profile profile = CareerManager.Instance[CareerManager.Instance.ActiveProfile];
		
		// Leaves one grid slot for the player: with TotalAI 5 and 4 grid positions, 3 opponents
		// spawn. j steps over the player's own leaderboard entry, and each opponent gets car
		// prefab i + 3 from the shuffled tail.
		for(int i = 0, j = 0; i < Mathf.Min (TotalAI, track.gridPositions.Length - 1); ++i, ++j)
		{
			if(profile.points[j].name == profile.name)
			{
				j++;
			}
			players.Add(profile.points[j].name, i + 3);
		}
		
		if(players.Count + 1 > track.gridPositions.Length)
			Debug.LogError ("Not enough grid positions on track " + track.name + ", playerCount " + players.Count);
		
		yield return null;
		
		Debug.Log ("Decide Who Goes First");
		int polePositionCar = 0;
		
		Debug.Log ("Spawn Cars");
		for(int i = 0; i < players.Count; ++i)
		{
			// With polePositionCar at 0, carIndex equals i, so opponents fill the grid in
			// alphabetical order.
			int carIndex = polePositionCar + i;
			carIndex %= players.Count;
			Debug.Log ("Spawn Car: " + i + " : " + carIndex);
			SpawnCar(players.Keys[carIndex], players.Values[carIndex], i, players.Count);
			yield return null;
		}
		
		
		// Added after the opponents so that Count - 1 equals the opponent count, placing the
		// player on the grid slot behind them.
		players.Add(profile.name, CarID);
		SpawnCar(profile.name, CarID, players.Count - 1, players.Count - 1);
		yield return null;
		
		Debug.Log ("Setting camera.car.");
		Director.Instance.player = playerCar;
		// targetSpeedsMPH is indexed by the player's car ID.
		Director.Instance.maximumAverageSpeedMPH = track.targetSpeedsMPH[CarID];
		
		toggleCam.Car = playerCar;
		
		accelerometer.controlled = screenControls.controlled = playerCar;
		
		yield return null;
		
		RaceTracker race = RaceTracker.Instance;
		race.OnRacerFinish += HandleRaceOnRacerFinish;
		race.StartRace();
		
		yield return null;
		
		Debug.Log ("Wait for everyone else.");
		Debug.Log ("EVERYONE IS DONE!");
		
		hud.playerCar = playerCar;
		hud.gameObject.SetActiveRecursively(true);
		
		AudioListener listener = GameObject.FindObjectOfType(typeof(AudioListener)) as AudioListener;
		// Moves the first AudioListener found onto the player car so that sound follows it.
		listener.transform.parent = hud.playerCar.transform;
		listener.transform.localPosition = Vector3.zero;
		listener.transform.localRotation = Quaternion.identity;
		
		CullHandler cull = GameObject.FindObjectOfType(typeof(CullHandler)) as CullHandler;
		if(cull != null)
		{
		cull.playerCar = playerCar.gameObject;
		cull.Begin();
		}
		
		SynchronisedClock.Instance.LockTime = false;
		aiAfterRace.gameObject.active = true;
		
		yield return new WaitForSeconds(0.5f);
		Debug.Log ("Remove loading screen.");
		LoadingScreen.Instance.Hide();
		
		PreviewCamera preview = GameObject.FindObjectOfType(typeof(PreviewCamera)) as PreviewCamera;
		preview.Car = playerCar;
	}
	
	/// <summary>
	/// Instantiates prefab carID at grid slot position, names it by id and registers it with the
	/// track and with carToId. The player is recognised by matching the profile name, and every
	/// other car gets an AI from Director.Allocate, which receives totalAI.
	/// </summary>
	private void SpawnCar(string id, int carID, int position, int totalAI)
	{
		Debug.Log (id + " " + carID + " " + position);
		Transform startPos = track.gridPositions[position];
		GameObject obj = GameObject.Instantiate(cars[carID], startPos.position, startPos.rotation) as GameObject;
		obj.name = id;
		obj.transform.parent = carContainer.transform;
		CarV3 car = obj.GetComponent<CarV3>();
		track.AddCar(car);
		carToId.Add(id, car);
		
		CareerManager.Profile profile = CareerManager.Instance[CareerManager.Instance.ActiveProfile];
		
		if(id == profile.name)
		{
			playerCar = car;
			playerCar.gameObject.active = true;	
		}
		else
		{
			IntelligentAI intl = Director.Instance.Allocate(totalAI);
			
			intl.car = car;
			intl.track = track.path;
			intl.gameObject.active = true;
		}
	}
	
	private void HandleCountdownOnRaceStart ()
	{
		accelerometer.enabled = true;
		screenControls.enabled = true;
	}
	
	private void HandleRaceOnRacerFinish(CarV3 car, int position)
	{
		Debug.Log ("Car, ( " + car.GetHashCode() +  ", " + carToId[car] + " ), has finished in position " + (position + 1));
	}
}
