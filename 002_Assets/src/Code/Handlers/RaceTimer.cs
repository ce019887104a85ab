/*
 * Counts race time from the countdown's race-start event, using the shared Timer's cached frame
 * delta. A separate fixed-step clock runs from the first FixedUpdate, whether or not the race has
 * started. The start handler is subscribed in OnEnable and removed in OnDisable.
 */
using UnityEngine;

[AddComponentMenu("Racer/Track/Race Timer")]
public class RaceTimer : MonoBehaviour
{
	public Timer timer;
	public Countdown countdown;

	float time = 0;
	float fixedTime = 0;
	bool started = false;

	public float TimeNow
	{
		get { return time; }
	}
	
	public float FixedTimeNow
	{
		get { return fixedTime; }
	}
	
	public void OnEnable()
	{
		countdown.OnRaceStart += Go;
	}

	public void Go()
	{
		started = true;
	}

	// Update is called once per frame
	public void Update()
	{
		if(started)
		{
			time += timer.CachedDeltaTime;
		}
	}

	public void FixedUpdate()
	{
		fixedTime += timer.CachedFixedDeltaTime;
	}
	
	public void OnDisable()
	{
		countdown.OnRaceStart -= Go;
	}
}
