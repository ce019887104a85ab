/*
 * Holds the single-player match settings, chosen track, AI count and lap count, plus the player's
 * car id, so the race scene can read them. The first instance to awake is kept.
 */
using UnityEngine;

[AddComponentMenu("Racer/Single Player/Tracker")]
public class SinglePlayerTracker : MonoBehaviour {

    private static SinglePlayerTracker instance = null;
    public static SinglePlayerTracker Instance { get
    {
        return instance;
    }}
    /// <summary>
    /// Values are stored as bytes, so anything over 255 wraps. For example, 300 becomes 44.
    /// </summary>
    public int Track { get { return match.track; } set{ match.track = (byte)value; }}
    public int TotalAI {get{return match.airacers;} set{match.airacers = (byte)value;}}
    public int Laps{get{return match.laps;} set{match.laps = (byte)value;}}

    MatchTracker.MatchData match = new MatchTracker.MatchData(0,3,3);
    public int playerCarId;
    public void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

}
