// The tracks' own behaviours (issue 10): a car through a drift zone and a gravity zone in the race, then the rules:
// DifficultyBalancing's drag by track and car marker, CarSwap's exchange of grid places, culling by the player's region.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TrackTests
{
	[Fact]
	public void ACarThroughADriftZoneAndAGravityZoneHasItsTurningDragAndTheGravityChangedAndRestored()
	{
		DrivingTests.Race(1);
		CarV3 car = System.Linq.Enumerable.First(TrackData.Instance.Cars, c => !c.isPlayer);
		float length = TrackData.Instance.path.Length, turning = car.body.angularDrag;
		foreach (string zone in new[] { "drift_zone", "gravity2_zone" })
		{
			float at = length * Scenes.ZoneFraction(zone);
			// 12 before the zone, so the car drives in and out under its own control.
			DrivingTests.Place(car, at - 12, 0);
			float least = car.body.angularDrag, most = Physics.gravity.y;
			// Stops once the value has dropped and come back.
			for (int i = 0; i < 150 && !(zone == "drift_zone" ? least < turning && car.body.angularDrag == turning : most < -20 && Physics.gravity.y == -20); i++)
			{
				Host.Frame();
				least = Mathf.Min(least, car.body.angularDrag);
				most = Mathf.Min(most, Physics.gravity.y);
			}
			if (zone == "drift_zone")
			{
				// The drift zone lowers the angular drag to 0.4, then restores the car's own
				// value.
				Assert.Equal(0.4f, least);
				Assert.Equal(turning, car.body.angularDrag);
			}
			else
			{
				// In the gravity zone gravity reaches -200; past it, it is back at -20.
				Assert.Equal(-200, most);
				Assert.Equal(-20, Physics.gravity.y);
			}
		}
	}

	// The oval's path: the accurate closest distance along a point on it, and the orientation across each control point.
	[Fact]
	public void ThePathGivesTheDistanceAlongAndTurnsSmoothlyAtItsControlPoints()
	{
		Game.Start("oval");
		SmoothedPath path = TrackData.Instance.path;
		Melrera.Path.DistanceAlongCache cache = new Melrera.Path.DistanceAlongCache();
		foreach (float d in new[] { 5f, 50f, 150f })
		{
			Assert.InRange(path.ClosestDistanceAlongAccurate(path.PositionAtDistanceAlong(d, ref cache), 3, ref cache, out _), d - 0.5f, d + 0.5f);
		}
		foreach (Melrera.Path.Segment s in path.segments)
		{
			Vector3 before = path.OientationAtDistanceAlong(s.StartDistanceAlong - 0.01f, ref cache) * Vector3.forward;
			// A dot above 0.999 allows under about 2.6 degrees of turn across 0.02 of distance.
			Assert.True(Vector3.Dot(before, path.OientationAtDistanceAlong(s.StartDistanceAlong + 0.01f, ref cache) * Vector3.forward) > 0.999f);
		}
	}

	// A scene of the named objects, `T` on the last one; it runs `seconds`.
	static T Scene<T>(float seconds, params string[] names) where T : Component
	{
		T added = null;
		Host.RegisterScene("test_" + typeof(T).Name, () =>
		{
			GameObject go = null;
			for (int i = 0; i < names.Length; i++)
			{
				// The objects stand 10 apart along z, the first at 0.
				go = Build.Obj(names[i], null, new Vector3(0, 0, 10 * i));
			}
			// Without gravity the body stays where it was built.
			go.AddComponent<Rigidbody>().useGravity = false;
			added = go.AddComponent<T>();
		});
		Game.Start("test_" + typeof(T).Name);
		Host.RunSeconds(seconds);
		return added;
	}

	[Theory]
	[InlineData("OVF", "goliathsingle", 0.1037f)]
	[InlineData("OVF", "STIN", 0.1f)]
	[InlineData("SWR2", "STIN", 0.1017f)]
	[InlineData("NEON", "dukesingle", 0.0985f)]
	[InlineData("Metro", "STIN", 0f)]
	public void DifficultyBalancingSetsTheDragByTrackAndCar(string track, string car, float drag)
	{
		// Drag is still 0 after 0.5 s and set 0.6 s later.
		Assert.Equal(0, Scene<DifficultyBalancing>(0.5f, track, car, "ai").rigidbody.drag);
		Host.RunSeconds(0.6f);
		Assert.Equal(drag, Find("ai").GetComponent<Rigidbody>().drag);
	}

	static GameObject Find(string name)
	{
		return GameObject.Find(name);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void CarSwapExchangesTwoGridPlacesInACareerRace(bool career)
	{
		// "8" starts at z 10 and "12" at z 20; only the career scene swaps them.
		Scene<CarSwap12>(0.1f, career ? "career1" : "single", "8", "12", "swap");
		Assert.Equal(career ? 20 : 10, Find("8").transform.position.z);
		Assert.Equal(career ? 10 : 20, Find("12").transform.position.z);
	}

	// The second season's race on alpine: 15 AI fill slots "1".."15" (by name), the player "16"; the swaps and moves leave
	// the 8th AI at grid place 19 (slot 19's Stinger move waits for a car tagged STING), the 12th at place 8 and the 15th
	// at place 12, each car on its own place.
	[Fact]
	public void AFullCareerGridStartsWithTheSwappedCars()
	{
		Game.Start("Menu");
		CareerManager career = CareerManager.Instance;
		CareerManager.Profile p = career[career.ActiveProfile = career.New("ann")];
		p.race = 1;
		p.points.Reverse();
		career.CompleteRace(p);
		Host.RunSeconds(1);
		Host.Load("career_race");
		for (int i = 0; i < 600 && (CareerWorldBuilder.Instance == null || CareerWorldBuilder.Instance.PlayerCar == null); i++)
		{
			Host.Frame();
		}
		SmoothedPath path = TrackData.Instance.path;
		Melrera.Path.DistanceAlongCache cache = new Melrera.Path.DistanceAlongCache();
		// Places count from 1, one GridGap each, back from a point 8 before the end of the path.
		Func<CarV3, int> place = car => (int)Math.Round((path.Length - 8 - path.ClosestDistanceAlong(car.transform, ref cache, out _)) / Scenes.GridGap) + 1;
		string[] ai = p.points.Select(x => x.name).Where(n => n != "ann").OrderBy(n => n).ToArray();
		Assert.Equal(new[] { 19, 8, 12, 16 }, new[] { ai[7], ai[11], ai[14], "ann" }.Select(n => place(Find(n).GetComponent<CarV3>())));
		// All 16 cars on 16 different places.
		Assert.Equal(16, TrackData.Instance.Cars.Select(place).Distinct().Count());
	}

	[Fact]
	public void CullHandlerShowsAMeshWhileAnyRegionHoldingItHoldsThePlayer()
	{
		CullHandler cull = Scene<CullHandler>(0, "player", "cull");
		cull.playerCar = Find("player");
		cull.cullableMeshes = new[] { cull.gameObject.AddComponent<MeshRenderer>() }; // a unit box at (0, 0, 10)
		foreach (float x in new[] { 0f, 5f }) // two regions around it, x -5..5 and 0..10
		{
			CullRegion region = cull.gameObject.AddComponent<CullRegion>();
			region.center = new Vector3(x, 0, 10);
			region.size = new Vector3(10, 10, 10);
			region.FindMeshes(cull.cullableMeshes);
			cull.regions.Add(region);
		}
		cull.Begin();
		bool[] shown = new[] { 2f, 8f, 20f, -3f }.Select(x =>
		{
			cull.playerCar.transform.position = new Vector3(x, 0, 10);
			Host.RunSeconds(0.6f);
			return cull.cullableMeshes[0].enabled;
		}).ToArray();
		// At x 2 and -3 only the first region holds the player, at 8 only the second, at 20
		// neither.
		Assert.Equal(new[] { true, true, false, true }, shown);
	}
}
