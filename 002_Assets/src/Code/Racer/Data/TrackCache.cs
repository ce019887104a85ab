/*
 * Tracks one car against the track path: its nearest point, the track's heading there, its
 * sideways offset, its cumulative distance and lap count, and optional look-ahead points called
 * leads. TrackData owns one instance per car and calls Update on it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Melrera.Path;

namespace Racer
{
	[Serializable]
	public class TrackCache
	{
		public DistanceAlongCache cache;
		public TrackPathMetadata.Data metadata;

		public Vector3 closestPosition = Vector3.zero;
		public Quaternion orientationOfTrack = Quaternion.identity;

		public int lapCounter = 0;
		public float totalDistance = 0;
		public float distanceAcross = 0;

		public int accuracy = 3;
		public int leadsPerFrame = 1;

		public TrackData track;
		public CarV3 car;
		public List<Lead> leads;

		[Serializable]
		public class Lead
		{
			public Vector3 position;
			public Quaternion orientation;
			public float distanceAhead;
			public DistanceAlongCache cache;
			
			public Vector3 right = Vector3.right;

			public Lead(float ahead)
			{
				distanceAhead = ahead;
				cache = new DistanceAlongCache();
			}
		}

		private DistanceAlongCache internalCache;
		private int currentLead = 0;

		public TrackCache(TrackData track, CarV3 car)
		{
			this.track = track;
			this.car = car;

			cache = new DistanceAlongCache();
			metadata = new TrackPathMetadata.Data();
		}

		public void Update()
		{
			// Read before the cache moves, so the step since the last update can be measured.
			float previousLapDistance = track.path.NormaliseDistanceAlong(totalDistance);

			BaseMetadata data = metadata;
			track.path.ClosestDistanceAlongAccurate(car.transform, accuracy, ref cache, out closestPosition, ref data);

			// Working on a clone means looking ahead does not move the car's own cache.
			internalCache = cache.Clone();
			Vector3 ahead = track.path.PositionAtDistanceAlong(cache.normalisedDistanceAlong + 10f, ref internalCache);
			
			orientationOfTrack = Quaternion.LookRotation(ahead - closestPosition, Vector3.up);

			// Positive when the car is to the right of the track direction.
			distanceAcross = Vector3.Dot(car.transform.position - closestPosition, orientationOfTrack * Vector3.right);

			float difference = track.path.SignedDistanceBetween(cache.normalisedDistanceAlong, previousLapDistance);

			// totalDistance sums these signed steps and can exceed one path length. The lap count
			// is the number of whole lengths it covers, e.g. 2.5 lengths gives lap 2.
			totalDistance += difference;

			lapCounter = Mathf.FloorToInt(totalDistance / track.path.Length);

			if(leads != null && leads.Count > 0)
			{
				// Updates leadsPerFrame leads per call in round-robin order. currentLead persists
				// between calls, so every lead is refreshed in turn.
				for(int i = 0; i < leadsPerFrame; i++)
				{
					Lead lead = leads[currentLead];

					lead.position = track.path.PositionAtDistanceAlong(cache.distanceAlong + lead.distanceAhead, ref lead.cache);

					DistanceAlongCache leadCache = lead.cache.Clone();
					Vector3 next = track.path.PositionAtDistanceAlong(lead.cache.distanceAlong + 10f, ref leadCache);
					
					lead.orientation = Quaternion.LookRotation(next - lead.position, Vector3.up);
					lead.right = lead.orientation * Vector3.right;

					currentLead = (currentLead + 1) % leads.Count;
				}
			}
		}

		public void AddLead(float distanceAhead)
		{
			if(leads == null)
			{
				leads = new List<Lead>();
			}
			leads.Add(new Lead(distanceAhead));
		}
	}
}
