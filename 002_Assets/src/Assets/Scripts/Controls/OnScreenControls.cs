/*
 * Drives the controlled car from on-screen touch input: left and right buttons, a steering strip,
 * and accelerator and brake buttons. The shared Steer value is written both by Update and by the
 * strip's click handler, which OnEnable subscribes and OnDisable removes. Start stores the strip's
 * collider bounds for mapping touch positions. Update keeps the camera upright, eases Steer, turns
 * brake into reverse near standstill, writes the results to the car and rotates the wheel graphic
 * to match.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;
using Melrera;
[AddComponentMenu("Racer/Controls/On Screen")]
public class OnScreenControls : MonoBehaviour
{
	public Clickable left;
	public Clickable right;
	public Clickable steer;
	public Clickable accelerator;
	public Clickable brake;
	public BaseCar controlled;
	public ChaseCamera chaseCamera;
	public Timer timer;
	
	public float steerDecayRate = 300000f;
	public PlayerPrefsInt autoAccelerate = new PlayerPrefsInt();
	public GameObject wheel;
	
	float steeringAmount = 0;
	public float Steer
	{
		get{return steeringAmount;}
		set{steeringAmount = value;}
	}
	
	Bounds steerBounds;
	float lastSteer;
	
	public bool AutoAccelerating
	{
		get
		{
			return (!brake.Pressed || !brake.Entered) && autoAccelerate.Value != 0;
		}
	}
	public float Acceleration
	{
		get
		{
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
	public void OnEnable()
	{
		steer.clickChanged += HandleSteerclickChanged;
	}
	public void Start()
	{
		// The world-space bounds are captured once, so touch mapping uses the strip's position at
		// Start.
		steerBounds = steer.collider.bounds;
	}
	public void Update()
	{
		if(chaseCamera == null || controlled == null)
			return;
		
		// Clears any roll left on the camera by tilt controls.
		chaseCamera.up = Vector3.up;
		
		float dpadSteer = 0, touchSteer = 0;
		
		//dpad steering
		if(left.Pressed && left.Entered)
		{
			// Mathf.Lerp clamps its factor, so any frame time of at least 0.0002 s yields -1 here.
			touchSteer = Mathf.Lerp(0f, -1f, Time.deltaTime * 5000f);
		}
		if(right.Pressed && right.Entered)
		{
			// This is checked after left, so holding both buttons steers right.
			touchSteer = Mathf.Lerp(0f, 1f, Time.deltaTime * 5000f);
		}
		
		// Runs every frame, so it also pulls strip-set values back toward the button target (0
		// when no button is held); at dt 0.02 it closes 4% of the gap per frame.
		Steer = Mathf.Lerp(Steer, touchSteer, timer.CachedDeltaTime * 2f);
		dpadSteer = Steer;
		
		float acceleration = Acceleration;
		float brakeAmount = Braking;
		
		// Same reverse rule as the tilt scheme: near standstill a stronger brake becomes negative
		// throttle, and while rolling back the throttle acts as the brake.
		if(controlled.SpeedForwards < 0.01f)
		{
			if(brakeAmount > acceleration)
			{
				acceleration = -brakeAmount;
				brakeAmount = 0f;
			}
			
			if(controlled.SpeedForwards < -0.01f)
			{
				brakeAmount = Acceleration;
			}
		}
		
		if(Mathf.Abs(brakeAmount) + Mathf.Abs(acceleration) < 0.01f)
			acceleration = 0f;
			
		controlled.Steer = dpadSteer;
		controlled.Acceleration = acceleration;
		controlled.Brake = brakeAmount;
		
		// Full right steer (1) turns the wheel -90 degrees about z.
		wheel.transform.rotation = Quaternion.Euler(0f, 0f, -90f * Steer);
	}
	public void OnDisable()
	{
		steer.clickChanged -= HandleSteerclickChanged;
	}
	void HandleSteerclickChanged (Clickable sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		// Release centres the steering; otherwise the hit x is mapped from the strip's left edge
		// to its right edge onto -1..1.
		Steer = type == ClickedEvent.released ? 0f : Mathf.Lerp(-1f, 1f, Mathfx.Linstep(hitPoint.x, steerBounds.min.x, steerBounds.max.x));
		float sign = Mathf.Sign(Steer);
		// Raising the value to the power 1.8 keeps the sign but softens the centre: 0.5 becomes
		// about 0.287.
		Steer = Mathf.Pow(Mathf.Abs(Steer), 1.8f) * sign;
	}
	void OnGUI()
	{
	}
}
