/*
 * On start, broadcasts the match data's mask to all peers as eight hex digits, so 255 becomes
 * "0x000000ff".
 */
using System;
using UnityEngine;

[AddComponentMenu("Racer/Multiplayer/Match/Sync Match Data")]
public class SyncMatchData : MonoBehaviour {
  public void Start() {
    MatchTracker.MatchData data = MatchTracker.Instance.Data;
    MatchTracker.Instance.SendToAll("MatchTracker", "EnsureMatchConsistency", "0x" + Convert.ToString(data.BuildMask(), 16).PadLeft(8, '0'));
  }
}
