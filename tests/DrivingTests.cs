// The player drives (issue 4): tilt and pedal in the race, then the rules: brake to reverse, the tilt's dead zone and
// sensitivity, the options reaching PlayerPrefs, the camera cycle, grass, self-righting, and the early car models.
using UnityEngine;
using Xunit;

/// <summary>
/// Most tests start a race through Race, move the car with Place or phone commands, then check it
/// after simulated time.
/// </summary>
public class DrivingTests
{
	/// <summary>
	/// Null when no active object of type T is loaded.
	/// </summary>
	static T Find<T>() where T : Object
	{
		return (T)Object.FindObjectOfType(typeof(T));
	}

	// The single-player race on oval with `ai` opponents from the garage's start button (of a fresh Menu unless `fresh` is
	// false), run to the green light (`everyFrame` before each frame).
	internal static CarV3 Race(int ai, bool fresh = true, System.Action everyFrame = null)
	{
		// With fresh false the game already started is kept, so PlayerPrefs set after an earlier
		// Game.Start survive; Game.Start deletes them.
		if (fresh)
		{
			Game.Start("Menu");
		}
		SinglePlayerTracker.Instance.TotalAI = ai;
		Phone.Run("tap singleplayer");
		Phone.Run("tap start");
		// At most 900 frames; the null checks come first so PlayerCar and the countdown are read
		// only once the builder exists.
		for (int i = 0; i < 900 && (SingleWorldBuilder.Instance == null || SingleWorldBuilder.Instance.PlayerCar == null || Find<Countdown>().text.Text != "go"); i++)
		{
			if (everyFrame != null)
			{
				everyFrame();
			}
			Host.Frame();
		}
		Assert.Equal("go", Find<Countdown>().text.Text);
		return SingleWorldBuilder.Instance.PlayerCar;
	}

	/// <summary>
	/// DeltaAngle returns the signed change from -180 to 180, so 350 to 10 gives 20; positive means
	/// a turn to the right.
	/// </summary>
	static float Turned(CarV3 car, float seconds)
	{
		float heading = car.transform.eulerAngles.y;
		Host.RunSeconds(seconds);
		return Mathf.DeltaAngle(heading, car.transform.eulerAngles.y);
	}

	[Fact]
	public void TiltTurnsThePlayersCarThatWayAndThePedalSpeedsItUp()
	{
		CarV3 car = Race(0);
		Phone.Run("press accelerator");
		Host.RunSeconds(1);
		float speed = car.SpeedForwards;
		Assert.True(speed > 5);
		Phone.Run("tilt 0.6 -0.8 0");
		Assert.True(Turned(car, 1) > 5);
		Assert.True(car.SpeedForwards > speed);
		Phone.Run("tilt -0.6 -0.8 0");
		Assert.True(Turned(car, 1.5f) < -5);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void BrakeReversesFromStandstillInBothControls(int scheme)
	{
		Game.Start("Menu");
		PlayerPrefs.SetInt(Scenes.SchemeKey, scheme);
		CarV3 car = Race(0, false);
		Assert.True(car.SpeedForwards < 0.01f);
		Phone.Run("press brake");
		Host.Frame();
		// At standstill the brake pedal must act as full reverse throttle, not braking.
		Assert.Equal(-1, car.Acceleration);
		Assert.Equal(0, car.Brake);
		Host.RunSeconds(1);
		Assert.True(car.SpeedForwards < -0.01f);
		Phone.Run("lift");
		Phone.Run("press accelerator");
		Host.Frame();
		// While rolling backwards the accelerator must brake instead.
		Assert.Equal(1, car.Brake);
	}

	[Fact]
	public void TiltHasADeadZoneAndScalesWithSensitivity()
	{
		CarV3 car = Race(0);
		AccelerometerControls tilt = Find<AccelerometerControls>();
		// Steer is read straight after each tilt, so the test depends on this value letting it
		// settle at once.
		tilt.accelerometerSmoothing = 1000;
		Phone.Run("tilt 0.05 -1 0");
		Assert.Equal(0, car.Steer);
		Phone.Run("tilt 0.5 -0.85 0");
		// atan2(0.5, 0.85) is about 30.5 degrees, a fraction of 90 of about 0.339.
		float target = Mathf.Atan2(0.5f, 0.85f) * Mathf.Rad2Deg / 90;
		Assert.Equal(Mathfx.Linstep(target, 0.1f, 1), car.Steer, 3);
		tilt.sensitivity.Value = 1;
		tilt.SyncSensitivity();
		Host.Frame();
		// Sensitivity 1 must scale the tilt by 1.5, about 0.508, before the same dead-zone
		// mapping.
		Assert.Equal(Mathfx.Linstep(target * 1.5f, 0.1f, 1), car.Steer, 3);
	}

	[Fact]
	public void SchemeAndSensitivityReachPlayerPrefsAndTheNextRace()
	{
		Game.Start("Menu");
		foreach (string command in new[] { "tap options", "tap controls_tab", "wait 1", "tap wheel_scheme", "swipe sensitivity 50 0", "wait 0.2" })
		{
			Phone.Run(command);
		}
		Assert.Equal(1, PlayerPrefs.GetInt(Scenes.SchemeKey, 0));
		Assert.Equal(0.75f, PlayerPrefs.GetFloat(Scenes.SensitivityKey, 0), 2);
		Phone.Run("tap options_back");
		// fresh false keeps the saved scheme, so the wheel scheme must show the on-screen controls
		// and hide the first control type.
		Race(0, false);
		Assert.True(Find<OnScreenControls>().gameObject.active);
		Assert.False(Find<SyncControllerType>().controlTypes[0].active);
	}

	[Fact]
	public void CameraButtonCyclesTheViewsAndTheRaceAfterKeepsIt()
	{
		CarV3 car = Race(0);
		ToggleCam cams = Find<ToggleCam>();
		int[] seen = new int[5];
		for (int i = 0; i < 5; i++)
		{
			Phone.Run("tap camera");
			seen[i] = cams.current.Value;
		}
		// The views wrap from 3 to 0, and view 2 is the bonnet camera.
		Assert.Equal(new[] { 2, 3, 0, 1, 2 }, seen);
		Assert.Equal(cams.bonnet.transform.position, Camera.main.transform.position);
		// Restart keeps the prefs, so the next race must open on view 2 again.
		Game.Restart("Menu");
		Race(0, false);
		Assert.Equal(2, Find<ToggleCam>().current.Value);
		Assert.Equal(Find<BonnetCam>().transform.position, Camera.main.transform.position);
	}

	// Puts `car` at rest on the path at `distance`, `across` metres to its right.
	internal static void Place(CarV3 car, float distance, float across)
	{
		SmoothedPath path = TrackData.Instance.path;
		Melrera.Path.DistanceAlongCache cache = new Melrera.Path.DistanceAlongCache();
		// The point one metre ahead gives the direction; up crossed with it is the right-hand
		// vector in Unity's left-handed axes.
		Vector3 at = path.PositionAtDistanceAlong(distance, ref cache), ahead = path.PositionAtDistanceAlong(distance + 1, ref cache);
		car.transform.position = at + Vector3.Cross(Vector3.up, ahead - at).normalized * across;
		car.transform.rotation = Quaternion.LookRotation(ahead - at);
		// The car starts at rest and gets 0.3 s to settle.
		car.body.velocity = car.body.angularVelocity = Vector3.zero;
		Host.RunSeconds(0.3f);
	}

	[Fact]
	public void GrassSlowsACar()
	{
		CarV3 car = Race(0);
		Find<AccelerometerControls>().enabled = false;
		float[] speeds = new float[2];
		for (int i = 0; i < 2; i++)
		{
			// Run 0 is on the path, run 1 twelve metres right on grass, each at full throttle for
			// 1.5 s.
			Place(car, 20, 12 * i);
			Assert.Equal(i == 1, car.OnGrass);
			car.Acceleration = 1;
			Host.RunSeconds(1.5f);
			speeds[i] = car.SpeedForwards;
		}
		Assert.True(speeds[1] < speeds[0] * 0.75f);
	}

	[Fact]
	public void ACarOnItsRoofIsPutBackOnTheTrack()
	{
		CarV3 car = Race(0);
		Place(car, 20, 0);
		car.transform.rotation = Quaternion.AngleAxis(180, car.transform.forward) * car.transform.rotation;
		Host.RunSeconds(1);
		// Still upside down after a second, so the later check sees the self-righting rather than
		// a roll back.
		Assert.True(Vector3.Dot(car.transform.up, Vector3.up) < 0);
		Host.RunSeconds(Find<SelfRightMechanism>().timeUntilSelfRight + 1);
		Assert.True(Vector3.Dot(car.transform.up, Vector3.up) > 0.9f);
		Assert.True(TrackData.Instance[car].distanceAcross < 8);
	}

	static bool Upright(CarV3 car)
	{
		return Vector3.Dot(car.transform.up, Vector3.up) > 0.9f;
	}

	// Both cars are put back in the same step, and again when they overturn before the next step.
	[Fact]
	public void TwoCarsOverturnedAgainRightAfterBeingPutBackArePutBackTogether()
	{
		Race(1);
		CarV3[] cars = System.Linq.Enumerable.ToArray(TrackData.Instance.Cars);
		Place(cars[0], 20, 0);
		Place(cars[1], 40, 0);
		for (int round = 0; round < 2; round++)
		{
			foreach (CarV3 car in cars)
			{
				car.transform.rotation = Quaternion.AngleAxis(180, car.transform.forward) * car.transform.rotation;
			}
			// Frames stop once either car is upright, so the assert needs both righted in that
			// same frame.
			for (int i = 0; i < 150 && !System.Array.Exists(cars, Upright); i++)
			{
				Host.Frame();
			}
			Assert.All(cars, car => Assert.True(Upright(car)));
		}
	}

	[Fact]
	public void APropFallingOnACarSoundsACrash()
	{
		CarV3 car = Race(0);
		Place(car, 20, 0);
		// Up to 60 frames are checked for any AudioHandle playing a clip named crash.
		Build.Box("prop", null, car.transform.position + Vector3.up * 3, Vector3.one).AddComponent<Rigidbody>();
		bool crash = false;
		for (int i = 0; i < 60 && !crash; i++)
		{
			Host.Frame();
			crash = System.Array.Exists(Object.FindObjectsOfType(typeof(AudioHandle)), h => ((AudioHandle)h).audio.isPlaying && ((AudioHandle)h).audio.clip.name == "crash");
		}
		Assert.True(crash);
	}

	[Fact]
	public void ATrackOfTwoDustColoursFillsThePlayersFiveDustSlots()
	{
		// Set every frame once TrackData exists, so the colours are in place before the race
		// starts.
		CarV3 car = Race(0, true, () =>
		{
			if (TrackData.Instance != null)
			{
				TrackData.Instance.dustColours = new[] { Color.red, Color.green };
			}
		});
		Color[] slots = car.GetComponentInChildren<WheelV3PlayerCar>().grassAnimator.colorAnimation;
		// Two colours fill five slots by repeating the last.
		Assert.Equal(new[] { Color.red, Color.green, Color.green, Color.green, Color.green }, slots);
	}

	[Fact]
	public void ThePreviewFlyOverRunsAgainWhenGivenTheCarOnceMore()
	{
		PreviewCamera preview = null;
		// Looked up during the run-up because FindObjectOfType skips inactive objects, and the
		// preview is inactive once the race starts.
		CarV3 car = Race(0, true, () => preview = preview ?? Find<PreviewCamera>());
		Assert.False(preview.gameObject.active);
		preview.Car = car;
		Assert.True(preview.cameras[0].enabled);
		Host.RunSeconds(8);
		Assert.False(preview.gameObject.active || preview.cameras[1].enabled);
	}

	static Melrera.Curve Line(float x1, float y0, float y1)
	{
		return new Melrera.Curve { xAxis = new Mathfx.Range(0, x1), yAxis = new Mathfx.Range(y0, y1), keys = new float[] { 0, 1 } };
	}

	// A car of an earlier model on four wheel colliders (rear ones driving) on a flat ground, under full throttle for 2 s.
	static BaseCar Drive<T>(System.Action<T> tune) where T : BaseCar
	{
		T car = null;
		// car is assigned only when this builder runs inside the Game.Start below, so the throttle
		// must follow that call.
		Host.RegisterScene("test_" + typeof(T).Name, () =>
		{
			Build.Box("ground", null, new Vector3(0, -1, 0), new Vector3(200, 2, 200));
			GameObject go = Build.Obj("car", null, Vector3.zero);
			go.AddComponent<BoxCollider>().size = new Vector3(2, 1, 4);
			go.GetComponent<BoxCollider>().center = new Vector3(0, 0.7f, 0);
			go.AddComponent<Rigidbody>().mass = 1000;
			go.AddComponent<AudioSource>();
			for (int i = 0; i < 4; i++)
			{
				// Wheels 0 and 1 are in front and steer, 2 and 3 behind and drive; even indices
				// are on the left.
				GameObject w = Build.Obj("wheel" + i, go.transform, new Vector3(i % 2 == 0 ? -1 : 1, 0.4f, i < 2 ? 1.4f : -1.4f));
				WheelCollider wc = w.AddComponent<WheelCollider>();
				wc.radius = 0.4f;
				wc.suspensionDistance = 0.2f;
				Wheel wheel = Build.Add<Wheel>(w);
				wheel.drivingWheel = i >= 2;
				wheel.steeringWheel = i < 2;
				wheel.visualisation = Build.Obj("tyre", w.transform, Vector3.zero).transform;
				wheel.smoke = w.AddComponent<ParticleEmitter>();
			}
			car = Build.Add<T>(go);
			// Set by reflection on the runtime type, so every model needs a public centerOfMass
			// field.
			car.GetType().GetField("centerOfMass").SetValue(car, Build.Obj("center_of_mass", go.transform, new Vector3(0, 0.4f, 0)).transform);
			tune(car);
		});
		Game.Start("test_" + typeof(T).Name);
		car.Acceleration = 1;
		Host.RunSeconds(2);
		// Two seconds of full throttle must move the car over a metre along z.
		Assert.True(car.transform.position.z > 1);
		return car;
	}

	[Fact]
	public void TheFirstCarModelMovesUnderThrottle()
	{
		Car car = (Car)Drive<Car>(c =>
		{
			c.turnAngleCurve = Line(100, 22, 10);
			c.torqueRange = new Mathfx.Range(300, 200);
			c.rpmRange = new Mathfx.Range(0, 6000);
			c.targetRpmRange = new Mathfx.Range(1500, 4000);
			c.gearRatios = new float[] { 3, 3, 2, 1.4f, 1 };
		});
		Assert.True(car.SpeedForwards > 2);
		Assert.True(car.Gear >= 1);
	}

	[Fact]
	public void TheSecondCarModelMovesUnderThrottle()
	{
		CarV2 car = (CarV2)Drive<CarV2>(c =>
		{
			c.torqueCurve = Line(100, 2000, 500);
			c.reverseTorqueCurve = Line(20, 800, 0);
			c.steeringCurve = Line(100, 22, 10);
			c.dragCurve = Line(100, 0.05f, 0.2f);
			c.rpmCurve = Line(100, 1000, 6000);
			c.source = c.GetComponent<AudioSource>();
		});
		Assert.True(car.SpeedForwards > 2);
	}
}
