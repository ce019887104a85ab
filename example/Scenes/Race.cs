// The single-player race (issue 3): the track scenes, the car prefabs, the AI pool, the race HUD and screens (reused by
// the career and multiplayer races), the singleplayer_race scene and the garage's single-player page.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Melrera;

public static partial class Scenes
{
	/// <summary>
	/// Key names for the PlayerPrefs wrappers built below: control scheme, tilt sensitivity,
	/// auto-accelerate, camera view and offline player name.
	/// </summary>
	public const string SchemeKey = "scheme", SensitivityKey = "sensitivity", AutoAccelerateKey = "auto_accelerate", CameraKey = "camera", PlayerNameKey = "player_name";
	// Track slots as the garage counts them: a forward and a reverse slot per track (the reverse is not built: same scene).
	public static readonly string[] TrackSlots = Tracks.SelectMany(t => new[] { t, t }).ToArray();
	/// <summary>
	/// Indexed by model number 0..2. Car uses the same index into CarMarkers, so the two arrays
	/// must keep the same order and length.
	/// </summary>
	public static readonly string[] CarNames = { "stinger", "duke", "goliath" };
	/// <summary>
	/// Only player cars get a marker child (see Car). Entry i belongs to CarNames[i].
	/// </summary>
	public static readonly string[] CarMarkers = { "STIN", "dukesingle", "goliathsingle" };
	/// <summary>
	/// Default lap count. Every track gets it as laps and defaultLaps, and the garage seeds one
	/// copy per track slot with it.
	/// </summary>
	public const int Laps = 2;
	/// <summary>
	/// Spacing along the path between consecutive grid slots. Slot i sits at path.Length - 8 - 3.5
	/// * i, so slot 3 is 18.5 units before the path's end.
	/// </summary>
	public const float GridGap = 3.5f;
	/// <summary>
	/// Layer indices are looked up by name on every read rather than cached.
	/// </summary>
	public static int TrackLayer => LayerMask.NameToLayer("track");
	public static int CarLayer => LayerMask.NameToLayer("car");
	public static int WallLayer => LayerMask.NameToLayer("wall");
	/// <summary>
	/// Root of the race GUI, placed at y 5000, far from the track roots built at z 1000.
	/// </summary>
	public static readonly Vector3 GuiOrigin = new Vector3(0, 5000, 0);

	// A track: name, marker, control points (x, z), target speeds per player car, seconds a lap before a time-out.
	class TrackDef { public string marker; public float[] points; public float[] speeds; public float timePerLap; }
	/// <summary>
	/// Points are flat x, z pairs: oval's 22 numbers make 11 control points and alpine's 24 make
	/// 12. Each speeds array has three entries, one per player car.
	/// </summary>
	static readonly Dictionary<string, TrackDef> TrackDefs = new Dictionary<string, TrackDef>
	{
		{ "oval", new TrackDef { marker = "OVF", speeds = new float[] { 45, 48, 50 }, timePerLap = 30,
			points = new float[] { 0, -30, 12, -30, 31, -20, 38, 0, 31, 20, 12, 30, -12, 30, -31, 20, -38, 0, -31, -20, -12, -30 } } },
		{ "alpine", new TrackDef { marker = "ALPF", speeds = new float[] { 42, 45, 48 }, timePerLap = 35,
			points = new float[] { 0, -34, 18, -32, 32, -22, 40, -4, 36, 16, 22, 30, 2, 34, -16, 28, -30, 22, -40, 4, -36, -16, -20, -30 } } },
	};

	/// <summary>
	/// Registers one scene per entry in Tracks, named after the track, plus the singleplayer_race
	/// scene.
	/// </summary>
	static partial void RegisterRaces()
	{
		foreach (string t in Tracks)
		{
			// The lambda defers building the track until the scene is requested. The foreach
			// variable is fresh on each pass, so each lambda keeps its own track name.
			Host.RegisterScene(t, () => Track(t));
		}
		Host.RegisterScene("singleplayer_race", SinglePlayerRace);
	}

	// A track scene: a looped SmoothedPath with TrackPathMetadata, TrackData with its grid, RaceTracker, CullHandler, ground and walls.
	public static TrackData Track(string name)
	{
		// Every name in Tracks needs an entry in TrackDefs, or the dictionary indexer throws
		// KeyNotFoundException when that scene is built.
		TrackDef def = TrackDefs[name];
		GameObject root = Build.Obj(name, null, new Vector3(0, 0, 1000));
		Build.Obj(def.marker, root.transform, Vector3.zero);
		SmoothedPath path = Build.Obj("path", root.transform, Vector3.zero).AddComponent<SmoothedPath>();
		path.looped = true;
		// Integer division pairs up the numbers. Point 1 of the oval is built at (12, 0, -30).
		for (int i = 0; i < def.points.Length / 2; i++)
		{
			Transform p = Build.Obj("point" + i, path.transform, new Vector3(def.points[2 * i], 0, def.points[2 * i + 1])).transform;
			// Every control point gets the same tarmac (8, 8) and grass (10, 10) bounds.
			p.gameObject.AddComponent<TrackPathMetadata>().data = new TrackPathMetadata.Data { tarmacBounds = new Mathfx.Range(8, 8), grassBounds = new Mathfx.Range(10, 10) };
			path.controlPoints.Add(p);
		}
		// Runs only after all points exist. Each point faces the next, and the modulo wraps the
		// last back to the first, matching the looped path.
		for (int i = 0; i < path.controlPoints.Count; i++)
		{
			path.controlPoints[i].LookAt(path.controlPoints[(i + 1) % path.controlPoints.Count]);
		}
		// Initialise runs once the points are placed and oriented, before the grid code below
		// reads path.Length and positions along the path.
		path.Initialise();
		// A 2-unit-thick box centred at y -1, so its top face is at y 0 under the path points. It
		// spans 140 by 120.
		GameObject ground = Build.Box("ground", root.transform, new Vector3(0, -1, 0), new Vector3(140, 2, 120));
		ground.layer = TrackLayer;
		for (int i = 0; i < 4; i++)
		{
			// i = 0, 1 give x = -70 and +70 (side walls 120 long); i = 2, 3 give z = -60 and +60
			// (end walls 140 long). Together they frame the ground box's edges.
			Vector3 at = new Vector3(i < 2 ? 70 * (2 * i - 1) : 0, 1, i < 2 ? 0 : 60 * (2 * i - 5));
			GameObject wall = Build.Box("wall" + i, root.transform, at, i < 2 ? new Vector3(2, 2, 120) : new Vector3(140, 2, 2));
			wall.layer = WallLayer;
			wall.tag = "wall";
		}
		TrackData track = root.AddComponent<TrackData>();
		track.path = path;
		// The chained assignment sets both laps and defaultLaps to Laps.
		track.laps = track.defaultLaps = Laps;
		track.targetSpeedsMPH = def.speeds;
		track.targetTimePerLap = def.timePerLap;
		track.recordTableName = name;
		track.dustColours = Enumerable.Repeat(new Color(0.5f, 0.4f, 0.3f, 1), 5).ToArray();
		// One cache is passed by ref to every PositionAtDistanceAlong call in the grid loop.
		Melrera.Path.DistanceAlongCache cache = new Melrera.Path.DistanceAlongCache();
		Transform[] slots = new Transform[GridSlots];
		for (int i = 0; i < GridSlots; i++)
		{
			// Slots count backwards from the end of the looped path. Slot 0 is 8 units before it,
			// and each later slot is GridGap further back.
			float back = path.Length - 8 - GridGap * i;
			// A second point 1 unit further along gives the local track direction, ahead - at.
			Vector3 at = path.PositionAtDistanceAlong(back, ref cache), ahead = path.PositionAtDistanceAlong(back + 1, ref cache);
			Transform grid = Build.Obj("grid" + i, root.transform, Vector3.zero).transform;
			// Cross(up, forward) is the rightward horizontal. Even slots sit 3 units right of the
			// racing line and odd slots 3 units left, giving a two-abreast grid.
			grid.position = at + Vector3.Cross(Vector3.up, ahead - at).normalized * (i % 2 == 0 ? 3 : -3);
			// Each slot faces along the track direction measured above.
			grid.LookAt(grid.position + ahead - at);
			slots[i] = grid;
		}
		// Each grid slot is assigned to gridPositions before TrackBehaviours receives the same
		// array below.
		track.gridPositions = slots;
		Build.Add<RaceTracker>(root);
		CullHandler cull = Build.Add<CullHandler>(root);
		cull.path = path;
		// No meshes are registered for culling; the handler only gets the path.
		cull.cullableMeshes = new MeshRenderer[0];
		FinishFlag(root.transform, path);
		TrackBehaviours(track, name, slots);
		return track;
	}

	/// <summary>
	/// Packs two axis ranges and the key list into a Curve. MakeCurve(0, 20, 0, 5, 1, 0) gives
	/// xAxis 0..20, yAxis 0..5 and keys {1, 0}.
	/// </summary>
	static Curve MakeCurve(float x0, float x1, float y0, float y1, params float[] keys)
	{
		return new Curve { xAxis = new Mathfx.Range(x0, x1), yAxis = new Mathfx.Range(y0, y1), keys = keys };
	}

	// The cars as the world builders index them: 0..2 the player's cars (stinger, duke, goliath), 3.. the AI's (named by Director.Names),
	// one for each grid slot but the player's.
	public static GameObject[] CarPrefabs(Transform parent)
	{
		// Indices 0..2 are the player cars and 3 onward the AI, so there are GridSlots - 1 AI
		// cars. Director.Names needs at least that many entries.
		GameObject[] cars = new GameObject[2 + GridSlots];
		for (int i = 0; i < cars.Length; i++)
		{
			// Model is i % 3: the player cars get 0, 1, 2, and AI car 3 reuses model 0, car 4
			// model 1, and so on.
			cars[i] = Host.Prefab(Car(i < 3 ? CarNames[i] : Director.Names[i - 3], parent, i < 3, i % 3));
		}
		return cars;
	}

	/// <summary>
	/// A missing clip name yields null instead of throwing, so the callers below can ask for any
	/// name.
	/// </summary>
	static AudioClip Clip(string name)
	{
		AudioClip clip;
		return Clips.TryGetValue(name, out clip) ? clip : null;
	}

	static GameObject Car(string name, Transform parent, bool player, int model)
	{
		GameObject go = Build.Obj(name, parent, Vector3.zero);
		go.layer = CarLayer;
		if (player)
		{
			// Only player cars get the PlayerCar tag and a marker child; AI cars get neither.
			go.tag = "PlayerCar";
			Build.Obj(CarMarkers[model], go.transform, Vector3.zero);
		}
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(0, 0.7f, 0);
		box.size = new Vector3(2, 1, 4);
		Rigidbody body = go.AddComponent<Rigidbody>();
		// Heavier per model: 1000, 1200 and 1400.
		body.mass = 1000 + 200 * model;
		go.AddComponent<Animation>().AddClip("CRASH", 1);
		CarV3 car = Build.Add<CarV3>(go);
		// Helper that makes a named child of the car at the given offset and returns its
		// transform.
		Func<string, float, float, float, Transform> at = (n, x, y, z) => Build.Obj(n, go.transform, new Vector3(x, y, z)).transform;
		car.centerOfMass = at("center_of_mass", 0, 0.4f, 0);
		car.pivots = new[] { at("pivot_front", 0, 0.6f, 1.5f), at("pivot_back", 0, 0.6f, -1.5f) };
		car.visualisation = at("visualisation", 0, 0, 0);
		car.visualisation.gameObject.AddComponent<MeshRenderer>().material = new Material();
		car.cameraFocus = at("camera_focus", 0, 1, 0);
		car.bonetCamera = at("bonnet_camera", 0, 1.4f, 0.5f);
		car.bumperCamera = at("bumper_camera", 0, 0.6f, 2.1f);
		car.engineLocation = at("engine", 0, 0.6f, 1.5f);
		// The mask holds only the track layer bit.
		car.layerMask = 1 << TrackLayer;
		// Top speed is 80, 90 and 100 for models 0..2, while peak acceleration falls as 9, 8, 7.
		// The rpm curve spans the same 0..top range.
		float top = 80 + 10 * model;
		car.accelerationCurve = MakeCurve(0, top, 0, 9 - model, 1, 0.8f, 0.5f, 0);
		car.reverseAccelerationCurve = MakeCurve(0, 20, 0, 5, 1, 0);
		car.steeringCurve = MakeCurve(0, 100, 8, 24, 1, 0.6f, 0);
		car.driftingSteeringCurve = MakeCurve(0, 100, 12, 36, 1, 0.6f, 0);
		car.rpmCurve = MakeCurve(0, top, 1000, 6000, 0, 1);
		car.downForceCurve = MakeCurve(0, 100, 0, 5, 0, 1);
		car.driftAmountCurve = MakeCurve(0, 50, 0, 30, 0, 1);
		car.engineClip = Clip("engine");
		car.tyreScreachClip = Clip("screech");
		// The same crash clip serves both light and heavy collisions.
		car.collisionClip = car.heavyCollisionClip = Clip("crash");
		car.gearShiftClip = Clip("gear");
		car.offRoadClip = Clip("offroad");
		for (int i = 0; i < 4; i++)
		{
			// Even i sits at x -1 and odd at +1; i < 2 sits at z +1.4 (front) and the rest at
			// -1.4. So wheels 0 and 1 are the front pair, the ones marked as steering.
			GameObject w = Build.Obj("wheel" + i, go.transform, new Vector3(i % 2 == 0 ? -1 : 1, 0.4f, i < 2 ? 1.4f : -1.4f));
			Transform visual = Build.Obj("tyre", w.transform, Vector3.zero).transform;
			// Player wheels also get a skid trail and a separate dust emitter with an animator. AI
			// wheels get only smoke.
			if (player)
			{
				WheelV3PlayerCar wheel = w.AddComponent<WheelV3PlayerCar>();
				wheel.car = car;
				wheel.radius = 0.4f;
				wheel.steeringWheel = i < 2;
				wheel.visualisation = visual;
				wheel.smoke = w.AddComponent<ParticleEmitter>();
				wheel.Skid = w.AddComponent<TrailRenderer>();
				wheel.grass = Build.Obj("dust", w.transform, Vector3.zero).AddComponent<ParticleEmitter>();
				wheel.grass.gameObject.AddComponent<ParticleAnimator>();
			}
			else
			{
				WheelV3 wheel = w.AddComponent<WheelV3>();
				wheel.car = car;
				wheel.radius = 0.4f;
				wheel.steeringWheel = i < 2;
				wheel.visualisation = visual;
				wheel.smoke = w.AddComponent<ParticleEmitter>();
			}
		}
		CarBehaviours(go, player, model);
		return go;
	}

	// What a race scene holds besides its world builder and race-over monitor.
	public class RaceParts
	{
		/// <summary>
		/// Filled by RaceHud and handed to the scene builders, which copy what they need into their
		/// world builder and monitor.
		/// </summary>
		public GameObject root, carContainer, controls;
		public GameObject[] cars;
		public Countdown countdown;
		public Timer timer;
		public RaceTimer raceTimer;
		public Director director;
		public CarToGCId carToId;
		public HUDCenter hud;
		public HUDQueueMessages messages;
		public ToggleCam toggleCam;
		public AccelerometerControls accelerometer;
		public OnScreenControls screenControls;
		public EnableAIOnRaceFinished aiAfterRace;
		public Camera guiCamera, mainCamera;
		public Transform gui, hudPoint, placedScreen, resultsScreen, timeoutScreen, pauseScreen;
		public PlacedScreen placed;
		public Results results;
		public SinglePlayerRaceLoseFocusPolicy loseFocus;
		public FontPool font;
	}

	/// <summary>
	/// Builds a child text object that draws from the shared font pool and starts with the given
	/// text.
	/// </summary>
	public static CustomFont FontText(string name, Transform parent, Vector3 position, string text, FontPool pool)
	{
		GameObject go = Build.Obj(name, parent, position);
		CustomFont f = go.AddComponent<CustomFont>();
		f.pool = pool;
		f.Text = text;
		return f;
	}

	// A GUI screen: the point the GUI camera moves to; its content sits 10 in front (z 10).
	public static Transform GuiScreen(RaceParts r, string name, int slot)
	{
		// Screens sit side by side: slot 2 is at x = 2 * PageWidth, z -10. Content placed at z 10
		// inside a screen therefore ends up at the GUI root's z 0, 10 in front of the camera
		// point.
		return Build.Obj(name, r.gui, new Vector3(PageWidth * slot, 0, -10)).transform;
	}

	// The race's shared parts: timers, countdown, AI pool, cameras (toggle, preview), controls, HUD, placed / results / time-out / pause screens.
	public static RaceParts RaceHud()
	{
		// Managers() is skipped when a LoadingScreen instance already exists.
		if (LoadingScreen.Instance == null)
		{
			Managers();
		}
		RaceParts r = new RaceParts();
		r.root = Build.Obj("race", null, Vector3.zero);
		r.timer = r.root.AddComponent<Timer>();
		r.carToId = r.root.AddComponent<CarToGCId>();
		// The car container is a top-level object, not a child of the race root. The prefabs go
		// under the root.
		r.carContainer = Build.Obj("cars", null, Vector3.zero);
		r.cars = CarPrefabs(Build.Obj("prefabs", r.root.transform, Vector3.zero).transform);

		GameObject gui = Build.Obj("race_gui", null, GuiOrigin);
		// Only the GUI root's layer is set here.
		gui.layer = Build.GuiLayer;
		r.gui = gui.transform;
		r.font = Build.Obj("font", r.gui, Vector3.zero).AddComponent<FontPool>();
		r.font.prefabs = new GameObject[0];
		r.hudPoint = GuiScreen(r, "hud_screen", 0);
		// The GUI camera starts at the HUD screen point and renders the GUI layer.
		r.guiCamera = Build.GuiCamera("race_gui_camera", null, r.hudPoint.position, gui.layer, 1);
		r.placedScreen = GuiScreen(r, "placed_screen", 1);
		r.resultsScreen = GuiScreen(r, "results_screen", 2);
		r.timeoutScreen = GuiScreen(r, "timeout_screen", 3);
		r.pauseScreen = GuiScreen(r, "pause_screen", 4);

		r.countdown = FontText("countdown", r.gui, new Vector3(0, 60, 0), "", r.font).gameObject.AddComponent<Countdown>();
		// The countdown drives the CustomFont that FontText put on the same object.
		r.countdown.text = r.countdown.GetComponent<CustomFont>();
		r.raceTimer = r.root.AddComponent<RaceTimer>();
		r.raceTimer.timer = r.timer;
		r.raceTimer.countdown = r.countdown;
		r.messages = Build.Obj("messages", r.gui, new Vector3(0, 100, 0)).AddComponent<HUDQueueMessages>();
		r.messages.text = FontText("message", r.messages.transform, Vector3.zero, "", r.font);

		r.director = Build.Obj("director", r.root.transform, Vector3.zero).AddComponent<Director>();
		r.director.countdown = r.countdown;
		// The director's template driver has target speed 0 and is kept inactive.
		r.director.template = AI("driver", r.director.transform, 0);
		r.director.template.gameObject.active = false;

		Cameras(r);
		Controls(r);
		Build.Obj("listener", null, Vector3.zero).AddComponent<AudioListener>();

		r.hud = Build.Obj("hud", r.gui, Vector3.zero).AddComponent<HUDCenter>();
		r.hud.speed = FontText("speed", r.hud.transform, new Vector3(-200, 130, 0), "", r.font);
		r.hud.lap = FontText("lap", r.hud.transform, new Vector3(0, 130, 0), "", r.font);
		r.hud.position = FontText("position", r.hud.transform, new Vector3(180, 130, 0), "", r.font);
		// The HUD is built hidden. The world builder receives it through world.hud.
		r.hud.gameObject.SetActiveRecursively(false);

		r.aiAfterRace = Build.Obj("ai_after_race", r.root.transform, Vector3.zero).AddComponent<EnableAIOnRaceFinished>();
		// A second driver at 40 mph, disabled and inactive at build, holding references to the
		// controls it is paired with.
		r.aiAfterRace.ai = AI("driver", r.aiAfterRace.transform, 40);
		r.aiAfterRace.ai.enabled = false;
		r.aiAfterRace.controls = r.controls;
		r.aiAfterRace.accelerometerControls = r.accelerometer;
		r.aiAfterRace.gameObject.active = false;

		Build.Text("you_placed", r.placedScreen, new Vector3(0, 60, 10), "you placed");
		r.placed = r.placedScreen.gameObject.AddComponent<PlacedScreen>();
		r.placed.text = FontText("place", r.placedScreen, new Vector3(0, 0, 10), "", r.font);
		Build.Text("results_title", r.resultsScreen, new Vector3(0, 140, 10), "results");
		r.results = r.resultsScreen.gameObject.AddComponent<Results>();
		// One results row per grid slot, 12 units apart: row 0 at y 115, row 3 at y 79.
		r.results.table = Enumerable.Range(0, GridSlots).Select(i => new Results.Row
		{
			name = FontText("name" + i, r.resultsScreen, new Vector3(-150, 115 - 12 * i, 10), "", r.font),
			time = FontText("time" + i, r.resultsScreen, new Vector3(100, 115 - 12 * i, 10), "", r.font),
		}).ToList();
		Build.Text("timeout", r.timeoutScreen, new Vector3(0, 0, 10), "time out");
		Build.Text("paused", r.pauseScreen, new Vector3(0, 60, 10), "paused");
		// Resume moves the GUI camera back to the HUD point and sets the clock lock to false.
		MoveCameraOnButtonAction resume = Build.Button<MoveCameraOnButtonAction>("resume", r.pauseScreen, new Vector3(0, 0, 10), "resume");
		resume.target = r.guiCamera.gameObject;
		resume.newTransform = r.hudPoint;
		Build.Add<SetClockLockedOnButton>(resume.gameObject).newLock = false;
		// On losing focus the policy is pointed at the pause screen, the same camera that resume
		// moves back.
		r.loseFocus = Build.Obj("lose_focus", r.root.transform, Vector3.zero).AddComponent<SinglePlayerRaceLoseFocusPolicy>();
		r.loseFocus.sourceCamera = r.guiCamera.transform;
		r.loseFocus.newTransform = r.pauseScreen;
		// MenusInRace and Driving run last, once every part of r is set.
		MenusInRace(r);
		Driving(r);
		return r;
	}

	// An AI driver: IntelligentAI steering by two leads along its TrackCache.
	static IntelligentAI AI(string name, Transform parent, float targetSpeedMPH)
	{
		// Two look-ahead points: full steering weight at 14 units ahead and half weight at 28.
		IntelligentAI ai = Build.Obj(name, parent, Vector3.zero).AddComponent<IntelligentAI>();
		ai.leads = new[] { new IntelligentAI.LeadData { steerWeight = 1, distanceAhead = 14 }, new IntelligentAI.LeadData { steerWeight = 0.5f, distanceAhead = 28 } };
		ai.targetSpeedMPH = targetSpeedMPH;
		ai.scaleDistance = new Mathfx.Range(40, 80);
		ai.maxScaleDistance = new Mathfx.Range(60, 120);
		return ai;
	}

	// The main camera with the toggle's four views, and the preview fly-over (two cameras on path followers).
	static void Cameras(RaceParts r)
	{
		r.mainCamera = Build.Obj("main_camera", null, Vector3.zero).AddComponent<Camera>();
		r.mainCamera.gameObject.tag = "MainCamera";
		// The main camera draws every layer except the GUI layer and the Loading layer. << binds
		// tighter than |, so both bits are set before the complement.
		r.mainCamera.cullingMask = ~(1 << Build.GuiLayer | 1 << LayerMask.NameToLayer("Loading"));
		Transform cams = Build.Obj("cameras", r.root.transform, Vector3.zero).transform;
		r.toggleCam = cams.gameObject.AddComponent<ToggleCam>();
		r.toggleCam.source = r.mainCamera;
		// The chosen view is read from the camera key, defaulting to 1.
		r.toggleCam.current = new PlayerPrefsInt { keyname = CameraKey, defaultValue = 1 };
		r.toggleCam.farChase = Chase("far_chase", cams, 12, 4);
		r.toggleCam.chase = Chase("chase", cams, 7, 2.5f);
		r.toggleCam.bonnet = Build.Obj("bonnet", cams, Vector3.zero).AddComponent<BonnetCam>();
		r.toggleCam.bumper = Build.Obj("bumper", cams, Vector3.zero).AddComponent<BumperCam>();
		r.toggleCam.button = Build.Button<BSGUIButton>("camera", r.gui, new Vector3(180, -130, 0), "camera");

		GameObject preview = Build.Obj("preview", null, Vector3.zero);
		PreviewCamera pc = preview.AddComponent<PreviewCamera>();
		pc.cameras = new Camera[2];
		pc.followers = new SmoothedPathFollower[2];
		// Two preview rigs, each a path follower at speed 10 with a camera 4 up and 10 back on its
		// arm. The cameras start disabled and the rigs inactive.
		for (int i = 0; i < 2; i++)
		{
			Transform rig = Build.Obj("rig" + i, preview.transform, Vector3.zero).transform;
			SmoothedPathFollower follow = pc.followers[i] = rig.gameObject.AddComponent<SmoothedPathFollower>();
			follow.speed = 10;
			Transform arm = Build.Obj("arm" + i, rig, Vector3.zero).transform;
			pc.cameras[i] = Build.Obj("preview_camera" + i, arm, new Vector3(0, 4, -10)).AddComponent<Camera>();
			pc.cameras[i].enabled = false;
			// Copies the main camera's mask, so the preview also leaves out the GUI and Loading
			// layers.
			pc.cameras[i].cullingMask = r.mainCamera.cullingMask;
			rig.gameObject.SetActiveRecursively(false);
		}
	}

	static ChaseCamera Chase(string name, Transform parent, float distance, float height)
	{
		ChaseCamera c = Build.Obj(name, parent, Vector3.zero).AddComponent<ChaseCamera>();
		// Target distance rises from the base distance to 1.5 times it over x 10..100. For the
		// chase camera that is 7 to 10.5.
		c.targetDistance = MakeCurve(10, 100, distance, distance * 1.5f, 0, 1);
		c.heightOffset = height;
		return c;
	}

	// The two control schemes (tilt with pedals, on-screen wheel and arrows) under one SyncControllerType.
	static void Controls(RaceParts r)
	{
		r.controls = Build.Obj("controls", r.gui, Vector3.zero);
		SyncControllerType sync = r.controls.AddComponent<SyncControllerType>();
		// Picks between the two schemes listed in controlTypes below, tilt first and screen
		// second.
		sync.scheme = new PlayerPrefsInt { keyname = SchemeKey };
		GameObject tilt = Build.Obj("tilt_controls", r.controls.transform, Vector3.zero);
		r.accelerometer = tilt.AddComponent<AccelerometerControls>();
		r.accelerometer.accelerator = Pad("accelerator", tilt.transform, new Vector3(190, -80, 0));
		r.accelerometer.brake = Pad("brake", tilt.transform, new Vector3(-190, -80, 0));
		r.accelerometer.timer = r.timer;
		r.accelerometer.chaseCamera = r.toggleCam.chase;
		r.accelerometer.sensitivity = new PlayerPrefsFloat { keyname = SensitivityKey, defaultValue = 0.5f };
		r.accelerometer.autoAccelerate = new PlayerPrefsInt { keyname = AutoAccelerateKey };
		// Both schemes are disabled at build; the world builder is handed both.
		r.accelerometer.enabled = false;
		GameObject screen = Build.Obj("screen_controls", r.controls.transform, Vector3.zero);
		r.screenControls = screen.AddComponent<OnScreenControls>();
		r.screenControls.accelerator = Pad("accelerator", screen.transform, new Vector3(190, -80, 0));
		r.screenControls.brake = Pad("brake", screen.transform, new Vector3(-190, -80, 0));
		r.screenControls.left = Pad("left", screen.transform, new Vector3(-190, -130, 0));
		r.screenControls.right = Pad("right", screen.transform, new Vector3(-80, -130, 0));
		r.screenControls.steer = Pad("steer", screen.transform, new Vector3(40, -130, 0));
		// The wheel object shares the steer pad's position.
		r.screenControls.wheel = Build.Obj("wheel", screen.transform, new Vector3(40, -130, 0));
		r.screenControls.timer = r.timer;
		r.screenControls.chaseCamera = r.toggleCam.chase;
		// Screen controls share the tilt scheme's auto-accelerate wrapper object rather than
		// holding a second one.
		r.screenControls.autoAccelerate = r.accelerometer.autoAccelerate;
		r.screenControls.enabled = false;
		sync.controlTypes = new[] { tilt, screen };
	}

	static Clickable Pad(string name, Transform parent, Vector3 position)
	{
		// A 90 by 40 box whose label sits 1 unit toward -z, in front of the box.
		GameObject go = Build.Box(name, parent, position, new Vector3(90, 40, 1));
		Build.Text(name + "_label", go.transform, Vector3.back, name);
		return Build.Add<Clickable>(go);
	}

	static void SinglePlayerRace()
	{
		RaceParts r = RaceHud();
		// The world builder receives the parts it needs from the shared race parts.
		SingleWorldBuilder world = Build.Obj("world", r.root.transform, Vector3.zero).AddComponent<SingleWorldBuilder>();
		world.tracks = TrackSlots;
		world.cars = r.cars;
		world.carContainer = r.carContainer;
		world.carToId = r.carToId;
		world.hud = r.hud;
		world.aiAfterRace = r.aiAfterRace;
		world.toggleCam = r.toggleCam;
		world.accelerometer = r.accelerometer;
		world.screenControls = r.screenControls;
		world.countdown = r.countdown;
		// With no saved name the offline player is called Player.
		world.offlinePlayerName = new PlayerPrefsString { keyname = PlayerNameKey, defaultValue = "Player" };
		SinglePlayerRaceOverMonitor monitor = Build.Obj("race_over", r.root.transform, Vector3.zero).AddComponent<SinglePlayerRaceOverMonitor>();
		monitor.countdown = r.countdown;
		monitor.placedScreen = r.placedScreen;
		monitor.resultsScreen = r.resultsScreen;
		monitor.timeoutScreen = r.timeoutScreen;
		monitor.guiCamera = r.guiCamera;
		monitor.carToId = r.carToId;
		monitor.world = world;
		monitor.placed = r.placed;
		monitor.results = r.results;
		monitor.timeOutClip = Clip("time_out");
		monitor.youPlacedClip = Clip("you_placed");
		// Clips for places 1 to 4. A missing name leaves null in that position.
		monitor.positionClips = new[] { "first", "second", "third", "fourth" }.Select(Clip).ToArray();
		Build.Button<RestartRaceOnButtonAction>("restart", r.resultsScreen, new Vector3(-120, -130, 10), "restart");
		LoadSceneOnButtonAction menu = Build.Button<LoadSceneOnButtonAction>("menu", r.resultsScreen, new Vector3(120, -130, 10), "menu");
		menu.scene = "Menu";
		menu.screen = "fade";
	}

	// The garage's single-player page: track and car swipe menus, laps and AI editors, start and quick play.
	static partial void SinglePlayerPage(Transform page, Transform back)
	{
		SwipeMenu tracks = Swipe("tracks", page, new Vector3(0, 80, 0), Tracks);
		Build.Add<SinglePlayerTrackOnSelection>(tracks.gameObject);
		SwipeMenu cars = Swipe("cars", page, new Vector3(0, 25, 0), CarNames);
		// The car menu's selection handler receives the same slot list as the world builder.
		Build.Add<SinglePlayerCarAndMatchOnSelection>(cars.gameObject).tracks = TrackSlots;
		EditLaps laps = page.gameObject.AddComponent<EditLaps>();
		// One lap count per track slot, all starting at Laps. That makes 2 * Tracks.Length
		// entries.
		laps.lapsForTracks = TrackSlots.Select(t => Laps).ToArray();
		laps.text = Build.Text("laps", page, new Vector3(0, -30, 0), "");
		laps.decrement = Build.Button<BSGUIButton>("laps_down", page, new Vector3(-130, -30, 0), "laps -");
		laps.increment = Build.Button<BSGUIButton>("laps_up", page, new Vector3(130, -30, 0), "laps +");
		EditAIRacers ai = page.gameObject.AddComponent<EditAIRacers>();
		ai.text = Build.Text("ai", page, new Vector3(0, -70, 0), "");
		ai.decrement = Build.Button<BSGUIButton>("ai_down", page, new Vector3(-130, -70, 0), "ai -");
		ai.increment = Build.Button<BSGUIButton>("ai_up", page, new Vector3(130, -70, 0), "ai +");
		ai.timeAttack = Build.Text("time_attack", page, new Vector3(0, -95, 0), "time attack").gameObject;
		ai.timeAttack.active = false;
		Build.Button<StartRaceOnButtonAction>("start", page, new Vector3(-70, -130, 0), "start").trackNames = TrackSlots;
		QuickPlayOnButtonAction quick = Build.Button<QuickPlayOnButtonAction>("quickplay", page, new Vector3(70, -130, 0), "quick play");
		// Quick play only uses the even slot indices, the first slot of each track. With two
		// tracks TrackSlots holds four entries and trackIds is {0, 2}.
		quick.trackIds = Enumerable.Range(0, Tracks.Length).Select(i => 2 * i).ToArray();
		quick.trackNames = TrackSlots;
		// This is the same array object that EditLaps holds, not a copy.
		quick.lapsForTracks = laps.lapsForTracks;
	}

	// A swipe menu: one option a name, side by side on a panner; swipe to cycle, tap to choose.
	static SwipeMenu Swipe(string name, Transform page, Vector3 position, string[] names)
	{
		// A 300 by 40 touch area. The panner sits 1 unit toward -z so the option texts are in
		// front of the box.
		GameObject go = Build.Box(name, page, position, new Vector3(300, 40, 1));
		Build.Add<Clickable>(go);
		Transform panner = Build.Obj(name + "_panner", go.transform, Vector3.back).transform;
		SwipeMenu menu = Build.Add<SwipeMenu>(go);
		menu.panner = panner;
		// Option i sits at x = 400 * i on the panner, so the third option is at 800. The position
		// value matches that offset.
		menu.options = names.Select((n, i) => new SwipeMenu.HOption
		{
			position = 400 * i,
			selectedY = 0,
			vOptions = new[] { Build.Text(n, Build.Obj(name + i, panner, new Vector3(400 * i, 0, 0)).transform, Vector3.zero, n).transform },
		}).ToArray();
		return menu;
	}
}
