// The player drives (issue 4): the options' control scheme and tilt sensitivity, the race's control extras, and a
// dashboard that says in words what the race camera shows (the phone draws nothing).
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	// The options page's controls tab; the page shows the chosen scheme and keeps a tilt controller to sync.
	static partial void ControlsTab(Transform page)
	{
		GameObject preview = Build.Obj("controls_preview", page, new Vector3(0, -50, 0));
		SyncControllerType sync = preview.AddComponent<SyncControllerType>();
		sync.scheme = new Melrera.PlayerPrefsInt { keyname = SchemeKey };
		sync.controlTypes = new[] { Build.Text("tilt_preview", preview.transform, Vector3.zero, "tilt the phone to steer").gameObject, Build.Text("wheel_preview", preview.transform, Vector3.zero, "steer with the wheel or arrows").gameObject };
		AccelerometerControls tilt = preview.AddComponent<AccelerometerControls>();
		tilt.sensitivity = new Melrera.PlayerPrefsFloat { keyname = SensitivityKey, defaultValue = 0.5f };
		tilt.chaseCamera = Build.Obj("preview_chase", preview.transform, Vector3.zero).AddComponent<ChaseCamera>();
		SchemeAndSensitivity(page, sync, tilt, new Vector3(0, 40, 0));
	}

	// The scheme radial (tilt / wheel) at `at` and the sensitivity slider below it, syncing `sync` and `tilt`.
	static void SchemeAndSensitivity(Transform page, SyncControllerType sync, AccelerometerControls tilt, Vector3 at)
	{
		GameObject radial = Build.Obj("scheme", page, at);
		BSGUIRadialButtons buttons = radial.AddComponent<BSGUIRadialButtons>();
		string[] names = { "tilt_scheme", "wheel_scheme" };
		buttons.options = new BSGUIRadialButtons.Option[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			GameObject b = Build.Box(names[i], radial.transform, new Vector3(120 * i - 60, 0, 0), new Vector3(100, 30, 1));
			Build.Text(names[i] + "_label", b.transform, Vector3.back, names[i].Replace("_scheme", ""));
			buttons.options[i] = new BSGUIRadialButtons.Option { clickable = Build.Add<Clickable>(b), selected = Build.Text(names[i] + "_chosen", b.transform, new Vector3(0, -20, -1), "chosen").gameObject };
		}
		buttons.Value = PlayerPrefs.GetInt(SchemeKey, 0);
		SyncControllerFromRadial fromRadial = Build.Add<SyncControllerFromRadial>(radial);
		fromRadial.sync = sync;
		GameObject bar = Build.Box("sensitivity", page, at + new Vector3(0, -45, 0), new Vector3(200, 20, 1));
		Build.Text("sensitivity_label", bar.transform, new Vector3(-150, 0, -1), "tilt");
		Build.Add<Clickable>(bar);
		BSGUIStraightSlider slider = Build.Add<BSGUIStraightSlider>(bar);
		slider.start = Build.Obj("slider_start", bar.transform, new Vector3(-100, 0, 0)).transform;
		slider.end = Build.Obj("slider_end", bar.transform, new Vector3(100, 0, 0)).transform;
		slider.knob = Build.Text("knob", bar.transform, Vector3.back, "|").transform;
		slider.percentageAlong = PlayerPrefs.GetFloat(SensitivityKey, 0.5f);
		Build.Add<SyncSensitivityFromSlider>(bar).accelerometer = tilt;
	}

	// The race's extras: the dashboard, the options on the pause screen, the HUD's career moves, the camera's draw distance.
	static void Driving(RaceParts r)
	{
		Dashboard d = Build.Obj("dashboard", r.gui, new Vector3(0, -100, 0)).AddComponent<Dashboard>();
		d.cams = r.toggleCam;
		d.tilt = r.accelerometer;
		d.text = Build.Text("car", d.transform, Vector3.zero, "");
		d.world = Build.Text("world", d.transform, new Vector3(0, -20, 0), "");
		d.rival = Build.Text("rival", d.transform, new Vector3(0, -40, 0), "");
		d.grid = Build.Text("grid", d.transform, new Vector3(0, -60, 0), "");
		d.hudParts = new[] { r.hud.position.transform, r.gui.FindChild("pause") };
		r.gui.FindChild("pause").gameObject.AddComponent<MovePauseResetIf15AI>();
		r.hud.position.gameObject.AddComponent<MovePositionIf15AI>();
		SchemeAndSensitivity(r.pauseScreen, r.controls.GetComponent<SyncControllerType>(), r.accelerometer, new Vector3(0, -40, 10));
		r.mainCamera.gameObject.AddComponent<PlatformSpecificDrawDistance>();
	}
}

// What the race camera shows of the player's car, the world it drives in, its first rival and the grid before the start, as lines of text.
public class Dashboard : MonoBehaviour
{
	public static readonly string[] Views = { "far chase", "chase", "bonnet", "bumper" };
	public ToggleCam cams;
	public AccelerometerControls tilt;
	public TextMesh text, world, rival, grid;
	public Transform[] hudParts;
	static readonly FieldInfo scale = typeof(AccelerometerControls).GetField("accelerometerScale", BindingFlags.NonPublic | BindingFlags.Instance);

	public void Update()
	{
		CarV3 car = cams.chase.car as CarV3;
		if (car == null)
		{
			return;
		}
		text.text = string.Format(CultureInfo.InvariantCulture, "{0:0} mph heading {1:0} steer {2:0.00} {3}{4}, {5} view, {6}",
			car.SpeedForwards * BaseCar.mpsToMph, car.transform.eulerAngles.y, car.Steer, car.OnGrass ? "on grass" : "off grass", car.OnFloor ? "" : " (airborne)",
			Views[cams.current.Value], tilt.gameObject.active ? string.Format(CultureInfo.InvariantCulture, "tilt controls, tilt scale {0:0.00}", scale.GetValue(tilt)) : "wheel controls");
		CullHandler cull = FindObjectOfType(typeof(CullHandler)) as CullHandler;
		world.text = string.Format(CultureInfo.InvariantCulture, "drag {0:0.####} angular drag {1:0.##} mass {2:0} gravity {3:0.#} upright {4:0.00}, scenery shown {5}",
			car.body.drag, car.body.angularDrag, car.body.mass, Physics.gravity.y, Vector3.Dot(car.transform.up, Vector3.up),
			cull == null ? "" : string.Join(" ", cull.cullableMeshes.Where(m => m.enabled).Select(m => m.name.Replace("scenery", ""))));
		CarV3 ai = TrackData.Instance == null ? null : TrackData.Instance.Cars.FirstOrDefault(c => !c.isPlayer);
		rival.text = ai == null ? "" : string.Format(CultureInfo.InvariantCulture, "{0}: drag {1:0.####} angular drag {2:0.##} mass {3:0}", ai.name, ai.body.drag, ai.body.angularDrag, ai.body.mass);
		// Before the start: the cars by grid place (GridGap apart back from 8 before the line), and where the HUD's career moves put its parts.
		RaceTimer clock = FindObjectOfType(typeof(RaceTimer)) as RaceTimer;
		grid.text = "";
		if (ai != null && clock.TimeNow <= 0)
		{
			SmoothedPath path = TrackData.Instance.path;
			Melrera.Path.DistanceAlongCache cache = new Melrera.Path.DistanceAlongCache();
			grid.text = string.Join(", ", TrackData.Instance.Cars.Select(c => new { c.name, place = Mathf.RoundToInt((path.Length - 8 - path.ClosestDistanceAlong(c.transform, ref cache, out _)) / Scenes.GridGap) + 1 })
				.OrderBy(c => c.place).Select(c => c.place + " " + c.name)) + string.Format(CultureInfo.InvariantCulture, "; hud position x {0:0}, pause x {1:0}",
				hudParts[0].localPosition.x, hudParts[1].localPosition.x);
		}
	}
}
