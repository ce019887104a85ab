/*
 * Ranks the track's cars by total distance travelled and keeps per-car lap timing. It raises
 * events when a car finishes, when a car exceeds the per-lap time limit, and when every car is
 * done. StartRace must run before Update, because it fills the position list and per-car Data and
 * creates the comparer. The positions list holds three bands: finished cars at the front in
 * finishing order, running cars in the middle re-sorted each frame, and timed-out cars at the end.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Racer/Track/Race")]
public class RaceTracker : MonoBehaviour
{
	public TrackData track;

	private int finishedRacers = 0;
	private int timeOverRacers = 0;

	private PositionComparison comparison;

	private List<CarV3> positions = new List<CarV3>();
	private Dictionary<CarV3, Data> racerData = new Dictionary<CarV3, Data>();

	public event CrossedFinishLine OnRacerFinish;
	public delegate void CrossedFinishLine(CarV3 car, int position);

	public event TimedOut OnRacerTimeOut;
	public delegate void TimedOut(CarV3 car);

	public event RaceComplete OnRaceComplete;
	public delegate void RaceComplete();

	public static RaceTracker Instance
	{
		// Searches the scene on each access rather than storing a reference.
		get { return FindObjectOfType(typeof(RaceTracker)) as RaceTracker; }
	}

	public int Racers
	{
		get { return positions.Count; }
	}

	public Data CarData(CarV3 car)
	{
		Data data = null;
		// An unknown car gives null.
		racerData.TryGetValue(car, out data);
		return data;
	}

	public void Reset()
	{
		track = GetComponent<TrackData>();
	}

	public void StartRace()
	{
		RaceTimer timer = GameObject.FindObjectOfType(typeof(RaceTimer)) as RaceTimer;

		foreach(CarV3 racer in track.Cars)
		{
			positions.Add(racer);
			racerData.Add(racer, new Data(racer, timer));
		}

		comparison = new PositionComparison(this);
	}

	public CarV3 Car(int position)
	{
		// An out-of-range position gives null instead of throwing.
		if(position < 0 || position >= positions.Count)
		{
			return null;
		}

		return positions[position];
	}

	public int Position(CarV3 car)
	{
		return positions.IndexOf(car);
	}

	// Update is called once per frame
	public void Update ()
	{
		if(finishedRacers + timeOverRacers < positions.Count)
		{
			// Sorts only the running band, leaving finished and timed-out cars where they are.
			positions.Sort(finishedRacers, positions.Count - finishedRacers - timeOverRacers, comparison);
			
			// Searches backwards over the running band for the last finished car. Every car from
			// the first running slot up to that index then joins the finished band, in order.
			int latest = positions.FindLastIndex(positions.Count - timeOverRacers - 1, positions.Count - finishedRacers - timeOverRacers, HasCarFinished);
			if(latest != -1)
			{
				for(int i = finishedRacers; i <= latest; i++)
				{
					CarData(positions[i]).Update(track);

					if(OnRacerFinish != null)
					{
						OnRacerFinish(positions[i], i);
					}
				}
				
				finishedRacers = latest + 1;
			}
			
			// Walks backwards so that RemoveAt does not shift entries still to be visited. Each
			// timed-out car is moved to the end, growing the timed-out band.
			for(int i = positions.Count - timeOverRacers - 1; i >= finishedRacers; i--)
			{
				CarV3 late = positions[i];
				if(HasTimedOut(late))
				{
					positions.RemoveAt(i);
					positions.Add(late);
					timeOverRacers++;
					if(OnRacerTimeOut != null) OnRacerTimeOut(late);
				}
			}
			
			positions.Sort(positions.Count - timeOverRacers, timeOverRacers, comparison);
			
			if(finishedRacers + timeOverRacers == positions.Count)
			{
				if(OnRaceComplete != null)
				{
					OnRaceComplete();
				}
			}
		}

		// Running cars get their Data updated every frame. A finished car got its last update when
		// it crossed the line.
		for(int i = finishedRacers; i < positions.Count - timeOverRacers; i++)
		{
			CarData(positions[i]).Update(track);
		}
	}
	
	public bool HasCarFinished(CarV3 car)
	{
		return track[car].lapCounter >= track.laps;
	}
	
	public bool HasTimedOut(CarV3 car)
	{
		// The limit applies to the current lap, not the whole race.
		return CarData(car).CurrentLapTime > track.targetTimePerLap;
	}

	/// <summary>
	/// Per-car timing. latestCompletedLap starts at -1, so CurrentLapTime reads 0 until the first
	/// Update records lap counter 0.
	/// </summary>
	public class Data
	{
		public CarV3 car;
		
		float endOfLastLap = 0;
		int latestCompletedLap = -1;

		float totalTime = 0;

		RaceTimer timer;

		float distanceAlong = 0;
		float record = float.MaxValue;

		public Data(CarV3 car, RaceTimer timer)
		{
			this.car = car;
			this.timer = timer;
		}

		public float CurrentLapTime
		{
			get { return latestCompletedLap < 0 ? 0 : totalTime - endOfLastLap; }
		}
		
		public float LapRecord
		{
			// Once a lap beyond the start has been completed, the best lap time is reported;
			// before that, the lap in progress is.
			get { return latestCompletedLap > 0 ? record : CurrentLapTime; }
		}

		public float TotalTime
		{
			get { return totalTime; }
		}

		public int LatestCompletedLap
		{
			get { return latestCompletedLap; }
		}

		public float TotalDistanecTravelled
		{
			get { return distanceAlong; }
		}

		public void Update(TrackData track)
		{
			if(latestCompletedLap < track.laps)
			{
				float previous = totalTime;
				// A remote car's time is capped one second below its lap limit, so it can never
				// time out. E.g. a lap begun at 120 with a 60 limit caps at 179. Max then stops
				// the time going backwards.
				totalTime = car.remote ? Mathf.Min(endOfLastLap + track.targetTimePerLap - 1, timer.TimeNow) : timer.TimeNow;
				totalTime = Mathf.Max(totalTime, previous);
				
				Racer.TrackCache cache = track[car];
				if(cache.lapCounter > latestCompletedLap)
				{
					// Lap counter 0 is the start line, not a finished lap, so it sets no record.
					if(cache.lapCounter > 0)
					{
						record = Mathf.Min(record, CurrentLapTime);
					}
					
					latestCompletedLap = cache.lapCounter;
					
					// After the final lap the lap start is left alone. Updates then stop, so
					// CurrentLapTime stays at the final lap's duration.
					if(latestCompletedLap != track.laps)
					{
						endOfLastLap = totalTime;
					}
				}
				
				distanceAlong = cache.totalDistance;
			}
		}
	}

	private class PositionComparison : Comparer<CarV3>
	{
		private RaceTracker race;

		public PositionComparison(RaceTracker race)
		{
			this.race = race;
		}

		/// <summary>
		/// Arguments are compared in reverse, so the car with the greater distance sorts first.
		/// </summary>
		public override int Compare(CarV3 x, CarV3 y)
		{
			float xdist = race.CarData(x).TotalDistanecTravelled;
			return race.CarData(y).TotalDistanecTravelled.CompareTo(xdist);
		}
	}
}
