/*
 * Coordinates the AI cars of a race through one static Instance. Allocate clones the inactive
 * template under this object, lists the clone and stores the total count it was given, while AI
 * scripts add themselves to the registered list that FindCarsAhead searches. LateUpdate holds
 * every allocated car at zero acceleration until the countdown raises its race start event. That
 * event then gives each allocated driver a target speed by its allocation order.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Racer/AI/Director")]
public class Director : MonoBehaviour
{
	public static string[] Names =
	{
		"Max", "Rico", "Jess", "Dante", "Nina", "Viktor", "Kenji", "Sasha", "Bruno", "Lola",
		"Finn", "Ivan", "Rosa", "Hugo", "Mika", "Zara", "Otto", "Cleo", "Axel", "Juno"
	};

	public IntelligentAI template;
	public Countdown countdown;
	public CarV3 player;
	public float maximumAverageSpeedMPH;
	public float slowestSpeedFraction = 0.85f;

	private List<IntelligentAI> registered = new List<IntelligentAI>();
	private List<IntelligentAI> allocated = new List<IntelligentAI>();
	private int total;
	private bool started;

	private static Director instance = null;
	public static Director Instance { get { return instance; } }

	public List<IntelligentAI> RegisteredAI { get { return registered; } }

	public void Awake()
	{
		// Each Awake overwrites the static, so the last Director awoken is Instance.
		instance = this;
	}

	public void OnEnable()
	{
		countdown.OnRaceStart += HandleCountdownOnRaceStart;
	}

	public void OnDisable()
	{
		countdown.OnRaceStart -= HandleCountdownOnRaceStart;
	}

	public void Register(IntelligentAI ai)
	{
		registered.Add(ai);
	}

	public void Unregister(IntelligentAI ai)
	{
		registered.Remove(ai);
	}

	// A copy of the (inactive) template; the world builder gives it a car and activates it.
	public IntelligentAI Allocate(int totalAI)
	{
		// Each call overwrites total, so the speed spread uses the count from the last call.
		total = totalAI;
		GameObject copy = Instantiate(template.gameObject) as GameObject;
		copy.transform.parent = transform;
		IntelligentAI ai = copy.GetComponent<IntelligentAI>();
		allocated.Add(ai);
		return ai;
	}

	public void FindCarsAhead(CarV3 car, float distance, ref List<Racer.TrackCache> results)
	{
		results.Clear();
		AddIfAhead(car, player, distance, results);
		foreach (IntelligentAI ai in registered)
		{
			// A car that is not a CarV3 casts to null and is skipped.
			AddIfAhead(car, ai.car as CarV3, distance, results);
		}
	}

	// Held on the grid until the countdown says go.
	public void LateUpdate()
	{
		if (!started)
		{
			foreach (IntelligentAI ai in allocated)
			{
				ai.car.Acceleration = 0f;
			}
		}
	}

	private void AddIfAhead(CarV3 car, CarV3 other, float distance, List<Racer.TrackCache> results)
	{
		if (other == null || other == car)
		{
			return;
		}

		TrackData track = TrackData.Instance;
		Racer.TrackCache cache = track[other];
		float ahead = track.path.SignedDistanceBetween(cache.cache.normalisedDistanceAlong, track[car].cache.normalisedDistanceAlong);
		// Contains stops the same cache from being added twice when two entries share a car.
		if (ahead >= 0f && ahead <= distance && !results.Contains(cache))
		{
			results.Add(cache);
		}
	}

	// The front of the grid gets the fastest driver, the back the slowest.
	private void HandleCountdownOnRaceStart()
	{
		started = true;
		for (int i = 0; i < allocated.Count; ++i)
		{
			// With total 5 and a fraction of 0.85, indices 0, 2 and 4 get 100%, 92.5% and 85% of
			// the maximum. Max(1, ...) keeps a single AI at full speed instead of dividing by
			// zero.
			allocated[i].targetSpeedMPH = maximumAverageSpeedMPH * Mathf.Lerp(1f, slowestSpeedFraction, i / Mathf.Max(1f, total - 1f));
		}
	}
}
