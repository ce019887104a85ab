// Stand-in for Prime31's Game Center plugin (GameCenterBinding): the local player from GAMECENTER_PLAYER /
// GAMECENTER_ALIAS (signed out, an empty id, without GAMECENTER_PLAYER), player data from the aliases the relay
// told, scores kept in reportedScores.
using System;
using System.Collections.Generic;

public class GameCenterBinding
{
	public static readonly List<(string leaderboardId, long score)> reportedScores = new List<(string leaderboardId, long score)>();

	public static string playerIdentifier()
	{
		return Env("GAMECENTER_PLAYER", "");
	}

	public static string playerAlias()
	{
		return Env("GAMECENTER_ALIAS", "Player");
	}

	public static void loadPlayerData(string[] playerIdArray)
	{
		List<GameCenterPlayer> players = new List<GameCenterPlayer>();
		foreach (string id in playerIdArray)
		{
			string alias;
			GameCenterMultiplayerBinding.aliases.TryGetValue(id, out alias);
			players.Add(new GameCenterPlayer { playerId = id, alias = alias ?? id });
		}
		GameCenterMultiplayerBinding.Post(() => GameCenterManager.PlayerDataLoaded(players));
	}

	public static void reportScore(long score, string leaderboardId)
	{
		reportedScores.Add((leaderboardId, score));
		UnityEngine.Debug.Log("Game Center: score " + score + " reported to " + leaderboardId);
		GameCenterMultiplayerBinding.Post(() => GameCenterManager.ReportScoreFinished(leaderboardId));
	}

	static string Env(string name, string fallback)
	{
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : value;
	}
}
