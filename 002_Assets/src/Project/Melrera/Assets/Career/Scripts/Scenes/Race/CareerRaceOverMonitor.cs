/*
 * Runs the end of a career race. Once the countdown starts, it subscribes to RaceTracker's finish,
 * time-out and completion events. When the player places in the top three, the position goes into
 * the active profile's season record, the placed screen is queued and a lap record may be
 * submitted; any other player finish is handled as a time-out. On completion it fills three
 * Results tables and moves the GUI camera between screens, so the camera's position decides what
 * the player sees.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("Racer/Career/Race Over Monitor")]
public class CareerRaceOverMonitor : MonoBehaviour 
{
	public Countdown countdown;
	public Transform placedScreen;
	public Transform resultsScreen;
	public Transform timeoutScreen;
	public Camera guiCamera;
	public CarToGCId carToId;
	public CareerWorldBuilder world;
	public PlacedScreen placed;
	
	public Results results;
	public Results points;
	public Results leaderboard;
	
	public HUDQueueMessages messages;
	
	public AudioClip timeOutClip;
	public AudioClip youPlacedClip;
	public AudioClip[] positionClips;
	public OneShot timeOutOneShot;
	
	public SinglePlayerRaceLoseFocusPolicy loseFocus;
	
	/// <summary>
	/// Set when the race starts; the other handlers use it, so they only work after
	/// HandleCountdownOnRaceStart has run.
	/// </summary>
	private RaceTracker race;
	
	public float placedScreenDuration = 5;
	/// <summary>
	/// Game time two seconds after the player's finish; the results delay is measured from it.
	/// </summary>
	private float finishedTime;
	/// <summary>
	/// lost and resultsShown make the completion handler build results at most once, and never
	/// after a player time-out.
	/// </summary>
	private bool lost;
	private bool resultsShown;
	
	public void OnEnable()
	{
		countdown.OnRaceStart += HandleCountdownOnRaceStart;
	}
	
	public void Start()
	{
		messages = GameObject.FindObjectOfType(typeof(HUDQueueMessages)) as HUDQueueMessages;
		loseFocus = GameObject.FindObjectOfType(typeof(SinglePlayerRaceLoseFocusPolicy)) as SinglePlayerRaceLoseFocusPolicy;
	}
	
	public void OnDisable()
	{
		countdown.OnRaceStart -= HandleCountdownOnRaceStart;
	}
	
	private void HandleCountdownOnRaceStart ()
	{
		race = RaceTracker.Instance;
		race.OnRaceComplete += HandleRaceTrackerOnRaceComplete;
		race.OnRacerTimeOut += HandleRaceOnRacerTimeOut;
		race.OnRacerFinish += HandleRaceOnRacerFinish;
	}

	private void HandleRaceOnRacerFinish (CarV3 car, int position)
	{
		if(world.PlayerCar == car)
		{
			// Calls by method name as a fallback, so results are built 20 seconds after the player
			// finishes even if the tracker's completion event hasn't fired; resultsShown stops a
			// second build.
			Invoke("HandleRaceTrackerOnRaceComplete", 20);
			// position is 0-based, so only 0, 1 and 2 count as placing.
			if(position + 1 < 4)
			{
				placed.Placed = position;
				
				CareerManager.Profile profile = CareerManager.Instance[CareerManager.Instance.ActiveProfile];
				// Overwrites the -1 placeholder that New created for the current track index.
				profile.records[profile.season].positions[profile.race] = position;
				Invoke("ShowPlacedScreen", 5);
				messages.Enqueue("Finnish", 5);
				finishedTime = Time.timeSinceLevelLoad + 2;
				
				// Records are submitted only for races run at the track's default lap count.
				if(TrackData.Instance.laps == TrackData.Instance.defaultLaps)
				{
					RecordHolder.RecordData data = new RecordHolder.RecordData();
					data.name = profile.name;
					data.table = TrackData.Instance.recordTableName;
					
					float totalTime = race.CarData(car).TotalTime;
					// Stored in hundredths of a second: 83.5 s becomes 8350, and Convert.ToInt64
					// rounds rather than truncates.
					data.score = System.Convert.ToInt64(totalTime * 100);
					
					float fastestLap = race.CarData(car).LapRecord;
					// Splits seconds into mm:ss:cc; for example 83.456 gives 1 minute, 23 seconds
					// and 45 hundredths, "01:23:45".
					int minutes = Mathf.FloorToInt(fastestLap / 60.0f);
					int seconds = Mathf.FloorToInt(fastestLap) - minutes * 60;
					int cents =  Mathf.FloorToInt((fastestLap - Mathf.Floor(fastestLap)) * 100);
					string lapTimeMetadata = minutes.ToString("D2") + ":" + seconds.ToString("D2") + ":" + cents.ToString("D2");
					
					minutes = Mathf.FloorToInt(totalTime / 60.0f);
					seconds = Mathf.FloorToInt(totalTime) - minutes * 60;
					cents =  Mathf.FloorToInt((totalTime - Mathf.Floor(totalTime)) * 100);
					string totalTimeMetadata = minutes.ToString("D2") + ":" + seconds.ToString("D2") + ":" + cents.ToString("D2");

					data.metadata.Add("overall_time", totalTimeMetadata);
					data.metadata.Add("fastest_lap", lapTimeMetadata);
					data.metadata.Add("car", CareerManager.Instance.Season(profile).car.ToString());
					
					RecordHolder.Instance.Submit(data);
				}
			}
			else
				HandleRaceOnRacerTimeOut(car);
		}
	}
	private void HandleRaceTrackerOnRaceComplete ()
	{
		// Runs on every call, before the once-only guard.
		this.loseFocus.gameObject.active = false;
		if(lost || resultsShown)
			return;
		
		results.TableSize = race.Racers;
		points.TableSize = race.Racers;
		leaderboard.TableSize = race.Racers;
		
		Debug.Log ("Setting up results");
		
		CareerManager.Profile profile = CareerManager.Instance[CareerManager.Instance.ActiveProfile];
		// Works on copies so the profile's stored points stay unchanged; only the displayed
		// standings include this race.
		List<CareerManager.Profile.NameAndPoints> lb = new List<CareerManager.Profile.NameAndPoints>();
		foreach(CareerManager.Profile.NameAndPoints p in profile.points)
		{
			CareerManager.Profile.NameAndPoints pair = new CareerManager.Profile.NameAndPoints();
			pair.name = p.name;
			pair.points = p.points;
			lb.Add(pair);
		}
		
		for(int i = 0; i < race.Racers; ++i)
		{
			Debug.Log ("Racer " + i);
			Results.RacerData result = new Results.RacerData();
			Results.RacerData point = new Results.RacerData();
			
			result.position = i;
			result.name = carToId[race.Car(i)].ToLower();
			point.position = i;
			point.name = result.name;
			
			// A timed-out car shows "dnf", a finished car shows its time with dots as separators,
			// and a car still running shows a blank.
			if(race.HasTimedOut(race.Car(i)))
			{
				result.time = "dnf";
			}
			else if(race.HasCarFinished(race.Car(i)))
			{
				float totalTime = race.CarData(race.Car(i)).TotalTime;
				int minutes = Mathf.FloorToInt(totalTime / 60.0f);
				int seconds = Mathf.FloorToInt(totalTime) - minutes * 60;
				int cents =  Mathf.FloorToInt((totalTime - Mathf.Floor(totalTime)) * 100);
				
				result.time = minutes.ToString("D2") + "." + seconds.ToString("D2") + "." + cents.ToString("D2");
			}
			else
			{
				result.time = "";
			}
			
			// Clamped lookup: with four entries, position 6 earns pointsForPosition[3].
			int managerPoints = CareerManager.Instance.pointsForPosition[Mathf.Clamp(point.position, 0, CareerManager.Instance.pointsForPosition.Length - 1)];
			
			point.time = managerPoints.ToString();
			
			// Matches on the unlowered id from carToId, so points are added only where a
			// leaderboard name equals that id exactly; the lowered name is for display only.
			CareerManager.Profile.NameAndPoints racerData = lb.FirstOrDefault((CareerManager.Profile.NameAndPoints r) => { return r.name == this.carToId[race.Car(i)]; });
			
			if(racerData != null)
				racerData.points += managerPoints;
			
			results.AddResult(result);
			points.AddResult(point);
		}
		
		lb.Sort(((CareerManager.Profile.NameAndPoints a, CareerManager.Profile.NameAndPoints b) => { return b.points.CompareTo(a.points); }));
		for(int i = 0; i < lb.Count; ++i)
		{
			Results.RacerData lbData = new Results.RacerData();
			lbData.position = i;
			lbData.name = lb[i].name.ToLower();
			lbData.time = lb[i].points.ToString();
			leaderboard.AddResult(lbData);
		}
		
		results.ShowPage(0);
		points.ShowPage(0);
		leaderboard.ShowPage(0);
		
		// Waits until placedScreenDuration has passed since finishedTime. For example, a duration
		// of 5 with 2 s elapsed leaves a 3 s wait, and the wait is never below zero.
		float timeSinceFinished = Time.timeSinceLevelLoad - finishedTime;
		float remainingTime = placedScreenDuration - timeSinceFinished;
		StartCoroutine(ShowResultsScreen(Mathf.Max (0, remainingTime)));
		
		resultsShown = true;
	}

	private void HandleRaceOnRacerTimeOut (CarV3 car)
	{
		if(world.PlayerCar == car)
		{
			
			// Setting lost keeps the completion handler from showing results over the time-out
			// screen.
			lost = true;
			guiCamera.transform.position = timeoutScreen.position;
			guiCamera.transform.rotation = timeoutScreen.rotation;
			timeOutOneShot.enabled = true;
		}
		
		Debug.Log ("Car, ( " + car.GetHashCode() +  ", " + carToId[car] + " ), has timed out.");
	}
	
	private IEnumerator ShowResultsScreen(float delay)
	{
		Debug.Log("Show Results in: " + delay);
		yield return new WaitForSeconds(delay);
		
		Debug.Log("Showing results.");
		guiCamera.transform.position = resultsScreen.position;
		guiCamera.transform.rotation = resultsScreen.rotation;
	}
	
	private void ShowPlacedScreen()
	{
		this.loseFocus.gameObject.active = false;
		guiCamera.transform.position = placedScreen.position;
		guiCamera.transform.rotation = placedScreen.rotation;
		
		// The placed clip plays only when a clip exists for that position, and the position clip
		// follows when the first one finishes.
		if(placed.Placed < positionClips.Length)
		{
			AudioPool.Handle handle = AudioPool.Instance.Play(youPlacedClip);
			handle.AddOnFinishedListener(delegate() { AudioPool.Instance.Play(positionClips[placed.Placed]); });
		}
	}
}
