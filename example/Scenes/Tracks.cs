// The tracks' own behaviours (issue 10): handlers, zones, markers, the numbered grid, culled scenery, and the cars' scripts.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	public const int GridSlots = 20, CareerAI = 15, Scenery = 8, CullRegions = 4;
	// Trigger zones along the path, evenly from 5% to 61% of it (clear of the full grid): name, tag the cars' scripts test, zone script.
	static readonly string[][] Zones =
	{
		new[] { "drift_zone", "DriftZone", "" },
		new[] { "drift_zone_low_hard", "DriftZoneLowHardCar", "" },
		new[] { "drift_zone_mid", "DriftZoneMid", "" },
		new[] { "gravity_zone", "GravityPlayerOnly", "" },
		new[] { "gravity_zone_med", "GravityMedCar", "" },
		new[] { "mass_zone", "MassZone", "" },
		new[] { "downforce_zone", "Untagged", "DOWNFORCE" },
		new[] { "gravity_push_zone", "Untagged", "Gravity" },
		new[] { "gravity2_zone", "Untagged", "GRAVITY2" },
	};

	public static float ZoneFraction(string name)
	{
		// Zone n sits at 5% plus 7% per index, so index 8 lands at 61%. An unknown name gives
		// index -1, which is -2%.
		return 0.05f + 0.07f * System.Array.FindIndex(Zones, z => z[0] == name);
	}

	// Names some scripts look for besides the track marker, and the numbered grid slots' scripts ("slot:script", then the x, z
	// a script moves its slot by in a career race: there the slot is set back by it, so it lands on its grid place).
	static readonly Dictionary<string, string[]> TrackExtras = new Dictionary<string, string[]>
	{
		{ "oval", new[] { "8:AMove8:-1.796598:31.581" } },
		{ "alpine", new[] { "Alpine", "8:AMove8:0:101", "18:AztecForwardsMoveCarMed", "19:MoveAztecStingerAI1", "20:MoveAztecStingerAI2" } },
	};

	// What the editor put on a track scene beside its path and grid: called by Track(name). The grid's slots are numbered as
	// the original's 20-car grid; single-player fills up to 19 (18 AI), the second career season 1 + CareerAI.
	public static void TrackBehaviours(TrackData track, string name, Transform[] slots)
	{
		GameObject root = track.gameObject;
		root.AddComponent<SlowDownOnGrass>();
		root.AddComponent<SelfRightMechanism>();
		root.AddComponent<Skyshape>().fogColour = new Color(0.7f, 0.8f, 0.9f, 1);
		Melrera.Path.DistanceAlongCache cache = new Melrera.Path.DistanceAlongCache();
		SmoothedPath path = track.path;
		for (int i = 0; i < slots.Length; i++)
		{
			// Slots are named 1 to n, the 1-based numbers the extras below use.
			slots[i].name = (i + 1).ToString();
		}
		// name must be a key of TrackExtras, or the lookup throws.
		foreach (string extra in TrackExtras[name])
		{
			string[] s = extra.Split(':');
			// A lone name builds a marker object under the track, which scripts find by that name.
			// "slot:script" puts the script on that numbered slot.
			if (s.Length == 1)
			{
				Build.Obj(s[0], root.transform, Vector3.zero);
			}
			else
			{
				Transform slot = slots[int.Parse(s[0]) - 1];
				slot.gameObject.AddComponent(s[1]);
				// The offset is in the slot's own frame and applies only when career1 already
				// exists. "8:AMove8:0:101" sets slot 8 back 101 along its forward axis.
				// InvariantCulture keeps the decimal point valid under any locale.
				slot.position -= s.Length > 2 && GameObject.Find("career1") != null ? slot.rotation * new Vector3(float.Parse(s[2], CultureInfo.InvariantCulture), 0, float.Parse(s[3], CultureInfo.InvariantCulture)) : Vector3.zero;
			}
		}
		foreach (string swap in new[] { "CarSwap12", "CarSwap15", "CarSwap19" })
		{
			root.AddComponent(swap);
		}
		foreach (Transform t in root.transform)
		{
			// Only direct children of the track are checked.
			if (t.gameObject.layer == WallLayer)
			{
				t.gameObject.AddComponent<WallColliderIfHardCar>();
			}
		}
		foreach (string[] z in Zones)
		{
			Vector3 p = path.PositionAtDistanceAlong(path.Length * ZoneFraction(z[0]), ref cache);
			GameObject zone = Build.Obj(z[0], root.transform, Vector3.zero);
			zone.transform.position = p + Vector3.up * 3;
			BoxCollider box = zone.AddComponent<BoxCollider>();
			box.size = new Vector3(12, 5.8f, 12);
			box.isTrigger = true;
			zone.tag = z[1];
			if (z[2] != "")
			{
				zone.AddComponent(z[2]);
			}
		}
		CullScenery(root.GetComponent<CullHandler>(), path, root.transform);
	}

	// Scenery beside the track, switched on only while the player is in a region (a stretch of the path) that holds it.
	static void CullScenery(CullHandler cull, SmoothedPath path, Transform root)
	{
		Melrera.Path.DistanceAlongCache cache = new Melrera.Path.DistanceAlongCache();
		cull.padding = 100;
		cull.cullableMeshes = Enumerable.Range(0, Scenery).Select(i =>
		{
			// q lies 1 unit further along the path, so q - p gives the path direction. Crossing it
			// with up places each piece 12 to the side, at the middle of its eighth; piece 0 sits
			// at 6.25% of the length.
			Vector3 p = path.PositionAtDistanceAlong(path.Length * (i + 0.5f) / Scenery, ref cache), q = path.PositionAtDistanceAlong(path.Length * (i + 0.5f) / Scenery + 1, ref cache);
			GameObject tree = Build.Obj("scenery" + i, root, Vector3.zero);
			tree.transform.position = p + Vector3.Cross(Vector3.up, q - p).normalized * 12 + Vector3.up * 2;
			tree.transform.localScale = new Vector3(4, 4, 4);
			MeshRenderer mesh = tree.AddComponent<MeshRenderer>();
			mesh.material = new Material();
			return mesh;
		}).ToArray();
		for (int k = 0; k < CullRegions; k++)
		{
			CullRegion region = Build.Obj("cull_region" + k, cull.transform, Vector3.zero).AddComponent<CullRegion>();
			region.path = path;
			// Four equal stretches: region k covers k/4 to (k+1)/4 of the path length.
			region.range = new Mathfx.Range(path.Length * k / CullRegions, path.Length * (k + 1) / CullRegions);
			// The editor's bake: the stretch's bounds, -5..20 high; its log (a line a step) went to the editor's console.
			System.IO.TextWriter console = System.Console.Out;
			System.Console.SetOut(System.IO.TextWriter.Null);
			region.CalculateBounds(-5, 20, cull.padding);
			System.Console.SetOut(console);
			region.FindMeshes(cull.cullableMeshes);
			cull.regions.Add(region);
		}
	}

	// The scripts on a car prefab: the player's react to the zones for the player, the AI's balance the AI against the
	// player's car (its marker) and turn by the drift zones (the goliath model by the hard car's).
	public static void CarBehaviours(GameObject car, bool player, int model)
	{
		car.GetComponent<Animation>().AddClip(player ? "PlayerCarBob" : "CarBob", 1);
		car.AddComponent<AntiFlip>();
		// The mass the mass-zone scripts start the car with, on the prefab too, so CarV3's inertia matches it.
		car.GetComponent<Rigidbody>().mass = player ? 1500 : 25000;
		if (player)
		{
			car.GetComponent<CarV3>().brakeAmount = 5;
			car.AddComponent<PlayerCarBob>();
			car.AddComponent<PlayerMassZone>();
			car.AddComponent<GravityPlayerOnly>();
			if (model == 1)
			{
				Build.Obj("dukes", car.transform, Vector3.zero);
				car.AddComponent<GravityMediumCar>();
			}
			// Player cars get no drift-zone script, so their angular drag stays as the prefab has
			// it.
			return;
		}
		car.AddComponent<AICarBobAnim>();
		car.AddComponent<AIMassZone>();
		car.AddComponent<DifficultyBalancing>();
		car.AddComponent<MoveAICarOnStart>();
		car.AddComponent<AISpinPrevent>();
		BoxCollider guard = Build.Obj("spin_guard", car.transform, new Vector3(0, 0.7f, 0)).AddComponent<BoxCollider>();
		guard.size = new Vector3(2.6f, 1, 4.6f);
		guard.isTrigger = true;
		if (model == 2)
		{
			car.AddComponent<DragChangeHardCar>();
			// 12.5 is the drag DragChangeHardCar restores on most tracks. On alpine, which builds
			// an Alpine object, it restores 11.25 instead.
			Turning(car, 12.5f);
		}
		else
		{
			car.AddComponent<DragChange>();
			Turning(car, 24);
		}
	}

	// The turning drag the drift zones restore, and the steer scale that keeps the car's turn (the drag slows each step's spin).
	static void Turning(GameObject car, float angularDrag)
	{
		car.GetComponent<Rigidbody>().angularDrag = angularDrag;
		// Drag 12.5 at a fixedDeltaTime of 0.02 gives 1 / 0.75, about 1.33, and drag 24 gives
		// about 1.92. The product of drag and step must stay below 1 for the scale to stay
		// positive.
		car.GetComponent<CarV3>().SteerScale = 1 / (1 - angularDrag * Time.fixedDeltaTime);
	}

	// The career race's marker, which the tracks' grid and HUD scripts look for.
	public static void CareerMarkers(RaceParts r)
	{
		Build.Obj("career1", r.root.transform, Vector3.zero);
	}
}
