using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// <para>	This script handles the smoke and skid marks for the player's car.</para>
/// </summary>
[AddComponentMenu("Racer/Car/WheelV3")]
public class WheelV3PlayerCar : MonoBehaviour 
{
	/// <summary>
	/// <para>This allows the player to turn on the steering wheel animation</para>
	/// </summary>
	public bool steeringWheel;
	
	/// <summary>
	/// <para>A reference to the car</para>
	/// </summary>
	public CarV3 car;
	
	/// <summary>
	/// <para>Radius of the wheel in meters</para>
	/// </summary>
	public float radius;
	
	/// <summary>
	/// <para>A reference to the visualisation of the wheel.</para>
	/// </summary>
	public Transform visualisation;
	
	/// <summary>
	/// <para>A reference to a smoke emiter</para>
	/// </summary>
	public ParticleEmitter smoke;
	
	/// <summary>
	/// <para> A reference to the particle emmitter for the trail of dirt from the wheels.</para>
	/// </summary>
	public ParticleEmitter grass;
	
	/// <summary>
	/// <para>A reference to the particle animator for changing the trails of dirt when
	/// switching between tracks or sequences within tracks</para>
	/// </summary>
	public ParticleAnimator grassAnimator;
 
	/// <summary>
	/// <para>A reference to the skid mark.</para>
	/// </summary>
	public TrailRenderer Skid;
	
	/// <summary>
	/// <para>A scaling factor for modifying the steering wheel angle relative to
	/// the wheels</para>
	/// </summary>
	public float steerScale = 1f;
	
	/// <summary>
	/// <para>The amount of rotation of the wheel</para>
	/// </summary>
	private float rotation = 0;
	
	/// <summary>
	/// <para>Cached transform of the gameobject</para>
	/// </summary>
	private Transform node;	
	
	/// <summary>
	/// <para>Just validates all the references exist and turns off any emitters if
	/// the particular track doesnt need them.</para>
	/// <para>Also begins the update smoke loop</para>
	/// </summary>		
	public void Start()
	{
		// Without smoke, neither the smoke loop nor the grass colours are set up, even when grass
		// is assigned.
		if(smoke != null)
		{
			StartCoroutine(UpdateSmoke());	
			
			if(grass != null)
			{
				// The assigned grassAnimator is replaced by the grass emitter's own.
				grassAnimator = grass.GetComponent<ParticleAnimator>();
				// A track with no dust colours turns the dirt trail off.
				if(TrackData.Instance.dustColours.Length == 0)
					grass.enabled = false;
				else
				{
					Color[] colours = grassAnimator.colorAnimation;
					for(int i = 0; i < grassAnimator.colorAnimation.Length; ++i)
					{
						// When the track has fewer colours than animation keys, the last colour
						// repeats: 2 colours over 5 keys give c0, c1, c1, c1, c1.
						colours[i] = TrackData.Instance.dustColours[Mathf.Min(i, TrackData.Instance.dustColours.Length - 1)];
					}
					// The getter returns a copy, so the edited array must be assigned back.
					grassAnimator.colorAnimation = colours;
				}
			}
		}
		node = transform;
	}
	
	public void Update()
	{
		//modify the steering wheel
		float steer = steeringWheel ? car.LatestSteerDegrees * steerScale : 0;
		visualisation.rotation = node.rotation * Quaternion.Euler(rotation, steer, 0);
		
		//increase the wheel speed
		float distance = car.SpeedForwards * Time.deltaTime;  
		float c = 2 * Mathf.PI * radius;
		// Adds the degrees rolled for the distance covered. Radius 0.35 gives a circumference of
		// about 2.2, so 1.1 m turns the wheel 180.
		rotation += 360 *  (distance / c) ;
    }
	
	/// <summary>
	/// <para>turns off and on the smoke and skid marks based on the car.</para>
	/// </summary>
	private IEnumerator UpdateSmoke()
	{	
		// The random offset from 0 to 4 spreads the wheels' checks over frames. The first check
		// comes after 3, 2, 1 or 0 frames (offsets 0, 1, 2, and 3 or 4), then every 3 frames.
		int initialDelay = UnityEngine.Random.Range(0, 5);
		int frameDelay = 3;
		for(;;)
		{
			for(int i = initialDelay; i < frameDelay; ++i)
				yield return null;
			
			initialDelay = 0;
			
			Skid.enabled = car.Screaching;
			smoke.emit = car.Screaching;
			
			if(grass != null)
				grass.emit = car.OnGrass && car.SpeedForwards * BaseCar.mpsToMph > 10;
		}
	}
}
