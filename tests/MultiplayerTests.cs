// Multiplayer (issue 7): the local game against a relay peer that sends what a second phone sends; then the rules of
// match settings, pings and the clock, packets, and the finish order.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

public class MultiplayerTests
{
	/// <summary>
	/// One port per process, in 20000..39999, so runs in separate processes do not share a relay.
	/// </summary>
	static readonly int port = 20000 + Environment.ProcessId % 20000;
	static int peers;

	// Another phone as the relay sees it: it joins the same match and sends what its game would.
	sealed class Peer : IDisposable
	{
		/// <summary>
		/// The counter is shared by every Peer in the process, so ids and aliases stay distinct
		/// across tests; the local player is "G:1000".
		/// </summary>
		public readonly string id = "G:9" + ++peers, alias = "Zed" + peers;
		/// <summary>
		/// Filled by the reader thread and read by the test thread, hence the concurrent queue.
		/// </summary>
		public readonly ConcurrentQueue<string[]> received = new ConcurrentQueue<string[]>();
		readonly TcpClient client = new TcpClient();
		readonly StreamWriter writer;

		public Peer()
		{
			client.Connect(IPAddress.Loopback, port);
			writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
			StreamReader reader = new StreamReader(client.GetStream());
			new Thread(() =>
			{
				try
				{
					string line;
					while ((line = reader.ReadLine()) != null) received.Enqueue(JsonSerializer.Deserialize<string[]>(line));
				}
				catch (Exception) { } // closed
			}) { IsBackground = true }.Start();
			// The hello with id and alias goes before any find.
			Line("hello", id, alias);
		}

		public void Find(int players, uint mask) => Line("find", players.ToString(), mask.ToString());

		public void Send(string receiver, string method, string param) => Line("send", receiver, method, param);
		public bool Got(string receiver, string method, string param) => received.Any(m => m[1] == receiver && m[2] == method && m[3] == param);
		void Line(params string[] line) => writer.WriteLine(JsonSerializer.Serialize(line));
		public void Dispose() => client.Close();
	}

	// Frames, with a little real time for the relay, until `done`.
	static void Until(Func<bool> done)
	{
		// At most 3000 frames; the 1 ms sleep gives the relay and the reader thread real time. The
		// final assert fails the test if `done` never holds.
		for (int i = 0; i < 3000 && !done(); i++)
		{
			Host.Frame();
			Thread.Sleep(1);
		}
		Assert.True(done());
	}

	static GameObject Shown(string name) => GameObject.Find(name);
	static string Me => GameCenterBinding.playerIdentifier();

	// The Menu's multiplayer page: a track, matchmaking for `players`; the peers (or those of the `last` match) join; all reach the lobby.
	static Peer[] Lobby(int players, Peer[] last = null)
	{
		if (last == null) Game.Start("Menu", player: "G:1000");
		// The variable is set only for the matchmaking tap and cleared straight after.
		Environment.SetEnvironmentVariable("GAMECENTER_PORT", port.ToString());
		Phone.Run("tap multiplayer");
		Phone.Run("tap match_tracks");
		// The page starts at two players; each tap adds one.
		for (int i = 2; i < players; i++) Phone.Run("tap more_players");
		Phone.Run("tap matchmaking");
		Environment.SetEnvironmentVariable("GAMECENTER_PORT", null);
		// Peers of the last match are reused with their connections still open.
		Peer[] all = last ?? Enumerable.Range(1, players - 1).Select(i => new Peer()).ToArray();
		// Peers search with the local match's own mask, so all of them land in the same match.
		foreach (Peer peer in all) peer.Find(players, MatchTracker.Instance.Data.BuildMask());
		// until the loading screen named "lobby" is gone: till then it, not the lobby, gets the messages to "lobby"
		Until(() => Shown("player" + (players - 1) + "_name")?.GetComponent<TextMesh>().text.Length > 0 && !LoadingScreen.Instance.Loading);
		// Car choices go as "id-index"; each peer takes car 0 once the lobby is up.
		foreach (Peer peer in all) peer.Send("MatchTracker", "ChooseCar", peer.id + "-0");
		return all;
	}

	// All lock in; the race loads, every builder is done and the countdown says go (or `count`).
	static void Race(Peer[] all, string count = "go")
	{
		foreach (Peer peer in all) peer.Send("lobby", "Lock", peer.id);
		Phone.Run("tap lock");
		// IAmDone is sent only once MatchWorldBuilder exists, so the message has a receiver.
		Until(() => Application.loadedLevelName == "multiplayer_race" && Shown("MatchWorldBuilder") != null);
		foreach (Peer peer in all) peer.Send("MatchWorldBuilder", "IAmDone", peer.id);
		Until(() => Shown("countdown").GetComponent<CustomFont>().Text == count);
	}

	static void Dispose(Peer[] all)
	{
		MatchTracker.Instance.Disconnect();
		foreach (Peer peer in all) peer.Dispose();
	}

	static string Packet(float time, Vector3 position, Vector3 velocity)
	{
		// Fields: time, position, an identity rotation, velocity, a second identity rotation, then
		// steer and one more value, both 0. Invariant culture keeps '.' as the decimal point
		// whatever the phone's culture.
		return string.Join(":", new[] { time, position.x, position.y, position.z, 0, 0, 0, 1, velocity.x, velocity.y, velocity.z, 0, 0, 0, 1, 0, 0 }.Select(f => f.ToString(CultureInfo.InvariantCulture)));
	}

	// The peer's car, sent 20 ahead, comes at least halfway there.
	static void DriveForward(Peer peer)
	{
		Transform remote = Shown(peer.id).transform;
		Vector3 target = remote.position + remote.forward * 20;
		float before = Vector3.Distance(remote.position, target);
		Drive(peer, target);
		Until(() => Vector3.Distance(remote.position, target) < before / 2);
	}

	// The peer's car is sent to `target` (in packets of the times to come).
	static void Drive(Peer peer, Vector3 target)
	{
		for (int i = 0; i < 10; i++)
		{
			// Ten packets 0.05 s apart, from now on, all at the target with zero velocity: half a
			// second of arrival.
			peer.Send("MatchTracker", "NewPacket", peer.id + "-" + Packet(Time.timeSinceLevelLoad + 0.05f * i, target, Vector3.zero));
		}
	}

	[Fact]
	public void TwoPhonesMeetInTheLobbyAndRaceWithBothCars()
	{
		Peer[] all = Lobby(2);
		Peer peer = all[0];
		Assert.Equal("Player", Shown("local_name").GetComponent<TextMesh>().text);
		Assert.Equal(peer.alias, Shown("player1_name").GetComponent<TextMesh>().text);
		peer.Send("MatchTracker", "ChooseCar", peer.id + "-2");
		Until(() => Shown("player1_car2") != null);
		Phone.Run("tap next_car");
		// The local next_car tap reaches the peer as car 1.
		Until(() => peer.Got("MatchTracker", "ChooseCar", Me + "-1"));
		Race(all);
		Assert.NotNull(Shown(peer.id).transform.Find("goliathsingle"));
		Assert.NotNull(Shown(Me).transform.Find("dukesingle"));
		// The peer's car is driven only once the local car is sending its packets.
		Until(() => peer.received.Any(m => m[2] == "NewPacket" && m[3].StartsWith(Me + "-")));
		DriveForward(peer);
		Dispose(all);
	}

	[Fact]
	public void ALobbyThatStartsBeforeThePlayerDataStillShowsThePeersCar()
	{
		Game.Start("Menu", player: "G:1000");
		Environment.SetEnvironmentVariable("GAMECENTER_PORT", port.ToString());
		Phone.Run("tap multiplayer");
		Phone.Run("tap match_tracks");
		Phone.Run("tap matchmaking");
		Environment.SetEnvironmentVariable("GAMECENTER_PORT", null);
		Peer peer = new Peer();
		peer.Find(2, MatchTracker.Instance.Data.BuildMask());
		Until(() => MatchTracker.Instance.Players == 1);
		GameObject gameCenter = Shown("GameCenter");
		// With the GameCenter object inactive, the player data is held back until it is made
		// active again.
		gameCenter.active = false; // Game Center is slow to answer: the player data comes after the lobby starts
		Until(() => Application.loadedLevelName == "syncing" && !LoadingScreen.Instance.Loading);
		gameCenter.active = true;
		peer.Send("MatchTracker", "ChooseCar", peer.id + "-2");
		Until(() => Shown("player1_car2") != null);
		Dispose(new[] { peer });
	}

	[Fact]
	public void FinishTimesSortTiesByArrivalAndTimeOutsLastOnTheResults()
	{
		Peer[] all = Lobby(3);
		Race(all);
		foreach (Peer peer in all)
		{
			// Every peer reports the same 12.5 s; the frames in between order the arrivals, and
			// the results list ties in that order.
			peer.Send("MatchOverMonitor", "NotifyFinished", peer.id + ",12.5");
			for (int i = 0; i < 20; i++, Thread.Sleep(5)) Host.Frame(); // arrives before the next peer's
		}
		Phone.Run("press accelerator"); // over the line, then out of time
		Host.RunSeconds(3);
		Phone.Run("lift");
		Until(() => Math.Abs(GameObject.Find("race_gui_camera").transform.position.x - 2 * Scenes.PageWidth) < 1); // the results screen
		Func<string, string> text = n => Shown(n).GetComponent<CustomFont>().Text;
		Assert.Equal(new[] { all[0].alias.ToLower(), all[1].alias.ToLower(), "player" }, new[] { text("name0"), text("name1"), text("name2") });
		Assert.Equal(new[] { "00.12.50", "00.12.52", "dnf" }, new[] { text("time0"), text("time1"), text("time2") });
		Assert.All(all, p => Assert.True(p.Got("MatchOverMonitor", "NotifyTimeOut", Me)));
		Dispose(all);
	}

	[Fact]
	public void APeerThatLeavesInTheCountdownLeavesTheTrackAndTheResultsAsNotFinished()
	{
		Peer[] all = Lobby(2);
		Race(all, "3");
		// The peer leaves while the countdown still shows "3".
		all[0].Dispose();
		Until(() => Shown(all[0].id) == null);
		Phone.Run("press accelerator"); // over the line, then out of time
		Host.RunSeconds(3);
		Phone.Run("lift");
		Until(() => Math.Abs(GameObject.Find("race_gui_camera").transform.position.x - 2 * Scenes.PageWidth) < 1); // the results screen
		Assert.Equal(new[] { all[0].alias.ToLower(), "dnf", "player", "dnf" }, new[] { "name0", "time0", "name1", "time1" }.Select(n => Shown(n).GetComponent<CustomFont>().Text));
		MatchTracker.Instance.Disconnect();
	}

	[Fact]
	public void OnAPhoneWithDecimalCommasTimesAndPacketsPassAsEveryPhoneWritesThem()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// de-DE writes a decimal comma; the finally puts the old culture back for the other tests.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Peer[] all = Lobby(2);
			Peer peer = all[0];
			Race(all);
			peer.Send("MatchOverMonitor", "NotifyFinished", peer.id + ",12.5");
			Phone.Run("tilt -0.7 -1 0");
			Phone.Run("press accelerator"); // the local car finishes the laps
			Until(() => Math.Abs(GameObject.Find("race_gui_camera").transform.position.x - 2 * Scenes.PageWidth) < 1);
			Phone.Run("lift");
			Assert.Equal(new[] { peer.alias.ToLower(), "00.12.50", "player" }, new[] { "name0", "time0", "name1" }.Select(n => Shown(n).GetComponent<CustomFont>().Text));
			// The local finish time still goes out with '.', as "id,seconds".
			Assert.Contains(peer.received, m => m[2] == "NotifyFinished" && Regex.IsMatch(m[3], "^" + Me + @",\d+\.\d+$"));
			Assert.Contains(peer.received, m => m[2] == "NewPacket" && m[3].StartsWith(Me + "-") && !m[3].Contains(","));
			peer.Send("MatchTracker", "ReboundPing", peer.id);
			// A ReboundPing is answered with CatchPing "id-time", the time with two decimals.
			Until(() => peer.received.Any(m => m[2] == "CatchPing" && Regex.IsMatch(m[3], "^" + Me + @"-\d+\.\d\d$")));
			// A peer time of 1.25, well behind the local time, slows the clock.
			peer.Send("MatchTracker", "CatchPing", peer.id + "-1.25");
			Until(() => Time.timeScale < 1); // the peer's clock is far behind
			DriveForward(peer);
			Dispose(all);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void ASecondMatchWithThePeerOfTheFirstStartsAsTheFirstDid()
	{
		Peer[] all = Lobby(2);
		Race(all);
		// A peer time ten seconds ahead speeds the local clock up.
		all[0].Send("MatchTracker", "CatchPing", all[0].id + "-" + (Time.timeSinceLevelLoad + 10).ToString("0.00", CultureInfo.InvariantCulture));
		Until(() => Time.timeScale > 1.4f); // the peer's clock is ahead
		MatchTracker.Instance.Disconnect(); // the local player leaves first: no playerDisconnected comes for the peer
		Host.Load("Menu");
		Host.Frame();
		Assert.Equal(1f, Time.timeScale); // the clock keeps no peer of the last match
		Race(Lobby(2, all));
		Assert.NotNull(Shown(all[0].id)); // both cars, as in the first
		Dispose(all);
	}

	[Fact]
	public void MatchSettingsOfAPeerAreTakenOnlyWhenNoneAreSet()
	{
		Game.Start("Menu");
		MatchTracker tracker = MatchTracker.Instance;
		tracker.EnsureMatchConsistency("0x00030004");
		// The first settings are taken while none are set.
		Assert.Equal(new byte[] { 3, 0, 3 }, new[] { tracker.Data.track, tracker.Data.airacers, tracker.Data.laps });
		tracker.EnsureMatchConsistency("0x00050002");
		// The track and laps are unchanged: settings already set are kept.
		Assert.Equal(new byte[] { 3, 3 }, new[] { tracker.Data.track, tracker.Data.laps });
	}

	[Fact]
	public void PingsOfAPeerAheadSpeedTheClockAndOfOneBehindSlowIt()
	{
		Peer[] all = Lobby(2);
		Peer peer = all[0];
		// After 12 s, now minus 10 stays positive; a negative time would put a second '-' into the
		// ping.
		Host.RunSeconds(12); // a time behind stays positive: the ping's '-' splits id from time
		foreach (float offset in new[] { 10f, -10f }) // far enough for the half-ping the peer adds
		{
			string time = (Time.timeSinceLevelLoad + offset).ToString("0.00", CultureInfo.InvariantCulture);
			peer.Send("MatchTracker", "CatchPing", peer.id + "-" + time);
			// A peer ahead sets the time scale to 1.5, one behind to 0.5.
			Until(() => Math.Abs(Time.timeScale - (offset > 0 ? 1.5f : 0.5f)) < 1e-3);
		}
		Dispose(all);
	}

	[Fact]
	public void PacketsAreInterpolatedBetweenAndExtrapolatedPastTheLast()
	{
		Racer.Packet a = Racer.Packet.DeserialiseFromString(Packet(1, Vector3.zero, new Vector3(0, 0, 10)));
		Racer.Packet b = Racer.Packet.DeserialiseFromString(Packet(2, new Vector3(0, 0, 10), new Vector3(0, 0, 20)));
		// A quarter of the way from time 1 to 2: time 1.25, z 0 + 0.25 × 10 = 2.5, velocity 10 +
		// 0.25 × 10 = 12.5.
		Racer.Packet between = new Racer.Packet(a, b, 0.25f);
		Assert.Equal(1.25f, between.time, 3);
		Assert.Equal(2.5f, between.position.z, 3);
		Assert.Equal(12.5f, between.velocity.z, 3);
		Racer.Packet past = b.Clone();
		// Extrapolating to time 2.5 from b at time 2: 10 + 20 × 0.5 = 20.
		past.Extrapolate(2.5f);
		Assert.Equal(20f, past.position.z, 3);
		// The clone moved; b itself stays at 10.
		Assert.Equal(10f, b.position.z, 3);
	}
}
