/*
 * Registers the cars racing on this track, with one TrackCache each, and holds the track's
 * settings. The static Instance is set while this component is enabled. Update refreshes half the
 * caches per frame, alternating between even and odd indices, so each cache updates every second
 * frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Racer/Track/Data")]
public class TrackData : MonoBehaviour
{
	public Transform[] gridPositions;
	public float[] targetSpeedsMPH;
	
	public SmoothedPath path;
	public int laps;
	public int defaultLaps;
	
	public Color[] dustColours;
	
	public float targetTimePerLap = 60f;
	
	public string recordTableName = string.Empty;

	private static TrackData instance = null;
	public static TrackData Instance { get { return instance; } }

	private Dictionary<CarV3, int> lookup = new Dictionary<CarV3, int>();
	private List<Racer.TrackCache> caches = new List<Racer.TrackCache>();

	public Racer.TrackCache this[CarV3 car]
	{
		get
		{
			int index = -1;

			if (lookup.TryGetValue(car, out index))
			{
				return caches[index];
			}
			else
			{
				return null;
			}
		}
	}

	public IEnumerable<CarV3> Cars
	{
		get { return lookup.Keys; }
	}

	public int Racers
	{
		get { return caches.Count; }
	}

	public void AddCar(CarV3 car)
	{
		// lookup maps each car to its index in caches. Adding the same car twice throws.
		lookup.Add(car, caches.Count);
		caches.Add(new Racer.TrackCache(this, car));
	}

	public void OnEnable()
	{
		instance = this;
	}

	public void Update()
	{
		int frame = Time.frameCount % 2;
		for(int i = frame; i < caches.Count; i += 2)
		{
			caches[i].Update();
		}
	}

	public void OnDisable()
	{
		instance = null;
	}

	[ContextMenu ("Reposition Grid")]
	public void RepositionGrid()
	{
		for(int i = 0; i < gridPositions.Length; i++)
		{
			Vector3 pos = gridPositions[i].localPosition;
			// Spaces the grid slots 20 units apart, starting 10 units behind the origin.
			gridPositions[i].localPosition = new Vector3(pos.x, pos.y, -10f - i * 20f);
		}
	}

	public void OnDrawGizmos()
	{
		foreach(Racer.TrackCache cache in caches)
		{
			// Rebuilds the car's position from its nearest path point plus its sideways offset.
			Vector3 pos = cache.closestPosition + cache.orientationOfTrack * Vector3.right * cache.distanceAcross;
			Gizmos.matrix = Matrix4x4.TRS(pos, cache.orientationOfTrack, Vector3.one);
			Gizmos.color = Color.magenta;
			Gizmos.DrawCube(Vector3.zero, new Vector3(1f, 1f, 2f));
			Gizmos.matrix = Matrix4x4.identity;
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(pos, pos + cache.orientationOfTrack * Vector3.forward * 10f);
			Gizmos.color = Color.red;
			Gizmos.DrawLine(pos, pos + cache.orientationOfTrack * Vector3.right * 10f);
		}
	}
}
