// Stand-in for Prime31's Game Center plugin (GameCenterMultiplayerBinding): matchmaking and peer messages go
// through GameCenterRelay on 127.0.0.1 (port GAMECENTER_PORT); what arrives is queued and handled in Pump().
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using UnityEngine;

public class GameCenterMultiplayerBinding
{
	internal static readonly Dictionary<string, string> aliases = new Dictionary<string, string>();
	static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
	static readonly List<string> peers = new List<string>();
	static StreamWriter writer;

	/// <summary>
	/// No matchmaker view opens in this stub, unlike the plugin, which shows Game Center's
	/// matchmaker; minPlayers and playerAttributes are ignored and the request goes to the local
	/// relay.
	/// </summary>
	public static void showMatchmakerWithFilters(int minPlayers, int maxPlayers, uint playerGroup, uint playerAttributes)
	{
		if (writer == null)
		{
			Connect();
		}
		Send("find", maxPlayers.ToString(), playerGroup.ToString());
	}

	/// <summary>
	/// The reliably flag is ignored here; every message goes over the one TCP connection to the
	/// relay.
	/// </summary>
	public static void sendMessageToAllPeers(string gameObject, string method, string param, bool reliably)
	{
		Send("send", gameObject, method, param);
	}

	public static void sendMessageToPeers(string[] playerIds, string gameObject, string method, string param, bool reliably)
	{
		List<string> line = new List<string> { "send", gameObject, method, param };
		line.AddRange(playerIds);
		Send(line.ToArray());
	}

	public static void disconnectFromMatch()
	{
		Send("leave");
		peers.Clear();
	}

	public static string[] getAllConnectedPlayerIds()
	{
		return peers.ToArray();
	}

	internal static void Post(Action action)
	{
		queue.Enqueue(action);
	}

	// Main thread: the managers' Update.
	internal static void Pump()
	{
		Action action;
		while (queue.TryDequeue(out action))
		{
			action();
		}
	}

	internal static void Background(ThreadStart work)
	{
		new Thread(work) { IsBackground = true }.Start();
	}

	internal static void WriteLine(StreamWriter to, string[] line)
	{
		try
		{
			to.WriteLine(JsonSerializer.Serialize(line));
		}
		catch (IOException)
		{
		}
	}

	static void Connect()
	{
		string setting = Environment.GetEnvironmentVariable("GAMECENTER_PORT");
		int port = string.IsNullOrEmpty(setting) ? 47810 : int.Parse(setting);
		GameCenterRelay.TryStart(port);
		TcpClient client = new TcpClient();
		client.Connect(IPAddress.Loopback, port);
		StreamReader reader = new StreamReader(client.GetStream());
		writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
		Background(() =>
		{
			try
			{
				string text;
				while ((text = reader.ReadLine()) != null)
				{
					string[] line = JsonSerializer.Deserialize<string[]>(text);
					Post(() => Receive(line));
				}
			}
			catch (IOException)
			{
			}
			// the relay is gone: so is the match
			Post(() =>
			{
				writer = null;
				foreach (string id in peers.ToArray())
				{
					Gone(id);
				}
			});
		});
		Send("hello", GameCenterBinding.playerIdentifier(), GameCenterBinding.playerAlias());
	}

	static void Send(params string[] line)
	{
		if (writer != null)
		{
			WriteLine(writer, line);
		}
	}

	static void Receive(string[] line)
	{
		switch (line[0])
		{
			case "match": // the other players: id, alias, id, alias...
				peers.Clear();
				for (int i = 1; i < line.Length; i += 2)
				{
					peers.Add(line[i]);
					aliases[line[i]] = line[i + 1];
				}
				GameCenterMultiplayerManager.FoundMatch(peers.Count);
				foreach (string id in peers.ToArray())
				{
					GameCenterMultiplayerManager.Connected(id);
				}
				break;
			case "msg": // receiver object, method, param
				GameObject receiver = GameObject.Find(line[1]);
				if (receiver == null)
				{
					Debug.Log("SendMessage: object " + line[1] + " not found!");
				}
				else
				{
					receiver.SendMessage(line[2], line[3]);
				}
				break;
			case "gone":
				Gone(line[1]);
				break;
		}
	}

	static void Gone(string id)
	{
		if (peers.Remove(id))
		{
			GameCenterMultiplayerManager.Disconnected(id);
		}
	}
}
