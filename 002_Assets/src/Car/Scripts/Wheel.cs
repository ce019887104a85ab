/*
 * Wraps a WheelCollider for the Car and CarV2 drivers. Steer and Drive apply only to wheels
 * flagged for them, while Brake applies to every wheel. Update spins and steers the visual mesh
 * from the collider, and a coroutine toggles slip smoke every few frames.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Racer/Car/Wheel")]
public class Wheel: MonoBehaviour
{
	/// <summary>
	/// rpm times 6 gives degrees per second, since 360 / 60 = 6.
	/// </summary>
	public const float rpmToRps = 6.0f;
	
	public WheelCollider wheel;

	public bool drivingWheel;
	public bool steeringWheel;

	public ParticleEmitter smoke;
	public float dustSlipThreshold = 2.0f;
	
	public Transform visualisation;
	
	float rotation;
	
	public void Reset()
	{
		wheel = GetComponent<WheelCollider>();
	}
	
	public void Start()
	{
		StartCoroutine(UpdateSmoke());
	}
	
	public void Steer(float turnAngle)
	{
		 if(steeringWheel)
		 {
		 	wheel.steerAngle = turnAngle;
		 }
	}
	
	public void Drive(float torque)
	{
		if(drivingWheel)
		{
			wheel.motorTorque = torque;
		}
	}
	
	public void Brake(float brakeTorque)
	{
		wheel.brakeTorque = brakeTorque;
	}
	
	public void Update()
	{
		visualisation.rotation = wheel.transform.rotation * Quaternion.Euler(rotation, wheel.steerAngle, 0);
		rotation += wheel.rpm * rpmToRps * Time.deltaTime;
	}
	
	IEnumerator UpdateSmoke()
	{
		// The random 0 to 4 offset spreads the checks of different wheels across frames. After the
		// first pass, each check waits 5 frames.
		int initialDelay = Random.Range(0, 5);
		int frameDelay = 5;
		
		while(true)
		{
			for(int i = initialDelay; i < frameDelay; ++i )
			{
				 yield return null;
			}
			
			initialDelay = 0;
			
			bool emit = false;
			
			WheelHit hit;
			if(wheel.GetGroundHit(out hit))
			{
				// Smoke emits when sideways or forward slip exceeds the threshold in either
				// direction.
				if(Mathf.Abs(hit.sidewaysSlip) > dustSlipThreshold || Mathf.Abs(hit.forwardSlip) > dustSlipThreshold)
				{
					emit = true;
				}
			}
			
			smoke.emit = emit;
		} 
	}

}
