// The single-player race (issue 3): from the garage to results and a record, then the race rules it rests on:
// laps across the line, positions by distance, the time-out, the countdown.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RaceTests
{
	/// <summary>
	/// The first live object of type T, or null.
	/// </summary>
	static T Find<T>() where T : Object
	{
		return (T)Object.FindObjectOfType(typeof(T));
	}

	// Runs frames until `done`, at most `seconds` of game time.
	static void RunUntil(System.Func<bool> done, float seconds)
	{
		// Each frame counts as 1/30 s here. Nothing fails when `done` never holds, so callers
		// assert it themselves.
		for (int i = 0; i < seconds * 30 && !done(); i++)
		{
			Host.Frame();
		}
	}

	// The race scene on alpine with `ai` opponents, loaded as the garage's start button loads it, run to the start.
	static RaceTracker Race(int ai, List<string> started = null)
	{
		Game.Start("Menu");
		SinglePlayerTracker.Instance.Track = 2;
		SinglePlayerTracker.Instance.Laps = 2;
		SinglePlayerTracker.Instance.TotalAI = ai;
		// With autoHide false the loading screen stays until something calls Hide.
		LoadingScreen.Instance.LoadScene("singleplayer_race", Scenes.TrackSlots[2], false);
		RunUntil(() => Find<Countdown>() != null, 5);
		Countdown countdown = Find<Countdown>();
		bool go = false;
		// Subscribed before running to the start, so the one start event is not missed.
		countdown.OnRaceStart += () => go = true;
		if (started != null)
		{
			countdown.OnRaceStart += () => started.Add(countdown.text.Text);
		}
		RunUntil(() => go, 20);
		Assert.True(go);
		return RaceTracker.Instance;
	}

	// Holds `car` still at `distance` along the track.
	static void Park(CarV3 car, float distance)
	{
		SmoothedPath path = TrackData.Instance.path;
		Melrera.Path.DistanceAlongCache cache = new Melrera.Path.DistanceAlongCache();
		// Kinematic with no velocity, so physics does not move the car off the spot; the two
		// frames let the race read the new place.
		car.body.isKinematic = true;
		car.body.velocity = Vector3.zero;
		// Normalising wraps distances below 0 or past a lap back onto the path.
		car.transform.position = path.PositionAtDistanceAlong(path.NormaliseDistanceAlong(distance), ref cache);
		Host.RunFrames(2);
	}

	[Fact]
	public void RaceFromTheGarageEndsInResultsAndARecord()
	{
		Game.Start("Menu");
		PlayerPrefs.SetInt(Scenes.AutoAccelerateKey, 1);
		PlayerPrefs.SetString(Scenes.PlayerNameKey, "Ann");
		foreach (string command in new[] { "tap singleplayer", "swipe tracks -200 0", "wait 1", "tap tracks" })
		{
			Phone.Run(command);
		}
		int shown = int.Parse(GameObject.Find("ai").GetComponent<TextMesh>().text);
		Phone.Run("tap start");
		Phone.Run("tilt -0.7 -1 0");
		RaceTracker race = null;
		bool complete = false;
		RunUntil(() =>
		{
			// RaceTracker exists only once the race scene loads; the handler is added just once.
			if (race == null && (race = RaceTracker.Instance) != null)
			{
				race.OnRaceComplete += () => complete = true;
			}
			return complete;
		}, 90);
		Assert.True(complete);
		Host.RunSeconds(6);
		CarToGCId ids = Find<CarToGCId>();
		// The AI count shown in the garage, plus the player.
		Assert.Equal(shown + 1, race.Racers);
		// A row for every racer; those with a time are in the race's order (the others were still driving and may pass each other).
		List<Results.Row> table = Find<Results>().table;
		// Timed rows come first; the take stops at the first row with no time.
		string[] timed = table.TakeWhile(row => row.time.Text != "").Select(row => row.name.Text).ToArray();
		Assert.Equal(race.Racers, table.Count);
		Assert.Equal(Enumerable.Range(0, timed.Length).Select(i => ids[race.Car(i)].ToLower()), timed);
		CarV3 player = SingleWorldBuilder.Instance.PlayerCar;
		RecordHolder.RecordData[] rows = null;
		RecordHolder.Instance.OnQueriedDataReady += (store, table, data) => rows = data;
		RecordHolder.Instance.Query("local", "alpine");
		Host.RunFrames(2);
		// Scores are hundredths of the total time, e.g. 95.5 s gives 9550.
		Assert.Contains(rows, r => r.name == "ann" && r.score == System.Convert.ToInt64(race.CarData(player).TotalTime * 100));
	}

	[Fact]
	public void LapsCountAcrossTheStartLineBothWays()
	{
		RaceTracker race = Race(1);
		CarV3 car = SingleWorldBuilder.Instance.PlayerCar;
		float length = TrackData.Instance.path.Length;
		List<int> laps = new List<int>();
		// From 10 before the line to 10 past one full lap.
		for (float d = -10; d <= length + 10; d += 10)
		{
			Park(car, d);
			laps.Add(TrackData.Instance[car].lapCounter);
		}
		Assert.Equal(-1, laps.First());
		Assert.Equal(new[] { -1, 0, 1 }, laps.Distinct());
		// Moving back across the line from lap 1 counts the lap down again, to 0.
		Park(car, length - 10);
		Assert.Equal(0, TrackData.Instance[car].lapCounter);
	}

	[Fact]
	public void PositionsFollowTheDistanceTravelled()
	{
		RaceTracker race = Race(3);
		CarV3[] cars = TrackData.Instance.Cars.ToArray();
		float[] distances = { 30, 60, 10, 45 };
		for (int i = 0; i < cars.Length; i++)
		{
			Park(cars[i], distances[i]);
		}
		Host.RunFrames(2);
		// By distance: car 1 at 60, car 3 at 45, car 0 at 30, car 2 at 10.
		Assert.Equal(new[] { 1, 3, 0, 2 }.Select(i => cars[i]), Enumerable.Range(0, 4).Select(race.Car));
	}

	[Fact]
	public void ALapOverTheTargetTimeMovesTheRacerBehindTheOthersOnce()
	{
		RaceTracker race = Race(2);
		CarV3 player = SingleWorldBuilder.Instance.PlayerCar;
		List<CarV3> timedOut = new List<CarV3>();
		race.OnRacerTimeOut += car => timedOut.Add(car);
		foreach (CarV3 car in TrackData.Instance.Cars)
		{
			// The others wait 5 behind the line; with 2 s per lap only the player, past it, times
			// out.
			Park(car, car == player ? 20 : -5);
		}
		TrackData.Instance.targetTimePerLap = 2;
		Host.RunSeconds(5);
		Assert.Equal(new[] { player }, timedOut);
		Assert.Equal(race.Racers - 1, race.Position(player));
		Assert.True(race.HasTimedOut(player));
	}

	[Fact]
	public void CountdownRaisesTheStartOnceOnGo()
	{
		List<string> started = new List<string>();
		Race(1, started);
		Host.RunSeconds(5);
		Assert.Equal(new[] { "go" }, started);
	}
}
