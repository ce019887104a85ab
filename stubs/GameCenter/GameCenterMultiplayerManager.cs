// Stand-in for Prime31's Game Center plugin (GameCenterMultiplayerManager): matchmaking and connection events,
// raised on the main thread from this component's Update (put one on a persistent object).
using System;
using UnityEngine;

public class GameCenterMultiplayerManager : MonoBehaviour
{
	public static event Action<int> matchmakerFoundMatch;
	public static event Action<string> playerConnected;
	public static event Action<string> playerDisconnected;
#pragma warning disable 67 // never raised: there is no matchmaker screen to cancel and the relay is local
	public static event Action matchmakerCancelled;
	public static event Action<string> playerConnectionFailed;
#pragma warning restore 67

	internal static void FoundMatch(int expectedPlayerCount)
	{
		Raise(matchmakerFoundMatch, expectedPlayerCount);
	}

	internal static void Connected(string playerId)
	{
		Raise(playerConnected, playerId);
	}

	internal static void Disconnected(string playerId)
	{
		Raise(playerDisconnected, playerId);
	}

	// Each handler but those of destroyed objects (managers made again after Host.Reset leave theirs behind).
	internal static void Raise<T>(Action<T> handlers, T arg)
	{
		foreach (Action<T> handler in handlers?.GetInvocationList() ?? new Delegate[0])
		{
			if (!(handler.Target is UnityEngine.Object owner) || owner != null)
			{
				handler(arg);
			}
		}
	}

	void Update()
	{
		GameCenterMultiplayerBinding.Pump();
	}
}
