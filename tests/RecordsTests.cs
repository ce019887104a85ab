// Records (issue 6): race times kept per track by the local store, listed by the records scene, reported to Game Center.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts its own game, so records submitted in one test are not seen by another unless
/// the test restarts within itself.
/// </summary>
public class RecordsTests
{
	// What a race monitor submits at the end of a race at the track's default laps.
	static RecordHolder.RecordData Race(string table, string name, float total, float lap, int car)
	{
		// The score is the total time in hundredths of a second, so 88.75 seconds gives 8875 and a
		// faster race has the lower score.
		RecordHolder.RecordData data = new RecordHolder.RecordData { name = name, table = table, score = System.Convert.ToInt64(total * 100) };
		data.metadata.Add("overall_time", Clock(total));
		data.metadata.Add("fastest_lap", Clock(lap));
		data.metadata.Add("car", car.ToString());
		return data;
	}

	/// <summary>
	/// Formats as minutes, whole seconds and hundredths, two digits each: 88.75 gives 1, 88 % 60 =
	/// 28 and 0.75 * 100 = 75, so "01:28:75".
	/// </summary>
	static string Clock(float t)
	{
		return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)(t / 60), (int)t % 60, (int)((t - (int)t) * 100));
	}

	static RecordsGUITable Table(string name)
	{
		return GameObject.Find(name).GetComponentInChildren<RecordsGUITable>();
	}

	static string[] Shown(RecordsGUITable table)
	{
		// Only active rows count, so hidden rows past the last record or off the current page are
		// left out; each entry joins name, car, best lap and total time.
		return table.rows.Where(r => r.gameObject.active).Select(r => r.nameMesh.text + " " + r.car.text + " " + r.bestLap.text + " " + r.totalTime.text).ToArray();
	}

	static void OpenRecords()
	{
		Phone.Run("tap records");
		Host.RunFrames(3);
	}

	[Fact]
	public void RacesSubmittedAreListedFastestFirstAfterARestart()
	{
		Game.Start("Menu");
		RecordHolder.Instance.Submit(Race("oval", "ann", 95.5f, 31.25f, 1));
		RecordHolder.Instance.Submit(Race("oval", "bob", 88.75f, 29.5f, 2));
		// The restart between submitting and listing makes the test depend on the records being
		// kept across it, not just held in memory.
		Game.Restart("Menu");
		OpenRecords();
		Assert.Equal("records", Application.loadedLevelName);
		// Bob's 88.75 beats Ann's 95.5, so he is listed first even though he was submitted second.
		Assert.Equal(new[] { "1. BOB HARD - GOLIATH 00:29:50 01:28:75", "2. ANN NORMAL - DUKE 00:31:25 01:35:50" }, Shown(Table("oval")));
		Assert.Empty(Shown(Table("alpine")));
	}

	[Fact]
	public void TheTableKeepsTableSizeTimesAndPagesThroughThem()
	{
		Game.Start("Menu");
		for (int i = 0; i < 11; i++)
		{
			// Totals run from 100 down to 90, so p10 is fastest and p0, the slowest, is the
			// eleventh record.
			RecordHolder.Instance.Submit(Race("oval", "p" + i, 100 - i, 30, 0));
		}
		OpenRecords();
		RecordsGUITable oval = Table("oval");
		Assert.Equal(10, oval.rows.Count);
		// Ten rows are kept but only eight are on a page at once.
		Assert.Equal(8, Shown(oval).Length);
		Assert.Equal("1. P10", oval.rows[0].nameMesh.text);
		Assert.Null(GameObject.Find("previous"));
		Phone.Run("tap next");
		Phone.Run("tap next");
		Host.Frame();
		// Each "next" moves the page by one row: after two taps the first visible row is rank 3,
		// and with ten rows and eight shown this is the last page, so "next" is gone.
		Assert.StartsWith("3. P8 ", Shown(oval)[0]);
		Assert.Null(GameObject.Find("next"));
		Phone.Run("tap previous");
		Assert.Equal(1, oval.FirstVisibleRow);
	}

	[Fact]
	public void ARaceAtAnotherLapCountIsNotRecorded()
	{
		Game.Start("Menu", player: "G:1000");
		PlayerPrefs.SetInt(Scenes.AutoAccelerateKey, 1);
		GameCenterBinding.reportedScores.Clear();
		foreach (string command in new[] { "tap singleplayer", "swipe tracks -200 0", "wait 1", "tap tracks", "tap laps_up", "tap ai_down", "tap ai_down", "tap ai_down", "tap start", "tilt -0.7 -1 0", "wait 100" })
		{
			Phone.Run(command);
		}
		Assert.NotEqual(TrackData.Instance.defaultLaps, TrackData.Instance.laps);
		Assert.True(RaceTracker.Instance.HasCarFinished(SingleWorldBuilder.Instance.PlayerCar));
		// Null rather than the empty array that Query starts with, so the store did answer, and
		// with no rows.
		Assert.Null(Query("alpine"));
		Assert.Empty(GameCenterBinding.reportedScores);
	}

	static RecordHolder.RecordData[] Query(string table)
	{
		// The empty starting value tells "no answer came" apart from an answer of null.
		RecordHolder.RecordData[] rows = { };
		RecordHolder.Instance.OnQueriedDataReady += (store, name, data) => rows = data;
		RecordHolder.Instance.Query("local", table);
		Host.RunFrames(2);
		return rows;
	}

	[Fact]
	public void AnUnknownTableAnswersWithNoRows()
	{
		Game.Start("Menu");
		Assert.Null(Query("nowhere"));
	}

	[Fact]
	public void GameCenterGetsTheScoreOnlyOnceSignedIn()
	{
		Game.Start("Menu");
		GameCenterBinding.reportedScores.Clear();
		RecordHolder.Instance.Submit(Race("oval", "ann", 90, 30, 0));
		Game.Start("Menu", player: "G:1000");
		RecordHolder.Instance.Submit(Race("oval", "ann", 80, 30, 0));
		// Only the second race, made while signed in, is reported: 80 seconds gives 8000 under
		// "racer.oval".
		Assert.Equal(new[] { ("racer.oval", 8000L) }, GameCenterBinding.reportedScores);
	}
}
