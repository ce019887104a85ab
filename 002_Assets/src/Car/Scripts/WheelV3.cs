/*
 * Visual-only wheel for CarV3. It rolls the mesh by distance travelled over the wheel's
 * circumference and turns it by the car's latest steer angle. A coroutine mirrors the car's
 * Screaching state onto the smoke emitter every few frames.
 */
using UnityEngine;
using System.Collections;
using Melrera;

[AddComponentMenu("Racer/Car/WheelV3")]
public class WheelV3 : MonoBehaviour 
{
	
	public bool steeringWheel;

	public CarV3 car;
	
	public float radius;
	
	public Transform visualisation;
	
	public ParticleEmitter smoke;
	public ParticleEmitter grass;
	public ParticleAnimator grassAnimator;
	
	float rotation;
	
	Transform node;
	
	public float steerScale = 1.0f;
	
	public void Start()
	{
		if(smoke != null)
		{
			StartCoroutine(UpdateSmoke());	
		}
		
		node = transform;
	}

	public void Update()
	{
		float steer = steeringWheel ? car.LatestSteerDegrees * steerScale : 0.0f;
		
		visualisation.rotation = node.rotation * Quaternion.Euler(rotation, steer , 0);
		float deltaDistance = car.SpeedForwards * Time.deltaTime;
		float circuit = Mathf.PI * 2.0f * radius;
		// Example: at radius 0.35 m the circumference is 2.2 m, so covering 2.2 m adds 360
		// degrees.
		rotation += 360.0f * (deltaDistance/circuit);
	}
	
	IEnumerator UpdateSmoke()
	{
		int initialDelay = Random.Range(0, 5);
		int frameDelay = 3;
		while(true)
		{
			// When the random offset is 3 or 4, the first pass does not wait at all. Afterwards
			// each pass waits 3 frames.
			for(int i = initialDelay; i < frameDelay; ++i )
			{
				 yield return null;
			}
			
			initialDelay = 0;
			
			smoke.emit = car.Screaching;
		} 
	}
}
