// Stand-in for Prime31's Game Center plugin (GameCenterManager): the player-data and score events, raised on
// the main thread from the Update of a GameCenterManager or GameCenterMultiplayerManager in the scene.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameCenterManager : MonoBehaviour
{
	public static event Action<List<GameCenterPlayer>> playerDataLoaded;
	public static event Action<string> reportScoreFinished;
#pragma warning disable 67 // never raised: the stand-in does not fail
	public static event Action<string> loadPlayerDataFailed;
	public static event Action<string> reportScoreFailed;
#pragma warning restore 67

	internal static void PlayerDataLoaded(List<GameCenterPlayer> players)
	{
		GameCenterMultiplayerManager.Raise(playerDataLoaded, players);
	}

	internal static void ReportScoreFinished(string leaderboardId)
	{
		GameCenterMultiplayerManager.Raise(reportScoreFinished, leaderboardId);
	}

	void Update()
	{
		GameCenterMultiplayerBinding.Pump();
	}
}
