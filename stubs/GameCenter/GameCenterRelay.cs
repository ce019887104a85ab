// Stand-in for Prime31's Game Center plugin (Apple's servers behind it): a relay on 127.0.0.1, held by the first
// process that looks for a match, that matches waiting players by size and filter mask and forwards messages.
// One JSON array of strings per line; in: hello id alias | find players mask | send object method param [ids] | leave;
// out: match (id alias)... | msg object method param | gone id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;

class GameCenterRelay
{
	class Peer
	{
		public StreamWriter writer;
		public string id, alias, waitingFor;
		public List<Peer> match;
	}

	readonly List<Peer> peers = new List<Peer>();

	internal static void TryStart(int port)
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		try
		{
			listener.Start();
		}
		catch (SocketException)
		{
			return; // another process holds the relay
		}
		GameCenterRelay relay = new GameCenterRelay();
		GameCenterMultiplayerBinding.Background(() =>
		{
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				Peer peer = new Peer { writer = new StreamWriter(client.GetStream()) { AutoFlush = true } };
				GameCenterMultiplayerBinding.Background(() => relay.Read(peer, new StreamReader(client.GetStream())));
			}
		});
	}

	void Read(Peer peer, StreamReader reader)
	{
		try
		{
			string text;
			while ((text = reader.ReadLine()) != null)
			{
				string[] line = JsonSerializer.Deserialize<string[]>(text);
				lock (peers)
				{
					Handle(peer, line);
				}
			}
		}
		catch (IOException)
		{
		}
		lock (peers)
		{
			Leave(peer);
			peers.Remove(peer);
		}
	}

	void Handle(Peer peer, string[] line)
	{
		switch (line[0])
		{
			case "hello":
				peer.id = line[1];
				peer.alias = line[2];
				peers.Add(peer);
				break;
			case "find":
				Leave(peer);
				peer.waitingFor = line[1] + " " + line[2];
				List<Peer> match = peers.FindAll(p => p.waitingFor == peer.waitingFor);
				if (match.Count < int.Parse(line[1]))
				{
					break;
				}
				foreach (Peer p in match)
				{
					p.waitingFor = null;
					p.match = match;
					List<string> others = new List<string> { "match" };
					foreach (Peer other in match)
					{
						if (other != p)
						{
							others.Add(other.id);
							others.Add(other.alias);
						}
					}
					GameCenterMultiplayerBinding.WriteLine(p.writer, others.ToArray());
				}
				break;
			case "send":
				if (peer.match == null)
				{
					break;
				}
				foreach (Peer p in peer.match)
				{
					if (p != peer && (line.Length == 4 || Array.IndexOf(line, p.id, 4) >= 0))
					{
						GameCenterMultiplayerBinding.WriteLine(p.writer, new[] { "msg", line[1], line[2], line[3] });
					}
				}
				break;
			case "leave":
				Leave(peer);
				break;
		}
	}

	void Leave(Peer peer)
	{
		peer.waitingFor = null;
		if (peer.match != null)
		{
			peer.match.Remove(peer);
			foreach (Peer p in peer.match)
			{
				GameCenterMultiplayerBinding.WriteLine(p.writer, new[] { "gone", peer.id });
			}
			peer.match = null;
		}
	}
}
