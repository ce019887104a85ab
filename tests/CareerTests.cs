// The career (issue 5): a profile made in new_game races career_race to its end and completes it; then the rules of
// the season's end, the points table, saving and the profile slots.
using System.Linq;
using UnityEngine;
using Xunit;

public class CareerTests
{
	/// <summary>
	/// Passes the commands to Phone.Run one at a time, in the order given.
	/// </summary>
	static void Run(params string[] commands)
	{
		foreach (string command in commands)
		{
			Phone.Run(command);
		}
	}

	/// <summary>
	/// The player's own entry in the profile's standings, found by the profile's name; null if no
	/// entry has that name.
	/// </summary>
	static CareerManager.Profile.NameAndPoints Player(CareerManager.Profile p)
	{
		return p.points.Find(x => x.name == p.name);
	}

	[Fact]
	public void NewProfileRacesCompletesAndIsSaved()
	{
		// Fixes the random sequence before the game starts, so each run of the race starts from
		// the same sequence.
		Random.seed = 0;
		Game.Start("Menu");
		Run("tap career", "tap new_game", "tap name", "type Ann", "tap create", "wait 1");
		CareerManager career = CareerManager.Instance;
		Assert.Equal("career_lobby", Application.loadedLevelName);
		Assert.Equal("ann", career[career.ActiveProfile].name);
		// Starts the race, tilts the phone after 9 seconds, then holds the accelerator for 40
		// seconds before lifting; the asserts below expect the race to be over by then.
		Run("tap race", "wait 9", "tilt -0.6 -1 0", "press accelerator", "wait 40", "lift");
		CareerRaceOverMonitor monitor = Object.FindObjectOfType(typeof(CareerRaceOverMonitor)) as CareerRaceOverMonitor;
		// The points board's time column shows each place's award, which reads 10, 6, 4, 3 from
		// first to fourth.
		Assert.Equal(new[] { "10", "6", "4", "3" }, monitor.points.table.Select(r => r.time.Text).ToArray());
		// The player's award is read from her own row, whatever place she took, so her saved total
		// can be checked against it.
		int won = int.Parse(monitor.points.table.First(r => r.name.Text == "ann").time.Text);
		Run("tap continue", "wait 2");
		Assert.Equal("career_lobby", Application.loadedLevelName);
		// After the restart, slot 0 must show the race counter at 1, the player's total equal to
		// her award, and the four totals equal to one race's awards, because the profile started
		// new.
		Game.Restart("Menu");
		CareerManager.Profile saved = CareerManager.Instance[0];
		Assert.Equal(1, saved.race);
		Assert.Equal(won, Player(saved).points);
		Assert.Equal(new[] { 10, 6, 4, 3 }, saved.points.Select(x => x.points).ToArray());
	}

	// The player placed `place` in the leaderboard at the season's last race, which is then completed.
	static void EndSeason(CareerManager.Profile p, int place)
	{
		// Tracks.Length - 1 is the index of the season's last race; for 5 tracks that is 4.
		p.race = CareerManager.Instance.Season(p).tracks.Length - 1;
		CareerManager.Profile.NameAndPoints me = Player(p);
		// The player gets 5 points and is moved to index place of the standings, so place 2 makes
		// her third in the list.
		me.points = 5;
		p.points.Remove(me);
		p.points.Insert(place, me);
		CareerManager.Instance.CompleteRace(p);
		// RunSeconds(1) runs ceil(1 × 30 − 0.001) = 30 frames; the 1e-3 stops an exact whole
		// number of frames from rounding up to one more.
		Host.RunSeconds(1);
	}

	[Fact]
	public void SeasonEndAdvancesWithinPositionToAdvanceElseRepeats()
	{
		Game.Start("Menu");
		CareerManager career = CareerManager.Instance;
		career.ActiveProfile = career.New("ann");
		CareerManager.Profile p = career[career.ActiveProfile];
		p.records[0].positions[1] = 1;
		// In season 0, third place in the standings gives the bronze scene and moves the profile
		// to season 1, with the race and all points back at 0.
		EndSeason(p, 2);
		Assert.Equal("trophy_bronze", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("season1_race2_1"));
		Assert.Equal(new[] { 1, 0, 0, 0 }, new[] { p.season, p.lastSeason, p.race, p.points.Sum(x => x.points) });
		Run("tap continue", "wait 1");
		Assert.Equal("career_lobby", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("car1"));
		// In season 1, second place gives no trophy: the season stays at 1 and the race and points
		// are reset, so the season repeats.
		EndSeason(p, 1);
		Assert.Equal("trophy_none", Application.loadedLevelName);
		Assert.Equal(new[] { 1, 0, 0 }, new[] { p.season, p.race, p.points.Sum(x => x.points) });
	}

	[Fact]
	public void RacePointsClampToTheTableAndAddToTheTotalsOnce()
	{
		Game.Start("Menu");
		CareerManager career = CareerManager.Instance;
		career.ActiveProfile = career.New("ann");
		CareerManager.Profile p = career[career.ActiveProfile];
		Player(p).points = 7;
		// Two awards for four racers: places past the end of the table take its last value, so the
		// board below reads 5, 3, 3, 3.
		career.pointsForPosition = new[] { 5, 3 };
		// Outside a frame, Application.LoadLevel loads the scene at once.
		Host.Load("career_race");
		// 12 seconds is 360 frames at 30 a second.
		Host.RunSeconds(12);
		CareerRaceOverMonitor monitor = Object.FindObjectOfType(typeof(CareerRaceOverMonitor)) as CareerRaceOverMonitor;
		// Queues the race-complete handler by name with no delay, so the race ends without being
		// driven to its finish.
		monitor.Invoke("HandleRaceTrackerOnRaceComplete", 0);
		Host.RunSeconds(7);
		Assert.Equal(new[] { "5", "3", "3", "3" }, monitor.points.table.Select(r => r.time.Text).ToArray());
		Assert.Equal("ann", monitor.leaderboard.table[0].name.Text);
		// The player's 7 plus her 3-point award is 10, and that total already leads the
		// leaderboard before continue is tapped.
		Assert.Equal("10", monitor.leaderboard.table[0].time.Text);
		Run("tap continue", "wait 2");
		// The total is still 10, not 13, after continue: the award is added only once, and the
		// player heads the standings list.
		Assert.Equal(10, Player(p).points);
		Assert.Equal(p.name, p.points[0].name);
	}

	// The lobby's board has 16 rows: a profile of 20 entries fills them (first page, more below), one of none shows no pages.
	[Fact]
	public void LobbyBoardFillsItsRowsFromMoreEntriesOrNone()
	{
		Game.Start("Menu");
		CareerManager career = CareerManager.Instance;
		// 19 AI racers plus the player make 20 entries, more than the board's 16 rows, so a second
		// page exists.
		career.seasons[0].ai = 19;
		CareerManager.Profile p = career[career.ActiveProfile = career.New("ann")];
		Host.Load("career_lobby");
		Host.Frame();
		// The first row shows the rank, a dot and the leader's name in capitals.
		Assert.Equal("1. " + p.points[0].name.ToUpper(), GameObject.Find("rank0")?.GetComponent<TextMesh>().text);
		Assert.NotNull(GameObject.Find("down"));
		// With no entries, the board shows no control for further pages.
		p.points.Clear();
		Host.Load("career_lobby");
		Host.Frame();
		Assert.Null(GameObject.Find("down"));
	}

	[Fact]
	public void PauseKeepsTheProfilesAsJson()
	{
		Game.Start("Menu");
		CareerManager career = CareerManager.Instance;
		int slot = career.New("ann");
		career[slot].season = 1;
		career[slot].points[0].points = 9;
		career[slot].records[1].positions[0] = 0;
		// Pause sends OnApplicationPause(true) to every object; after that, the slot's stored
		// value must hold the profile as JSON.
		Host.Pause();
		CareerManager.Profile kept = CareerManager.Profile.FromJSON(career.profileStorage[slot].Value);
		Assert.True(kept.valid);
		// The season, a total and a record position all survive the round trip, and the names stay
		// in the same order.
		Assert.Equal(new[] { 1, 9, 0 }, new[] { kept.season, kept.points[0].points, kept.records[1].positions[0] });
		Assert.Equal(career[slot].points.Select(x => x.name), kept.points.Select(x => x.name));
	}

	[Fact]
	public void AFullSetRefusesAFourthAndEraseFreesItsSlot()
	{
		Game.Start("Menu");
		CareerManager career = CareerManager.Instance;
		// There are three slots, so the fourth call to New returns -1.
		Assert.Equal(new[] { 0, 1, 2, -1 }, new[] { "a", "b", "c", "d" }.Select(career.New).ToArray());
		Host.Load("new_game");
		Host.Frame();
		Assert.Null(GameObject.Find("create"));
		Assert.NotNull(GameObject.Find("full"));
		Host.Load("load_game");
		// Erasing slot 1 keeps the game on load_game, removes that slot's entry and leaves slot 2;
		// the freed slot 1 is then the next one New fills.
		Run("wait 1", "tap erase1", "wait 2");
		Assert.Equal("load_game", Application.loadedLevelName);
		Assert.Null(GameObject.Find("slot1"));
		Assert.NotNull(GameObject.Find("slot2"));
		Assert.Equal(1, career.NextFreeSlot);
		Assert.Equal(1, career.New("e"));
	}
}
