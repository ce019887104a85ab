/*
 * Every updateRate seconds, compares each local car's up vector with the track's up vector at its
 * nearest path point. A car tilted past about 45 degrees for timeUntilSelfRight seconds is put
 * back on the track, upright and at rest. Collisions between that car and the others are then
 * switched off, and a later Step re-enables them after five seconds.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Racer/Track/Self Right")]
public class SelfRightMechanism : MonoBehaviour
{
	/// <summary>
	/// A dot product below this means a tilt of more than about 45 degrees.
	/// </summary>
	private const float cos45 = 0.707f;

	public float timeUntilSelfRight = 2;
	public float updateRate = 0.5f;

	private Dictionary<CarV3, float> countdownToShrimech = new Dictionary<CarV3, float>();
	private Dictionary<CarV3, float> countdownToCollisions = new Dictionary<CarV3, float>();

	public void Start()
	{
		InvokeRepeating("Step", 1, updateRate);
	}

	public void Step()
	{
		var track = TrackData.Instance;
		if(track != null)
		{
			foreach (var key in track.Cars)
			{
				if (!key.remote)
				{
					var cache = track[key];
					
					float dot = Vector3.Dot(key.transform.up, cache.orientationOfTrack * Vector3.up);
					if (dot < cos45)
					{
						if (!countdownToShrimech.ContainsKey(key))
						{
							// The deadline is set only on first detection, and it is cleared as
							// soon as the car is upright again.
							countdownToShrimech.Add(key, Time.timeSinceLevelLoad + timeUntilSelfRight);
						}
					}
					else
					{
						if (countdownToShrimech.ContainsKey(key))
						{
							countdownToShrimech.Remove(key);
						}
					}

					if (countdownToCollisions.ContainsKey(key) && countdownToCollisions[key] < Time.timeSinceLevelLoad)
					{
						foreach (var other in track.Cars)
						{
							if (key != other)
							{
								Physics.IgnoreCollision(key.GetComponentInChildren<BoxCollider>(), other.GetComponentInChildren<BoxCollider>(), false);
							}
						}
						countdownToCollisions.Remove(key);
					}
				}
			}

			// Entries are not removed here; a later Step clears one once it sees that car upright.
			foreach(var key in countdownToShrimech.Keys)
			{
				if (countdownToShrimech[key] < Time.timeSinceLevelLoad)
				{
					Right(key);
				}
			}
		}
	}

	public void Right(CarV3 car)
	{
		var track = TrackData.Instance;
		var cache = track[car];
		Vector3 up = cache.orientationOfTrack * Vector3.up;
		// Casts down from 500 units above the path for up to 600 units and lands 2 units above the
		// hit. With no hit, the car is placed 500 units above the path.
		Vector3 pos = cache.closestPosition + up * 500;

		RaycastHit hit;
		if (Physics.Raycast(pos, -up, out hit, 600))
		{
			pos = hit.point + up * 2;
		}

		car.body.MovePosition(pos);
		car.body.MoveRotation(cache.orientationOfTrack);
		car.body.velocity = Vector3.zero;
		car.body.angularVelocity = Vector3.zero;

		foreach (var key in track.Cars)
		{
			if (car != key)
			{
				Physics.IgnoreCollision(car.GetComponentInChildren<BoxCollider>(), key.GetComponentInChildren<BoxCollider>());
			}
		}
		countdownToCollisions[car] = Time.timeSinceLevelLoad + 5;
	}
}
