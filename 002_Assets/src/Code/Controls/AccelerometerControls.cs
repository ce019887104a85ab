/*
 * Turns device tilt into a smoothed steering value and rolls the chase camera's up vector to
 * match. Each frame it also merges the accelerator and brake buttons, or auto-accelerate, into
 * throttle and brake values for the controlled car. SyncSensitivity turns the saved sensitivity
 * into the tilt scale; Start calls it once, and later calls pick up a changed setting.
 */
using System;
using UnityEngine;

[AddComponentMenu("Racer/Controls/Accelerometer")]
public class AccelerometerControls : MonoBehaviour
{
	public Clickable accelerator;
	public Clickable brake;
	public BaseCar controlled;
	public Timer timer;
	public ChaseCamera chaseCamera;
	
	public Melrera.PlayerPrefsFloat sensitivity = new Melrera.PlayerPrefsFloat();
	
	public Mathfx.Range accelerometerScaleRange = new Mathfx.Range(0.5f, 1.5f);
	
	public float accelerometerSmoothing = 1f;
	public float deadZone = 0.1f;
	public float rotationScale = 0.5f;
	
	public Melrera.PlayerPrefsInt autoAccelerate = new Melrera.PlayerPrefsInt();
	
	private float steer = 0;
	private float accelerometerScale = 2f;

	public float Steer
	{
		get { return steer; }
	}
	
	public bool AutoAccelerating
	{
		// Auto-accelerate is on only while the saved setting is nonzero and the brake is not both
		// pressed and entered.
		get { return (!brake.Pressed || !brake.Entered) && autoAccelerate.Value != 0; }
	}
	
	public float Acceleration
	{
		get { return (AutoAccelerating || (accelerator.Pressed && accelerator.Entered)) ? 1 : 0; }
	}
	
	public float Braking
	{
		get { return (brake.Pressed && brake.Entered) ? 1 : 0; }
	}
	
	public void Start()
	{
		SyncSensitivity();
	}

	public void SyncSensitivity()
	{
		// Sensitivity 0..1 picks a scale between the range ends; e.g. 0.5 with the default
		// 0.5..1.5 range gives 1.0.
		accelerometerScale = Mathf.Lerp(accelerometerScaleRange.min, accelerometerScaleRange.max, sensitivity.Value);
	}
	
	public void OnDisable()
	{
		if(chaseCamera != null)
		{
			chaseCamera.up = Vector3.up;
		}
	}

	// Update is called once per frame
	public void Update ()
	{
		if(chaseCamera != null && controlled != null)
		{
			Vector3 acceleration = Input.acceleration;

			// Tilt angle in degrees, from -90 to 90. Taking the absolute y leaves the sign to x
			// alone.
			float angle = Mathf.Atan2(-acceleration.x, Mathf.Abs(acceleration.y)) * Mathf.Rad2Deg;
			float targetSteer = angle / 90f;
			
			targetSteer *= -accelerometerScale;
			
			// Linstep rescales the magnitude over deadZone..1, and the original sign is put back.
			// E.g. a 45 degree tilt gives 0.5, which becomes -0.5 at scale 1 before this step.
			targetSteer = Mathfx.Linstep(Mathf.Abs(targetSteer), deadZone, 1) * Mathf.Sign(targetSteer);
			
			steer = Mathf.Lerp(steer, targetSteer, accelerometerSmoothing * timer.CachedDeltaTime);
			steer = Mathf.Clamp(steer, -1f, 1f);
			
			Quaternion rotation = Quaternion.AngleAxis(angle * rotationScale, chaseCamera.transform.forward);
			chaseCamera.up = rotation * Vector3.up;

			float acc = Acceleration;
			float brake = Braking;
			// Near standstill, a brake input stronger than the throttle becomes reverse throttle.
			// When the car is already rolling backwards, the accelerate input acts as a brake
			// instead.
			if (controlled.SpeedForwards < 0.01f)
			{
				if (brake > acc)
				{
					acc = -brake;
					brake = 0;
				}

				if (controlled.SpeedForwards < -0.01f)
				{
					brake = Acceleration;
				}
			}


			if (Mathf.Abs(brake) + Mathf.Abs(acc) < 0.01f)
			{
				acc = 0;
			}

			controlled.Steer = Steer;
			controlled.Acceleration = acc;
			controlled.Brake =  brake;
		}
	}
	
}
