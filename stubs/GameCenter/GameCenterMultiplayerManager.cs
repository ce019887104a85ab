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
		matchmakerFoundMatch?.Invoke(expectedPlayerCount);
	}

	internal static void Connected(string playerId)
	{
		playerConnected?.Invoke(playerId);
	}

	internal static void Disconnected(string playerId)
	{
		playerDisconnected?.Invoke(playerId);
	}

	void Update()
	{
		GameCenterMultiplayerBinding.Pump();
	}
}
