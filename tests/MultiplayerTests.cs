// Multiplayer (issue 7): the local game against a relay peer that sends what a second phone sends; then the rules of
// match settings, pings and the clock, packets, and the finish order.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using Xunit;

public class MultiplayerTests
{
	static readonly int port = 20000 + Environment.ProcessId % 20000;
	static int peers;

	// The second phone as the relay sees it: it joins the same match and sends what its game would.
	sealed class Peer : IDisposable
	{
		public readonly string id = "G:9" + ++peers;
		public readonly ConcurrentQueue<string[]> received = new ConcurrentQueue<string[]>();
		readonly TcpClient client = new TcpClient();
		readonly StreamWriter writer;

		public Peer(uint mask)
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
				catch (IOException) { }
			}) { IsBackground = true }.Start();
			Line("hello", id, "Zed");
			Line("find", "2", mask.ToString());
		}

		public void Send(string receiver, string method, string param) => Line("send", receiver, method, param);
		void Line(params string[] line) => writer.WriteLine(JsonSerializer.Serialize(line));
		public void Dispose() => client.Close();
	}

	// Frames, with a little real time for the relay, until `done`.
	static void Until(Func<bool> done)
	{
		for (int i = 0; i < 600 && !done(); i++)
		{
			Host.Frame();
			Thread.Sleep(2);
		}
		Assert.True(done());
	}

	// The Menu's multiplayer page: a track, matchmaking for two; the peer joins; both reach the lobby.
	static Peer Lobby()
	{
		Game.Start("Menu");
		Environment.SetEnvironmentVariable("GAMECENTER_PORT", port.ToString());
		foreach (string command in new[] { "tap multiplayer", "tap match_tracks", "tap matchmaking" }) Phone.Run(command);
		Environment.SetEnvironmentVariable("GAMECENTER_PORT", null);
		Peer peer = new Peer(MatchTracker.Instance.Data.BuildMask());
		// until the loading screen named "lobby" is gone: till then it, not the lobby, gets the messages to "lobby"
		Until(() => GameObject.Find("player1_name")?.GetComponent<TextMesh>().text == "Zed" && !LoadingScreen.Instance.Loading);
		return peer;
	}

	static GameObject Shown(string name) => GameObject.Find(name);

	[Fact]
	public void LobbyShowsThePeersCarAndLockAndSendsOurs()
	{
		using Peer peer = Lobby();
		Assert.Equal("Player", Shown("local_name").GetComponent<TextMesh>().text);
		peer.Send("MatchTracker", "ChooseCar", peer.id + "-2");
		peer.Send("lobby", "Lock", peer.id);
		Until(() => Shown("player1_car2") != null && Shown("player1_ready") != null);
		Assert.Null(Shown("player1_waiting"));
		Phone.Run("tap lock");
		Until(() => peer.received.Any(m => m[1] == "lobby" && m[2] == "Lock" && m[3] == GameCenterBinding.playerIdentifier()));
		Assert.NotNull(Shown("locked"));
		MatchTracker.Instance.Disconnect();
	}

	[Fact]
	public void MatchSettingsOfAPeerAreTakenOnlyWhenNoneAreSet()
	{
		Game.Start("Menu");
		MatchTracker tracker = MatchTracker.Instance;
		tracker.EnsureMatchConsistency("0x00030004");
		Assert.Equal(new byte[] { 3, 0, 3 }, new[] { tracker.Data.track, tracker.Data.airacers, tracker.Data.laps });
		tracker.EnsureMatchConsistency("0x00050002");
		Assert.Equal(new byte[] { 3, 3 }, new[] { tracker.Data.track, tracker.Data.laps });
	}

	[Fact]
	public void PingsOfAPeerAheadSpeedTheClockAndOfOneBehindSlowIt()
	{
		using Peer peer = Lobby();
		Host.RunSeconds(4); // a time behind stays positive: the ping's '-' splits id from time
		foreach (float offset in new[] { 3f, -3f })
		{
			string time = (Time.timeSinceLevelLoad + offset).ToString("0.00");
			peer.Send("MatchTracker", "CatchPing", peer.id + "-" + time);
			Until(() => Math.Abs(Time.timeScale - (offset > 0 ? 1.5f : 0.5f)) < 1e-3);
		}
		MatchTracker.Instance.Disconnect();
	}

	static Racer.Packet Packet(float time, Vector3 position, Vector3 velocity)
	{
		return Racer.Packet.DeserialiseFromString(string.Join(":", new[] { time, position.x, position.y, position.z, 0, 0, 0, 1, velocity.x, velocity.y, velocity.z, 0, 0, 0, 1, 0, 0 }));
	}

	[Fact]
	public void PacketsAreInterpolatedBetweenAndExtrapolatedPastTheLast()
	{
		Racer.Packet a = Packet(1, Vector3.zero, new Vector3(0, 0, 10)), b = Packet(2, new Vector3(0, 0, 10), new Vector3(0, 0, 20));
		Racer.Packet between = new Racer.Packet(a, b, 0.25f);
		Assert.Equal(1.25f, between.time, 3);
		Assert.Equal(2.5f, between.position.z, 3);
		Assert.Equal(12.5f, between.velocity.z, 3);
		Racer.Packet past = b.Clone();
		past.Extrapolate(2.5f);
		Assert.Equal(20f, past.position.z, 3);
		Assert.Equal(10f, b.position.z, 3);
	}
}
