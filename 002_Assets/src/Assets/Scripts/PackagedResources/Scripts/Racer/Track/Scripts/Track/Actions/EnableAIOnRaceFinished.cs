/*
 * When the player's car finishes or times out, control passes to an AI driver. The player's car is
 * identified as the car the accelerometer controls. The AI is pointed at the track path, the car
 * is put into forced drift mode with a steering scale computed from its steering curve, and the
 * on-screen controls are hidden.
 */
using UnityEngine;

[AddComponentMenu("Racer/Track/Actions/AI After Race")]
public class EnableAIOnRaceFinished : MonoBehaviour {
    
    public BaseAI ai;
    public GameObject controls;
    public AccelerometerControls accelerometerControls;
    public void OnEnable()
    {
        RaceTracker.Instance.OnRacerFinish += HandleRaceTrackerInstanceOnRacerFinish;
        RaceTracker.Instance.OnRacerTimeOut += HandleRaceTrackerInstanceOnRacerTimeOut;
    }
    
    public void OnDisable()
    {
        // Unsubscribing is skipped when no RaceTracker instance exists.
        if (RaceTracker.Instance != null)
        {
            RaceTracker.Instance.OnRacerFinish -= HandleRaceTrackerInstanceOnRacerFinish;
            RaceTracker.Instance.OnRacerTimeOut -= HandleRaceTrackerInstanceOnRacerTimeOut;
        }
    }
    
    void HandleRaceTrackerInstanceOnRacerFinish(CarV3 car, int position)
    {
        if (car == (accelerometerControls.controlled as CarV3)) ActivateAIControl();
    }

    void HandleRaceTrackerInstanceOnRacerTimeOut(CarV3 car)
    {
        if (car == (accelerometerControls.controlled as CarV3)) ActivateAIControl();
    }

    void ActivateAIControl()
    {
        CarV3 playerCar = accelerometerControls.controlled as CarV3;
        ai.car = playerCar;
        ai.track = TrackData.Instance.path;
        playerCar.forceDriftMode = true;
        // Scales the steering so that 6 divided by the steering curve's lowest y value is used.
        // For example, a minimum of 2 gives a scale of 3.
        playerCar.SteerScale = 6f / playerCar.steeringCurve.yAxis.min;
        
        ai.enabled = true;
        controls.SetActiveRecursively(false);
    }
}
