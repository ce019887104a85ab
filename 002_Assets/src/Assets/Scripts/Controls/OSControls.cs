/*
 * Turns device tilt into a smoothed steering value for the controlled car and rolls the chase
 * camera by the same tilt. It also merges the accelerator and brake buttons, or the
 * auto-accelerate preference, into throttle and brake. Start calls SyncSensitivity to turn the
 * stored sensitivity into the accelerometer scale, and it must be called again whenever that
 * preference changes. Update does nothing until both the camera and the car are assigned, and each
 * frame it writes Steer, Acceleration and Brake to the car.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;
using Melrera;
[AddComponentMenu("Racer/Controls/Accelerometer")]
public class OSControls : MonoBehaviour
{
	public Clickable accelerator, brake;
	public BaseCar controlled;
	public Timer timer;
	public ChaseCamera chaseCamera;

	public PlayerPrefsFloat sensitivity = new PlayerPrefsFloat();

	/// <summary>
	/// Sensitivity 0..1 is mapped across this range by SyncSensitivity.
	/// </summary>
	public Mathfx.Range accelerometerScaleRange = new Mathfx.Range(0.5f, 1.5f);
	public float accelerometerSmoothing = 1f;
	public float deadZone = 0.1f;
	public float rotationScale = .5f;
	public PlayerPrefsInt autoAccelerate = new PlayerPrefsInt();
	
	/// <summary>
	/// Holds 2 only until SyncSensitivity runs in Start.
	/// </summary>
	float accelerometerScale = 2.0f;
	
	private float steer = 0;
	public float Steer
	{
		get{return steer;}
	}
	public bool AutoAccelerating
	{
		get
		{
			// A brake held inside its area suspends auto-accelerate; otherwise a nonzero
			// preference keeps the throttle on.
			return (!brake.Pressed || !brake.Entered) && autoAccelerate.Value != 0;
		}
	}
	public float Acceleration
	{
		get
		{
			// Binary: 1 while auto-accelerating or while the accelerator is held inside its area,
			// else 0.
			return AutoAccelerating || (accelerator.Pressed && accelerator.Entered) ? 1f : 0f;
		}
	}
	public float Braking
	{
		get
		{
			return brake.Pressed && brake.Entered ? 1f : 0f;
		}
	}
	public void Start()
	{
		SyncSensitivity();
	}
	public void SyncSensitivity()
	{
		// Mathf.Lerp clamps its factor, so with the default range sensitivity 0 gives 0.5, 0.5
		// gives 1.0 and 1 gives 1.5.
		accelerometerScale = Mathf.Lerp(accelerometerScaleRange.min, accelerometerScaleRange.max, sensitivity.Value);
	}
	public void OnDisable()
	{
		// Update rolls the camera, so it is set upright again when these controls switch off.
		chaseCamera.up = Vector3.up;
	}
	public void Update()
	{
		if(chaseCamera == null || controlled == null)
			return;
		
		Vector3 accel = Input.acceleration;
		
		//calculate steering value
		float yawAngle = Mathf.Atan2(accel.y, Mathf.Abs(accel.x)) * Mathf.Rad2Deg;
		// Because Abs(x) is never negative, Atan2 stays within -90..90 degrees. For example, y=0.5
		// and x=0.5 give 45 degrees and a value of 0.5.
		float value = yawAngle/90; //+/- 1
		
		//scale the accelerometer
		value *= -accelerometerScale;
		
		// Remaps the magnitude from deadZone..1 with Mathfx.Linstep and then restores the sign, so
		// small tilts near level are suppressed.
		value = Mathfx.Linstep(Mathf.Abs(value), deadZone, 1f) * Mathf.Sign(value);
		
		// Eases toward the target by smoothing*dt each frame; with smoothing 1 and dt 0.02 it
		// closes 2% of the gap.
		steer = Mathf.Lerp(steer, value, accelerometerSmoothing * timer.CachedDeltaTime);
		steer = Mathf.Clamp(steer, -1f, 1f);
		
		//rotate the camera so the game is in a landcape orientation
		Quaternion rot = Quaternion.AngleAxis(yawAngle * rotationScale, chaseCamera.transform.forward);
		// The roll uses the raw angle times rotationScale, without sensitivity; 45 degrees at the
		// default 0.5 rolls the camera 22.5 degrees.
		chaseCamera.up = rot * Vector3.up;
		
		//calculate acceleration/brake
		float acceleration = Acceleration;
		float brakeAmount = Braking;
		// Near standstill or rolling back, a brake that outweighs the throttle becomes reverse:
		// acceleration becomes -1 and brake becomes 0.
		if(controlled.SpeedForwards < 0.01f)
		{
			if(brakeAmount > acceleration)
			{
				acceleration = -brakeAmount;
				brakeAmount = 0f;
			}
			
			if(controlled.SpeedForwards < -0.01f)
			{
				// When already moving backwards, the throttle reading is read fresh from the
				// property and serves as the brake.
				brakeAmount = Acceleration;
			}
		}
		// Zeroes the throttle when neither input is meaningfully active.
		if(Mathf.Abs(brakeAmount) + Mathf.Abs(acceleration) < 0.01f)
			acceleration = 0f;
			
		controlled.Steer = Steer;
		controlled.Acceleration = acceleration;
		controlled.Brake = brakeAmount;
	}
}
