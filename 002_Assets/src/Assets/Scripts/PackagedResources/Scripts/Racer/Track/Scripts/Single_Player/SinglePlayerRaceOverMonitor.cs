/*
 * Turns the end of a single-player race into screens, sounds and a record submission. The
 * RaceTracker events are subscribed only when the countdown starts the race. When the player
 * finishes, a placed screen is scheduled for 5 s later and a results fallback for 10 s later. If
 * the race used the default lap count, a record is also submitted. Race completion builds the
 * results table once, guarded by resultsShown, whether it is triggered by the race event or by the
 * fallback. The results screen is delayed so that the placed screen stays up for
 * placedScreenDuration.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Racer/Single Player/Race Over Monitor")]
public class SinglePlayerRaceOverMonitor : MonoBehaviour {
    public Countdown countdown;

    public Transform placedScreen;
    public Transform resultsScreen;
    public Transform timeoutScreen;
    public Camera guiCamera;
    public CarToGCId carToId;
    public SingleWorldBuilder world;

    public PlacedScreen placed;
    public Results results;
    
    public HUDQueueMessages messages;
    public AudioClip timeOutClip;
    public AudioClip youPlacedClip;
    public AudioClip[] positionClips;
    public OneShot timeOutOneShot;
    public SinglePlayerRaceLoseFocusPolicy loseFocus;
    RaceTracker race;
    
    public void OnEnable()
    {
        countdown.OnRaceStart += HandleCountdownOnRaceStart;
    }

    public void Start()
    {
        // These scene searches replace whatever was assigned in the inspector.
        messages = FindObjectOfType(typeof(HUDQueueMessages)) as HUDQueueMessages;
        loseFocus = FindObjectOfType(typeof(SinglePlayerRaceLoseFocusPolicy)) as SinglePlayerRaceLoseFocusPolicy;
    }
    public void OnDisable()
    {
        countdown.OnRaceStart -= HandleCountdownOnRaceStart;
    }

    void HandleCountdownOnRaceStart()
    {
        race = RaceTracker.Instance;
        race.OnRaceComplete += HandleRaceTrackerOnRaceComplete;
        race.OnRacerFinish += HandleRaceOnRacerFinish;
    }

    float finishedTime;
    bool resultsShown;
    public float placedScreenDuration = 5.0f;

    void HandleRaceOnRacerFinish(CarV3 car, int position)
    {        
        if (world.PlayerCar == car)
        {
            // This fallback shows results even if the race-complete event never arrives. The
            // resultsShown flag stops a second run.
            Invoke("HandleRaceTrackerOnRaceComplete", 10);
            placed.Placed = position;
            Invoke("ShowPlacedScreen", 5.0f);
            messages.Enqueue("Finnish", 5.0f);
            // This marks the moment the placed screen appears, 5 s after the finish. The results
            // delay is measured from it.
            finishedTime = Time.timeSinceLevelLoad + 5.0f;

            // Only races run at the track's default lap count are recorded, so that times in a
            // table compare like with like.
            if (TrackData.Instance.laps == TrackData.Instance.defaultLaps)
            {
                RecordHolder.RecordData data = new RecordHolder.RecordData();
                data.name = carToId[car].ToLower();
                data.table = TrackData.Instance.recordTableName;

                float total = race.CarData(car).TotalTime;                
                // The score is total time in hundredths of a second. For example, 125.5 s becomes
                // 12550. The local store keeps the lowest scores.
                data.score = System.Convert.ToInt64(total * 100);

                float fastest = race.CarData(car).LapRecord;

                // Splits the time into minutes, seconds and hundredths. For example, 125.5 s gives
                // 2, 125 − 120 = 5 and 50, which formats as "02:05:50".
                int minutes = Mathf.FloorToInt(fastest / 60);
                int seconds = Mathf.FloorToInt(fastest) - minutes * 60;
                int hundredths = Mathf.FloorToInt((fastest - Mathf.Floor(fastest)) * 100);
                string fastestLap = minutes.ToString("D2") + ":" + seconds.ToString("D2") + ":" + hundredths.ToString("D2");

                minutes = Mathf.FloorToInt(total / 60);
                seconds = Mathf.FloorToInt(total) - minutes * 60;
                hundredths = Mathf.FloorToInt((total - Mathf.Floor(total)) * 100);
                string totalTime = minutes.ToString("D2") + ":" + seconds.ToString("D2") + ":" + hundredths.ToString("D2");

                data.metadata.Add("overall_time", totalTime);
                data.metadata.Add("fastest_lap", fastestLap);
                data.metadata.Add("car", SinglePlayerTracker.Instance.playerCarId.ToString());

                RecordHolder.Instance.Submit(data);
            }
        }
    }

    void HandleRaceTrackerOnRaceComplete()
    {
        // Turned off so that resuming the app no longer moves the camera away from the end
        // screens.
        loseFocus.gameObject.active = false;
        if (resultsShown)
        {
            return;
        }

        // Racers are listed in race order, with index i used as the position. A timed-out car
        // shows "dnf", a car still racing shows a blank, and a finished car shows its total time
        // separated by dots.
        results.TableSize = race.Racers;
        Debug.Log("Setting up results");
        for (int i = 0; i < race.Racers; i++)
        {
            Debug.Log("Racer " + i);
            Results.RacerData data = new Results.RacerData();
            data.position = i;
            data.name = carToId[race.Car(i)].ToLower();
            if (race.HasTimedOut(race.Car(i)))
            {
                data.time = "dnf";
            }
            else if (race.HasCarFinished(race.Car(i)) == false)
            {
                data.time = string.Empty;
            }
            else
            {
                float time = race.CarData(race.Car(i)).TotalTime;
                
                int minutes = Mathf.FloorToInt(time / 60);
                int seconds = Mathf.FloorToInt(time) - minutes * 60;
                int hundredths = Mathf.FloorToInt((time - Mathf.Floor(time)) * 100);
                data.time = minutes.ToString("D2") + "." + seconds.ToString("D2") + "." + hundredths.ToString("D2");
            }

            results.AddResult(data);
        }
        results.ShowPage(0);

        // Example: the race completes 2 s after the player finishes. Then elapsed = −3, remaining
        // = 5 + 3 = 8, and the results appear 3 s after the placed screen, so the placed screen
        // stays up for 5 s.
        float elapsed = Time.timeSinceLevelLoad - finishedTime;
        float remaining = placedScreenDuration - elapsed;
        StartCoroutine(ShowResultsScreen(Mathf.Max(0, remaining)));
        resultsShown = true;
    }

    IEnumerator ShowResultsScreen(float delay)
    {
        Debug.Log("Show Results in: " + delay);
        yield return new WaitForSeconds(delay);

        Debug.Log("Showing results.");
        guiCamera.transform.position = resultsScreen.position;
        guiCamera.transform.rotation = resultsScreen.rotation;
    }

    void ShowPlacedScreen()
    {
        loseFocus.gameObject.active = false;
        guiCamera.transform.position = placedScreen.position;
        guiCamera.transform.rotation = placedScreen.rotation;
        // The position is zero-based and indexes positionClips. Positions without a clip get only
        // the camera move, with no audio.
        if (placed.Placed < positionClips.Length)
        {
            AudioPool.Handle placedHandle = AudioPool.Instance.Play(youPlacedClip);
            // The position clip is chained to play when the "you placed" clip finishes, so the two
            // play one after the other.
            placedHandle.AddOnFinishedListener(
                ()=>{AudioPool.Instance.Play(positionClips[placed.Placed]);}
            );
        }
    }
}
