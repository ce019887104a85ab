/*
 * Drives an AI car along the shared track data by steering toward look-ahead points and holding a
 * target speed while moving around cars ahead. Start schedules three timed loops.
 * UpdateObstacleData is the slow one: it turns nearby cars into lateral obstructions, splits the
 * tarmac into free sections and picks one as currentSection. Step is the fast one: it steers, sets
 * the throttle and eases distanceAcross toward a target inside that section. A reverse check backs
 * the car up briefly when it stops moving. CalculateSteer reads distanceAcross and the cache's
 * lead points, and its averageDot feeds back into where the target sits within the section.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[AddComponentMenu("Racer/AI/IntelligentAI")]
public class IntelligentAI : BaseAI
{
	/// <summary>
	/// One look-ahead point: how strongly it pulls the steering, and how far ahead of the car it
	/// sits at full speed.
	/// </summary>
	[System.Serializable]
	public class LeadData
	{
		public float		steerWeight;
		public float		distanceAhead = 5.0f;
	}
	
	public LeadData[]			leads;
	public float				targetSpeedMPH;
	public TrackData			trackData;
	
	public float				updateDeltaTime = 1.0f;
	public float				stepRate = 0.04f;
	
	public Mathfx.Range			scaleDistance = new Mathfx.Range(100.0f, 500.0f);
	public Mathfx.Range			maxScaleDistance = new Mathfx.Range(100.0f, 500.0f);
	public float				speedMPHAtMaxSearchDistance = 150.0f;
	public float				distanceAcrossInterpolationRate = 5.0f;
	
	public float				weaveFrequency = 0.1f;
	
	private CarV3				actualCar;
	private float				totalSteerWeights;
	private Racer.TrackCache	cache;
	private List<Racer.TrackCache>	resultsCache = new List<Racer.TrackCache>();
	
	/// <summary>
	/// Lateral intervals, in the track's across coordinate, wide enough to hold a car; rebuilt on
	/// every obstacle update.
	/// </summary>
	private List<Mathfx.Range>	safeRoadSections = new List<Mathfx.Range>();
	/// <summary>
	/// Section the car aims for. It is null when no free section could be chosen, which lowers the
	/// target speed and freezes the lateral target.
	/// </summary>
	private Mathfx.Range		currentSection;
	
	/// <summary>
	/// targetDistanceAcross is where the car wants to be across the road; distanceAcross trails it
	/// smoothly and is the value the steering actually uses.
	/// </summary>
	private float				targetDistanceAcross;
	private float				distanceAcross;
	
	/// <summary>
	/// Signed pull of the leads toward the car's right, set by CalculateSteer and reused to bias
	/// the lateral target.
	/// </summary>
	private float				averageDot;
	private float				weaveTimer;
	
	private bool				reversing;
	
	/// <summary>
	/// A car ahead reduced to an interval across the road, centred on its distanceAcross, with a
	/// width that grows toward CarWidth as it gets closer in time or distance.
	/// </summary>
	private class Obstruction
	{
		public Obstruction(float w, float da, float ahead, float toi)
		{ width = w; distanceAcross = da; distanceAhead = ahead; timeOfImpact = toi; }
		
		public float width;
		public float distanceAcross;
		public float distanceAhead;
		public float timeOfImpact = float.MaxValue;
		
		public float Min { get { return distanceAcross - width * 0.5f; } }
		public float Max { get { return distanceAcross + width * 0.5f; } }
	}
	List<Obstruction>			obstructions = new List<Obstruction>();
	
    public override float DistanceAlong { get { return trackData[actualCar].cache.distanceAlong; } }
    public const float CarWidth = 5.0f;
	
	public Racer.TrackCache Cache { get { return cache; } }

	/// <summary>
	/// Speed cap in mph that other code can set for one step. Step resets it to float.MaxValue
	/// afterwards, so it must be set again before every step to keep its effect.
	/// </summary>
	public float ForcedTopSpeed { get; set; }
	
	public void Start()
	{
		ForcedTopSpeed = float.MaxValue;
		trackData = TrackData.Instance;
		
		// The random offset of up to one period staggers the first calls, so cars created together
		// don't all update on the same frame.
		InvokeRepeating("UpdateObstacleData", 2.0f + Mathf.Lerp(0f, updateDeltaTime, Random.value), updateDeltaTime);
		InvokeRepeating("Step", 1.0f + Mathf.Lerp(0f, stepRate, Random.value), stepRate);
		Invoke("TestIfShouldReverse", 1.0f);
		
		actualCar = car as CarV3;
		
		cache = trackData[actualCar];
		
		// Initialise lead default distances
		for (int i = 0; i < leads.Length; ++i)
		{
			// leads and cache.leads share indices from here on; Step and CalculateSteer index both
			// with the same i.
			cache.AddLead(leads[i].distanceAhead);
			totalSteerWeights += leads[i].steerWeight;
		}
		
		distanceAcross = targetDistanceAcross = cache.distanceAcross;
		
		// Random phase within one weave period at the configured frequency (0 to 10 s for 0.1),
		// taken before the frequency itself is randomly scaled down.
		weaveTimer = Mathf.Lerp(0f, 1.0f / weaveFrequency, Random.value);
		weaveFrequency *= Random.value;
	}
	
	public void OnEnable()
	{
		Director.Instance.Register(this);
	}
	
	public void OnDisable()
	{
		if (Director.Instance != null)
			Director.Instance.Unregister(this);
	}
	
	public void Step()
	{
		weaveTimer += stepRate;
		
		// Steering runs first so averageDot is fresh when the lateral target is recomputed below.
		CalculateSteer();
		CalculateThrottle();
		
		if (currentSection != null)
		{
			// Section edges are pulled in by 5, one car width, on each side; a stronger pull to
			// the right shifts the bias toward the section's larger end.
			float centreBias = Mathfx.Linstep(averageDot, -1.0f, 1.0f).Lerp(currentSection.min + 5.0f, currentSection.max - 5.0f);
			// The sine is halved, so the weave swings around the middle of the section rather than
			// edge to edge.
			float centreless = Mathfx.Linstep(Mathf.Sin(weaveTimer * weaveFrequency * Mathf.PI) * 0.5f, -1f, 1f);
			// Straight driving, with averageDot near 0, follows the weave; strong steering follows
			// the bias.
			float finalTargetBlend = Mathf.Lerp(centreless, centreBias, Mathf.Abs(averageDot));
			targetDistanceAcross = finalTargetBlend.Lerp(currentSection.min + 5.0f, currentSection.max - 5.0f);
		}
		
		// With the defaults the factor is 0.04 * 5 = 0.2, so each step closes 20% of the remaining
		// gap.
		distanceAcross = Mathf.Lerp(distanceAcross, targetDistanceAcross, stepRate * distanceAcrossInterpolationRate);
		
		// Leads sit at half their configured distance up to 120 mph and reach the full distance at
		// 180 mph; ForcedTopSpeed caps the speed used here.
		for (int i = 0; i < leads.Length; ++i)
			cache.leads[i].distanceAhead = Mathf.Lerp(leads[i].distanceAhead * 0.5f, leads[i].distanceAhead, Mathfx.Linstep(Mathf.Min(car.SpeedForwards * BaseCar.mpsToMph, ForcedTopSpeed), 120f, 180f));
			
		// Reset until we're processed again
		ForcedTopSpeed = float.MaxValue;
	}
	
	public void TestIfShouldReverse()
	{
		if (!reversing)
		{
			// Compares the oldest and newest recorded positions; under 1 unit of travel (squared
			// distance below 1) counts as stuck.
			float sqrDist = (actualCar.previousPositions[0].position - actualCar.previousPositions[actualCar.previousPositions.Count - 1].position).sqrMagnitude;
			if (sqrDist < 1.0f)
			{
				reversing = true;
				// Reverses for half a second. StopReversing then restarts the checks after 5 s, so
				// only one check or stop is pending at a time.
				Invoke("StopReversing", 0.5f);
			}
			else
			{
				Invoke("TestIfShouldReverse", 1.0f);
			}
		}
	}
	
	public void StopReversing()
	{
		reversing = false;
		Invoke("TestIfShouldReverse", 5.0f);
	}
	
	/// <summary>
	/// Editor view drawn at the car's closest track position: obstructions in yellow, free sections
	/// and the target in black, and the offset lead points in white. It is skipped until Start has
	/// set trackData.
	/// </summary>
	public void OnDrawGizmos()
	{
		if (trackData == null)
			return;
		
		Racer.TrackCache tmpCache = trackData[actualCar];
		
		var right = tmpCache.orientationOfTrack * Vector3.right;
		var up = tmpCache.orientationOfTrack * Vector3.up;

		Gizmos.color = Color.yellow;
		
		foreach (var obst in this.obstructions)
			Gizmos.DrawSphere(tmpCache.closestPosition + right * obst.distanceAcross + up * 2.5f, obst.width * 0.5f);
		
		Gizmos.color = Color.black;

		foreach (var x in this.safeRoadSections)
			Gizmos.DrawLine(tmpCache.closestPosition + right * x.min + up * 2.5f, tmpCache.closestPosition + right * x.max + up * 2.5f);
		
		Gizmos.DrawSphere(tmpCache.closestPosition + right * this.targetDistanceAcross + up * 2.5f, 1.25f);
		
		Gizmos.color = Color.white;
		for (int i = 0; i < leads.Length; ++i)
		{
			var lead = tmpCache.leads[i];
			var offsetDir = lead.orientation * Vector3.right;
			
			Gizmos.DrawSphere(lead.position + offsetDir * distanceAcross, 1.0f);
		}
	}
	
	private void UpdateObstacleData()
	{
		var myCache = trackData[actualCar];
		currentSection = null;

		// Scale search region based on when absolute SpeedForwards reaches : speedMPHAtMaxSearchDistance
		float ramp = Mathfx.Linstep(Mathf.Abs(actualCar.SpeedForwards) * BaseCar.mpsToMph, 0.0f, speedMPHAtMaxSearchDistance);
		Mathfx.Range searchDistance = new Mathfx.Range(Mathf.Lerp(this.scaleDistance.min, this.maxScaleDistance.max, ramp), Mathf.Lerp(this.scaleDistance.max, this.maxScaleDistance.max, ramp));

		// Candidates ahead within the search distance. The car's own entry is removed so it never
		// counts itself as an obstruction.
		Director.Instance.FindCarsAhead(actualCar, searchDistance.max, ref resultsCache);
		resultsCache.Remove(myCache);
		
		safeRoadSections.Clear();
		obstructions.Clear();
		
		// Mark cars ahead as obstructions when impact is less than 5s away or they are within 20 units
		float speed = Vector3.Dot(actualCar.Velocity, myCache.orientationOfTrack * Vector3.forward);
		foreach (var car in resultsCache)
		{
			float dist = trackData.path.SignedDistanceBetween(car.cache.normalisedDistanceAlong, myCache.cache.normalisedDistanceAlong);
			
			float carSpeed = Vector3.Dot(car.car.Velocity, car.orientationOfTrack * Vector3.forward);
			float relSpeed = speed - carSpeed;
			// Positive relative speed means closing in: 30 units ahead closing at 10 units/s gives
			// 3 s, a partial obstruction. A negative time means the gap is growing, so only the
			// distance test below can apply.
			float timeOfImpact = (Mathf.Abs(relSpeed) > 0.01f) ? dist / relSpeed : float.MaxValue;
			
			float infront = (timeOfImpact >= 0.0f) ? (Mathfx.Linstep(timeOfImpact, 5.0f, 1.0f) * CarWidth) : 0.0f;
			infront = Mathf.Max(infront, Mathfx.Linstep(dist, 20f, 10f) * CarWidth);
			if (infront > 0.01f)
				obstructions.Add(new Obstruction(infront, car.distanceAcross, dist, timeOfImpact));
		}
		
		if (obstructions.Count > 0)
		{
			// Sorting by left edge lets a single left-to-right pass find the gaps.
			obstructions.Sort((a, b) => a.Min.CompareTo(b.Min));
			
			// tarmacBounds.min is negated, so it holds the distance to the left edge as a positive
			// number.
			float min = -myCache.metadata.tarmacBounds.min;
			float max = myCache.metadata.tarmacBounds.max;
			float spaceForCar = CarWidth;
			float safeSpace = spaceForCar - CarWidth;
			float hSafeSpace = safeSpace * 0.5f;
			
			// first
			if (obstructions[0].Min - min > spaceForCar)
				safeRoadSections.Add(new Mathfx.Range(-myCache.metadata.tarmacBounds.min + hSafeSpace, obstructions[0].Min - hSafeSpace));
			
			// middle
			for (int i = 1; i < obstructions.Count; ++i)
				if (obstructions[i].Min - obstructions[i - 1].Max > spaceForCar)
					safeRoadSections.Add(new Mathfx.Range(obstructions[i-1].Max + hSafeSpace, obstructions[i].Min - hSafeSpace));
			
			// last
			if (max - obstructions[obstructions.Count - 1].Max > spaceForCar)
				safeRoadSections.Add(new Mathfx.Range(obstructions[obstructions.Count - 1].Max + hSafeSpace, max - hSafeSpace));
		}
		else
			safeRoadSections.Add(new Mathfx.Range(-myCache.metadata.tarmacBounds.min, myCache.metadata.tarmacBounds.max));
		
		if (safeRoadSections.Count > 0)
		{
			// First choice is the section the car is already in.
			currentSection = (from a in safeRoadSections
										where a.min <= myCache.distanceAcross && myCache.distanceAcross <= a.max
										select a).FirstOrDefault();
			
			// I'm in a obstruction, is there safe space either side?
			if (currentSection == null)
			{
				// Bounds come from the last obstruction starting left of a car-width window (±2.5
				// around the car) and the first ending right of it, counting only those under 10
				// units ahead. Where no such obstruction exists, the outermost free sections
				// supply the bound.
				var center = myCache.distanceAcross;
				var rightLimit = center + 2.5f;
				var leftLimit = center - 2.5f;
				
				var left = (from o in obstructions
							where o.Min < leftLimit && o.distanceAhead < 10
							select o).LastOrDefault();
				
				var right = (from o in obstructions
							where o.Max > rightLimit && o.distanceAhead < 10
							select o).FirstOrDefault();
				
				var min = left != null ? left.Max : safeRoadSections[0].min;
				var max = right != null ? right.Min : safeRoadSections[safeRoadSections.Count - 1].max;
				
				// Nudging inward keeps each bound strictly inside a section when it lands exactly
				// on an edge, so the index lookups below match.
				min += 0.01f;
				max -= 0.01f;
				
				// grab section containing these points and grab the section with the largest gap and choose it for via loop
				int minIndex = safeRoadSections.FindIndex((a) => a.min <= min && min <= a.max);
				int maxIndex = safeRoadSections.FindLastIndex((a) => a.min <= max && max <= a.max);
				
				// Picks the widest free section between the two bounds; if either bound falls
				// outside every section, currentSection stays null.
				if (minIndex != -1 && maxIndex != -1)
				{
					currentSection = safeRoadSections[minIndex];
					for (int i = minIndex + 1; i < maxIndex + 1; ++i)
					{
						var m = safeRoadSections[i];
						currentSection = (currentSection.max - currentSection.min > m.max - m.min) ? currentSection : m;
					}
				}
			}
				
			// Same target blend as in Step, applied right away so the new section takes effect
			// before the next step.
			if (currentSection != null)
			{
				float centreBias = Mathfx.Linstep(averageDot, -1.0f, 1.0f).Lerp(currentSection.min + 5.0f, currentSection.max - 5.0f);
				float centreless = Mathfx.Linstep(Mathf.Sin(weaveTimer * weaveFrequency * Mathf.PI) * 0.5f, -1f, 1f);
				float finalTargetBlend = Mathf.Lerp(centreless, centreBias, Mathf.Abs(averageDot));
				targetDistanceAcross = finalTargetBlend.Lerp(currentSection.min + 5.0f, currentSection.max - 5.0f);
			}
		}
	}
	
    /// <summary>
    /// Sums unit directions from the car to each lead point, shifted sideways by distanceAcross and
    /// scaled by the lead's weight. The dot product with the car's right gives a signed steer,
    /// positive to the right.
    /// </summary>
    private void CalculateSteer()
    {
		Vector3 right = car.transform.right;
		
		Vector3 weightSum = Vector3.zero;
		for (int i = 0; i < leads.Length; ++i)
		{
			var pos = cache.leads[i].position + cache.leads[i].right * distanceAcross;
			
			var dir = pos - car.transform.position;
			weightSum += dir.normalized * leads[i].steerWeight;
		}
		
		averageDot = Vector3.Dot(weightSum, right);
		// The sign of the forward speed flips the steering when rolling backwards; steering
		// doubles while ForcedTopSpeed is below targetSpeedMPH.
		car.Steer = averageDot * Mathf.Sign(car.SpeedForwards) * (ForcedTopSpeed < targetSpeedMPH ? 2f : 1f);
    }
    
    /// <summary>
    /// Below the target speed the throttle eases toward 1, and above it toward -0.1, closing 8% of
    /// the gap per step at the default stepRate (0.04 * 2). With no section the target drops to
    /// 90%, and reversing forces full reverse.
    /// </summary>
    private void CalculateThrottle()
    {
		if (!reversing)
		{
			float speed = (currentSection != null) ? targetSpeedMPH : targetSpeedMPH * 0.9f;
			float targetAcc = speed - actualCar.SpeedForwards * BaseCar.mpsToMph;
			
			car.Acceleration = Mathf.Lerp(car.Acceleration, targetAcc > 0f ? 1f : -0.1f, stepRate * 2.0f);
    	}
    	else
    		car.Acceleration = -1f;
    }
}
