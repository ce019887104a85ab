/*
 * Each frame writes the player's speed in mph, the lap as current/total and the race position as
 * place/racers.
 */
using UnityEngine;

[AddComponentMenu("Racer/HUD/Center")]
public class HUDCenter : MonoBehaviour
{
    public CarV3 playerCar;

    public CustomFont speed;
    public CustomFont lap;
    public CustomFont position;

    public void Update()
    {
        TrackData track = TrackData.Instance;
        RaceTracker race = RaceTracker.Instance;

        speed.Text = Mathf.RoundToInt(Mathf.Abs(playerCar.SpeedForwards) * BaseCar.mpsToMph).ToString();
        // The counter is zero based and clamped, so on three laps a counter of -1 shows 1/3 and 3
        // shows 3/3.
        lap.Text = Mathf.Clamp(track[playerCar].lapCounter + 1, 1, track.laps) + "/" + track.laps;
        position.Text = (race.Position(playerCar) + 1) + "/" + race.Racers;
    }
}
