/*
 * Ten times a second, gives each car the reduced boost scale and the OnGrass flag while its
 * sideways offset lies within the grass strip beyond either tarmac edge, and restores scale 1
 * otherwise.
 */
using UnityEngine;

[AddComponentMenu("Racer/Track/Slow Down On Grass")]
public class SlowDownOnGrass : MonoBehaviour
{
	public float boostWhileOnGrass = 0.5f;

	public void Start()
	{
		InvokeRepeating("Step", 0, 0.1f);
	}

	public void Step()
	{
		var track = TrackData.Instance;
		if(track != null)
		{
			foreach (CarV3 key in track.Cars)
			{
				var cache = track[key];
				// The right side uses the max bounds and the left side the negated min bounds.
				// With the defaults (tarmac 5, grass 10), a car is on grass when 5 < across < 15
				// or -15 < across < -5. Beyond the grass counts as off it.
				if (cache.distanceAcross > cache.metadata.tarmacBounds.max && cache.distanceAcross < cache.metadata.tarmacBounds.max + cache.metadata.grassBounds.max ||
					cache.distanceAcross < -cache.metadata.tarmacBounds.min && cache.distanceAcross > -cache.metadata.tarmacBounds.min - cache.metadata.grassBounds.min)
				{
					key.BoostScale = boostWhileOnGrass;
					key.OnGrass = true;
				}
				else
				{
					key.BoostScale = 1;
					key.OnGrass = false;
				}
			}
		}
	}
}
