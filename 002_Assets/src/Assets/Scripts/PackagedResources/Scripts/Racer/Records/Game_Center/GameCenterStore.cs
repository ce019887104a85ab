/*
 * Sends finished race scores to Game Center leaderboards, and is available only on the iPhone
 * player. The leaderboard id is the record's table name with a configurable prefix and postfix
 * around it. Scores are reported only while the player is authenticated; otherwise the record is
 * skipped.
 */
using UnityEngine;
using System;

[AddComponentMenu("Racer/Records/Game Center Store")]
public class GameCenterStore : Racer.Records.BaseStoreType
{
    public AuthenticateGameCenter authenticate;
    public string tablePrefix = string.Empty;
    public string tablePostfix = string.Empty;
	
    public void OnEnable()
    {
        authenticate.OnGameCenterAuthenticated += HandleAuthenticated;
    }

    public void OnDisable()
    {
        authenticate.OnGameCenterAuthenticated -= HandleAuthenticated;
    }

    public override bool Available(RuntimePlatform platform)
    {
        return platform == RuntimePlatform.IPhonePlayer;
    }

    public override void Store(RecordHolder.RecordData record)
    {
        if (AuthenticateGameCenter.Instance.Authenticated)
        {
            // Example: prefix "lb_", table "track1" and postfix "_time" give "lb_track1_time".
            string leaderboardId = tablePrefix + record.table + tablePostfix;
            GameCenterBinding.reportScore(record.score, leaderboardId);
        }
    }

    public override void Query(string table)
    {
        if (AuthenticateGameCenter.Instance.Authenticated)
        {
            throw new NotImplementedException("heh");
        }
    }

    void HandleAuthenticated()
    {
        // These report callbacks are hooked up only once authentication succeeds. Each later
        // authentication event hooks them up again.
        GameCenterManager.reportScoreFailed += ReportFailed;
        GameCenterManager.reportScoreFinished += ReportFinished;
    }

    void ReportFinished(string name)
    {
    }

    void ReportFailed(string error)
    {
    }
}
