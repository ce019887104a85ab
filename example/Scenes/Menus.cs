// The menu machinery (issue 8) and the menu's sounds (issue 9): the options page, the showroom page, the credits scene.
using System.Collections.Generic;
using UnityEngine;
using Melrera;

public static partial class Scenes
{
	/// <summary>
	/// This order sets the slider rows and their keys: y = 80 - 45 * i puts master at 80, effects
	/// 35, engine -10 and music -55, and each writes category_volume, the key AudioManager's pool
	/// reads.
	/// </summary>
	static readonly string[] Volumes = { "master", "effects", "engine", "music" };
	static partial void ControlsTab(Transform page);

	static partial void RegisterMenus()
	{
		Host.RegisterScene("credits", Credits);
	}

	static Material Paint(Color c)
	{
		return new Material { color = c };
	}

	/// <summary>
	/// Reuses the object's Animation if it has one, registers the clip on it and returns a new
	/// PlayAnimation aimed at that clip; calling it twice on one object, as Credits does, leaves
	/// two PlayAnimation components there.
	/// </summary>
	static PlayAnimation Animated(GameObject go, string clip, float length)
	{
		(go.animation ?? go.AddComponent<Animation>()).AddClip(clip, length);
		PlayAnimation play = go.AddComponent<PlayAnimation>();
		play.target = go;
		play.animationName = clip;
		return play;
	}

	// Sets the event an action script answers, as the editor did (its default, clicked, is never raised).
	static T On<T>(T action, ClickedEvent type) where T : MonoBehaviour
	{
		// Reflection sets a public field named action; a type without one makes GetField return
		// null and this line throw. The action is returned so callers can chain their own field
		// sets.
		action.GetType().GetField("action").SetValue(action, type);
		return action;
	}

	// Tabs by the TransitionManager: sound (a Page with Faders), controls (a Page with Movers; the scheme re-syncs once in).
	static partial void OptionsPage(Transform page, Transform back)
	{
		Transform sound = Build.Obj("sound", page, Vector3.zero).transform;
		for (int i = 0; i < Volumes.Length; i++)
		{
			VolumeSlider(sound, Volumes[i], 80 - 45 * i);
		}
		Transform controls = Build.Obj("controls", page, Vector3.zero).transform;
		ControlsTab(controls);
		// Sound is built first and the controls tab second, so pages[0] is sound and pages[1] is
		// controls; the tab buttons and the re-sync below depend on that order.
		TransitionManager transition = page.gameObject.AddComponent<TransitionManager>();
		transition.pages = new[] { TabPage(sound, true), TabPage(controls, false) };
		transition.current = transition.pages[0];
		// The controls tab starts inactive because sound is the current page.
		controls.gameObject.SetActiveRecursively(false);
		// Passing true includes inactive children, which matters because controls was just
		// deactivated. Each scheme re-syncs when the controls page finishes moving in, and each
		// closure captures its own loop variable.
		foreach (SyncControllerType scheme in controls.GetComponentsInChildren<SyncControllerType>(true))
		{
			transition.pages[1].moveIn.OnMoveFinished += m => scheme.Sync();
		}
		for (int i = 0; i < 2; i++)
		{
			// Tab buttons sit at x = -40 and 70 on the y = 130 row. Their destination is the
			// Page's name, which is its GameObject's name: sound or controls.
			TransitionOnButtonAction tab = Build.Button<TransitionOnButtonAction>(transition.pages[i].name + "_tab", page, new Vector3(-40 + 110 * i, 130, 0), transition.pages[i].name);
			tab.transition = transition;
			tab.destination = transition.pages[i].name;
		}
	}

	static Page TabPage(Transform t, bool fade)
	{
		Page page = t.gameObject.AddComponent<Page>();
		page.toEnable = new List<GameObject>();
		page.Reset();
		if (fade)
		{
			FadeMultipleObjectsRecursive alpha = t.gameObject.AddComponent<FadeMultipleObjectsRecursive>();
			Fader[] f = { t.gameObject.AddComponent<Fader>(), t.gameObject.AddComponent<Fader>() };
			// Both faders drive one FadeMultipleObjectsRecursive. Only the moving-in fader is set
			// to alpha 1; the moving-out one keeps Fader's own alpha.
			f[0].fade = f[1].fade = alpha;
			f[0].alpha = 1;
			page.moveIn = f[0];
			page.moveOut = f[1];
		}
		else
		{
			page.moveIn = Build.Add<Mover>(t.gameObject);
			page.moveOut = t.gameObject.AddComponent<Mover>();
			// The moving-out target is one screen height below, read from Screen.height when the
			// page is built, not when it moves.
			page.moveOut.target = new Vector3(0, -Screen.height, 0);
		}
		// Both transitions on every tab page take half a second.
		page.moveIn.time = page.moveOut.time = 0.5f;
		return page;
	}

	// A slider writing its category's PlayerPrefsFloat, which the pool reads (no script writes it).
	static void VolumeSlider(Transform page, string category, float y)
	{
		PlayerPrefsFloat volume = new PlayerPrefsFloat { keyname = category + "_volume", defaultValue = 1f };
		TextMesh label = Build.Text(category + "_label", page, new Vector3(-150, y, 0), "");
		// The knob box is made at the page origin; the start and end points at x = -60 and 160 on
		// the row set the slider's track.
		GameObject knob = Build.Box(category + "_volume", page, Vector3.zero, new Vector3(20, 30, 1));
		Build.Add<Clickable>(knob);
		BSGUIStraightSlider slider = Build.Add<BSGUIStraightSlider>(knob);
		slider.start = Build.Obj(category + "_min", page, new Vector3(-60, y, 0)).transform;
		slider.end = Build.Obj(category + "_max", page, new Vector3(160, y, 0)).transform;
		// The knob starts at the stored value, so a key not yet written shows its default of 1,
		// full.
		slider.percentageAlong = volume.Value;
		BSGUIStraightSlider.ChangedHandler show = (s, old, now) =>
		{
			volume.Value = now;
			label.text = category + " " + Mathf.RoundToInt(now * 100) + "%";
		};
		slider.changed += show;
		// The label is filled here once because the handler runs only on a change; a stored 0.75
		// shows as "music 75%".
		label.text = category + " " + Mathf.RoundToInt(volume.Value * 100) + "%";
	}

	// What the Menu holds beside its pages: the showroom (a second main page), the music, a hint, click sounds.
	static partial void MenuExtras(Transform gui, Transform main, Camera cam)
	{
		cam.tag = "MainCamera";
		NextPageOnButtonAction more = Build.Button<NextPageOnButtonAction>("more", main, new Vector3(180, -130, 0), "more");
		// The showroom is built before more's fields are set because its back button needs more's
		// GameObject to hide and show it.
		Showroom(gui, cam.transform, more.gameObject);
		more.target = cam.transform;
		// With direction -1 and offset PageWidth, the camera moves one page left, to the showroom
		// at -PageWidth. The more button hides itself on page -1, and the showroom's back button
		// lists the same hideable.
		more.direction = -1;
		more.offset = PageWidth;
		more.hideables = new[] { new NextPageOnButtonAction.Hideable { target = more.gameObject, hideOnPage = -1 } };

		GameObject hint = Build.Box("hint", main, new Vector3(-60, -142, 0), new Vector3(240, 16, 1));
		Build.Text("hint_text", hint.transform, Vector3.back, "tap to dismiss");
		Build.Add<Clickable>(hint);
		On(Build.Add<DestroyOnAction>(hint), ClickedEvent.released).objects = new[] { hint };
		// The hint shows only while PlayerPrefs has no master_volume key, which is the key the
		// master volume slider writes.
		SyncActivationWithPlayerPrefsHasKey firstRun = main.gameObject.AddComponent<SyncActivationWithPlayerPrefsHasKey>();
		firstRun.targets = new[] { hint };
		firstRun.keyExists = false;
		firstRun.key = "master_volume";

		// This text is activated only when the previous scene was credits.
		Build.Add<ActivateAfterScene>(Build.Text("welcome_back", main, new Vector3(0, 95, 0), "thanks for watching").gameObject).previousSceneName = "credits";

		GameObject music = Build.Obj("menu_music", null, Vector3.zero);
		music.tag = "track_music";
		music.AddComponent<LoopWhileActive>().clip = Clips["menu_music"];
		// The music object becomes a prefab template, and the spawner under the GUI makes the live
		// copy from it.
		Build.Obj("music_spawner", gui, Vector3.zero).AddComponent<SpawnUniqueTaggedObject>().prefab = Host.Prefab(music);

		// Runs last so it finds the buttons on every page and in the showroom.
		ClickSounds(gui);
	}

	// A click through the pool on every button (unless it plays its own one-shot), a click on every swipe menu's choice.
	static void ClickSounds(Transform root)
	{
		// Passing true includes inactive objects, so buttons on pages that start hidden, such as
		// the controls tab, still get a click.
		foreach (BSGUIButton b in root.GetComponentsInChildren<BSGUIButton>(true))
		{
			// Buttons that already play their own one-shot, like the showroom's lights toggle, are
			// skipped and keep only their own sound.
			if (b.GetComponent<PlayOneShotOnButton>() == null)
			{
				Build.Add<OneShotOnButtonAction>(b.gameObject).clip = Clips["click"];
			}
		}
		foreach (SwipeMenu m in root.GetComponentsInChildren<SwipeMenu>(true))
		{
			Build.Add<OneShotOnSelection>(m.gameObject).clip = Clips["click"];
		}
	}

	// The second main page: a car on a turntable, its lights, an info panel and the way to the credits.
	static Transform Showroom(Transform gui, Transform cam, GameObject more)
	{
		Transform room = Build.Obj("showroom_page", gui, new Vector3(-PageWidth, 0, 0)).transform;
		Build.Add<TargetResolution>(room.gameObject);
		NextPageOnButtonAction back = Build.Button<NextPageOnButtonAction>("showroom_back", room, new Vector3(-180, 130, 0), "back");
		back.target = cam;
		back.offset = PageWidth;
		back.hideables = new[] { new NextPageOnButtonAction.Hideable { target = more, hideOnPage = -1 } };
		Build.Text("showroom_title", room, new Vector3(0, 130, 0), "showroom").gameObject.AddComponent<RepositionHorizontally>();

		GameObject car = Build.Box("showcar", room, new Vector3(0, 40, 0), new Vector3(120, 40, 1));
		// The car turns 30 degrees per second about y, one full turn every 12 seconds.
		car.AddComponent<SpinToWin>().rotationPerSecond = new Vector3(0, 30, 0);
		car.AddComponent<SetColourOnStart>().colour = Color.red;
		car.AddComponent<UniformScale>();
		PlayAnimation bounce = Animated(car, "bounce", 0.5f);
		Build.Add<Clickable>(car);
		// Pressing the car plays its 0.5 s bounce clip.
		On(Build.Add<AnimateOnAction>(car), ClickedEvent.pressed).objects = new[] { bounce };
		for (int i = 0; i < 2; i++)
		{
			// Two wheel objects are placed at x = 40 and -40, 20 below the car's centre.
			Build.Obj("wheel" + i, car.transform, new Vector3(40 - 80 * i, -20, 0)).AddComponent<MenuWheelSpin>();
		}
		GameObject lights = Build.Obj("headlights", car.transform, new Vector3(65, 0, 0));
		lights.AddComponent<MeshRenderer>().material = Paint(Color.yellow);
		lights.AddComponent<SetRenderQueue>().queues = new[] { 3100 };
		// The headlights start off; the lights toggle and the room's AutoActivateDeactivate entry
		// with m_active true are the ways they get turned on.
		lights.active = false;
		GameObject beacon = Build.Obj("beacon", car.transform, new Vector3(0, 25, 0));
		beacon.AddComponent<MeshRenderer>().material = Paint(Color.red);
		// The beacon's sequence lists red then blue, each for 0.5 s.
		beacon.AddComponent<SwitchMaterialSequence>().materials = new[]
		{
			new SwitchMaterialSequence.MaterialAndTime { duration = 0.5f, materialToSwitchTo = Paint(Color.red) },
			new SwitchMaterialSequence.MaterialAndTime { duration = 0.5f, materialToSwitchTo = Paint(Color.blue) },
		};
		Build.Obj("spotlight", room, new Vector3(0, 100, 0)).AddComponent<Rotator>().targetEuler = new Vector3(0, 0, 90);
		GameObject floor = Build.Obj("floor", room, new Vector3(0, 5, 0));
		floor.AddComponent<MeshRenderer>().material = Paint(Color.grey);
		floor.AddComponent<NonUniformScale>().axisScale = new Vector2(1, 0);

		ToggleActiveOnButtonAction toggle = On(Build.Button<ToggleActiveOnButtonAction>("lights", room, new Vector3(-150, -60, 0), ""), ClickedEvent.released);
		Toggleable state = toggle.gameObject.AddComponent<Toggleable>();
		state.activeObject = Build.Text("lights_on", toggle.transform, Vector3.back, "lights on").gameObject;
		state.deactiveObject = Build.Text("lights_off", toggle.transform, Vector3.back, "lights off").gameObject;
		// The list holds the lights and both labels, so one release flips the lights and which
		// label shows together.
		toggle.objects = new[] { lights, state.activeObject, state.deactiveObject };
		// AddComponent returns the AudioSource, whose gameObject is the toggle itself, so the
		// horn, its source and the button share one object.
		PlayOneShot horn = Build.Add<PlayOneShot>(toggle.gameObject.AddComponent<AudioSource>().gameObject);
		horn.clip = Clips["click"];
		// On press, the horn plays the click clip; ClickSounds skips this button because it
		// carries PlayOneShotOnButton.
		On(Build.Add<PlayOneShotOnButton>(toggle.gameObject), ClickedEvent.pressed).objects = new[] { horn };

		GameObject info = Build.Box("info_panel", room, new Vector3(0, -110, 0), new Vector3(300, 50, 1));
		Build.Text("info_text", info.transform, new Vector3(-80, 10, -1), "top speed");
		GameObject bar = Build.Box("speed_bar", info.transform, new Vector3(40, 10, -1), new Vector3(160, 10, 1));
		info.AddComponent<BSGUIProgressBar>().bar = bar;
		info.GetComponent<BSGUIProgressBar>().Progress = 0.8f;
		Build.Add<Clickable>(info);
		// Releasing on the panel deactivates it and its children; the panel going inactive then
		// plays the car's bounce through PlayAnimationOnDisable.
		ActivateOnAction close = On(Build.Add<ActivateOnAction>(info), ClickedEvent.released);
		close.objects = new[] { info };
		close.recursive = true;
		close.activate = false;
		info.AddComponent<PlayAnimationOnDisable>().player = bounce;
		GameObject sparkle = Build.Obj("sparkle", null, Vector3.zero);
		Build.Add<AnimateOnEnable>(Animated(sparkle, "sparkle", 0.5f).gameObject);
		// The sparkle object is a prefab template that animates when enabled; the sparkler spawns
		// a copy each time the info panel is enabled.
		Build.Obj("sparkler", info.transform, new Vector3(120, 0, -1)).AddComponent<SpawnOnEnable>().prefab = Host.Prefab(sparkle);
		ActivateOnButtonAction open = On(Build.Button<ActivateOnButtonAction>("info", room, new Vector3(0, -60, 0), "info"), ClickedEvent.released);
		open.objects = new[] { info };
		open.recursive = true;
		// The panel starts hidden, and the info button reactivates it with its children.
		info.SetActiveRecursively(false);
		room.gameObject.AddComponent<AutoActivateDeactivate>().m_objects = new[] { new AutoActivateDeactivate.ObjectActivatable { m_object = lights, m_active = true } };

		LoadSceneOnButtonAction credits = Build.Button<LoadSceneOnButtonAction>("credits", room, new Vector3(150, -60, 0), "credits");
		credits.scene = "credits";
		// black is one of the screens LoadingManager creates.
		credits.screen = "black";
		return room;
	}

	// The credits: a roll on animation layers, tapped for a fanfare that ducks the music; a Simple GUI replay; two ways back.
	static void Credits()
	{
		GameObject gui = Build.Obj("gui", null, Vector3.zero);
		gui.layer = Build.GuiLayer;
		Build.GuiCamera("gui_camera", gui.transform, new Vector3(0, 0, -10), gui.layer, 1);
		GameObject roll = Build.Box("credits_roll", gui.transform, new Vector3(0, 60, 0), new Vector3(300, 40, 1));
		Build.Text("credits_text", roll.transform, Vector3.back, "RACER by Melrera");
		// The 5 s roll runs on layer 0 with StopSameLayer, and the 1 s glow is blended additively
		// on layer 1 above it.
		Animated(roll, "roll", 5f).playMode = PlayMode.StopSameLayer;
		Build.Add<AnimateOnEnable>(roll);
		AnimationLayers layers = roll.AddComponent<AnimationLayers>();
		layers.animations.Add(new AnimationLayers.Data { name = "roll", layer = 0 });
		layers.animations.Add(new AnimationLayers.Data { name = "glow", layer = 1, mode = AnimationBlendMode.Additive, player = Animated(roll, "glow", 1f) });
		GameObject music = Build.Obj("credits_music", gui.transform, Vector3.zero);
		music.tag = "track_music";
		music.AddComponent<LoopWhileActive>().clip = Clips["menu_music"];
		GameObject fanfare = Build.Obj("fanfare", gui.transform, Vector3.zero);
		fanfare.AddComponent<OneShot>().clip = Clips["you_placed"];
		Build.Add<MuteLoopWhileOneShotIsPlaying>(fanfare);
		// The fanfare starts inactive, and tapping the roll toggles it. Its OneShot plays
		// you_placed, and MuteLoopWhileOneShotIsPlaying quiets the music loop meanwhile.
		fanfare.active = false;
		Build.Add<Clickable>(roll);
		On(Build.Add<ToggleActiveOnAction>(roll), ClickedEvent.released).objects = new[] { fanfare };
		On(Build.Button<SwitchSceneOnButtonAction>("credits_back", gui.transform, new Vector3(-180, 130, 0), "back"), ClickedEvent.released).scene = "Menu";
		GameObject logo = Build.Box("credits_logo", gui.transform, new Vector3(0, -60, 0), new Vector3(200, 40, 1));
		Build.Text("credits_logo_text", logo.transform, Vector3.back, "tap for the menu");
		Build.Add<Clickable>(logo);
		// The back button and the logo both switch to Menu.
		On(Build.Add<SwitchSceneOnAction>(logo), ClickedEvent.released).scene = "Menu";
		// ClickSounds runs before the Simple GUI part exists; the replay button there is an
		// SGUIButton, not a BSGUIButton, so it would get no click anyway.
		ClickSounds(gui.transform);
		GameObject sgui = Build.Obj("credits_sgui", null, Vector3.zero);
		// The target resolution is the current screen size, so the replay button's position of
		// (400, 290) and its 120 by 30 scale are in those screen units.
		sgui.AddComponent<SGUIRoot>().targetResolution = new Vector2(Screen.width, Screen.height);
		GameObject replay = Build.Obj("replay", sgui.transform, new Vector3(400, 290, 0));
		replay.transform.localScale = new Vector3(120, 30, 1);
		replay.AddComponent<SGUIButton>().text = "replay";
		replay.AddComponent<MeshRenderer>().material = Paint(Color.white);
		// MaterialSwitcher holds white then green for SwitchMaterialOnButton to switch between.
		replay.AddComponent<MaterialSwitcher>().materials = new[] { Paint(Color.white), Paint(Color.green) };
		Build.Add<SwitchMaterialOnButton>(replay);
		PlayAnimation again = replay.AddComponent<PlayAnimation>();
		again.target = roll;
		again.animationName = "roll";
		// Pressing replay plays the roll clip on the credits roll again.
		Build.Add<PlayAnimationOnButton>(replay);
	}

	// In a race: pause (unless built) with its label hidden at first, quit, chase-view badge, ducked music, clicks, cars awake.
	static void MenusInRace(RaceParts r)
	{
		Transform pause = r.gui.FindChild("pause");
		// A pause button is built only when the race GUI has none named pause.
		if (pause == null)
		{
			// One press of the new button locks the clock and moves the GUI camera to the pause
			// screen.
			SetClockLockedOnButton lockOn = Build.Button<SetClockLockedOnButton>("pause", r.gui, new Vector3(200, 90, 0), "pause");
			lockOn.newLock = true;
			MoveCameraOnButtonAction show = Build.Add<MoveCameraOnButtonAction>(lockOn.gameObject);
			show.target = r.guiCamera.gameObject;
			show.newTransform = r.pauseScreen;
			pause = lockOn.transform;
		}
		// Whichever pause button is used needs a child named pause_label; without one FindChild
		// returns null and this line throws.
		pause.FindChild("pause_label").gameObject.AddComponent<HidePauseAtStartOfRace>();
		GameObject views = Build.Obj("views", r.gui, Vector3.zero);
		SyncActivationWithPlayerPrefsInt chase = views.AddComponent<SyncActivationWithPlayerPrefsInt>();
		chase.key = CameraKey;
		// The chase view badge's activation follows the int stored under CameraKey.
		chase.targets = new[] { Build.Text("chase_view", views.transform, new Vector3(-200, 100, 0), "chase view").gameObject };
		LoadSceneOnButtonAction quit = Build.Button<LoadSceneOnButtonAction>("quit", r.pauseScreen, new Vector3(0, -130, 10), "quit");
		quit.scene = "Menu";
		quit.screen = "fade";
		// Quitting also sets the clock lock back to false, undoing the lock set by the pause
		// press.
		Build.Add<SetClockLockedOnButton>(quit.gameObject).newLock = false;
		GameObject music = Build.Obj("race_music", r.root.transform, Vector3.zero);
		music.tag = "track_music";
		music.AddComponent<LoopWhileActive>().clip = Clips["menu_music"];
		OneShot timeOut = Build.Add<OneShot>(r.timeoutScreen.gameObject);
		timeOut.clip = Clips["time_out"];
		// The timeout sound is added disabled.
		timeOut.enabled = false;
		Build.Add<MuteLoopWhileOneShotIsPlaying>(r.timeoutScreen.gameObject);
		foreach (GameObject car in r.cars)
		{
			car.AddComponent<StayAwake>();
			// Every car gets StayAwake and a screech angle range of 5 to 12.
			car.GetComponent<CarV3>().screachAngleRange = new Mathfx.Range(5, 12);
		}
		// Runs after the pause and quit buttons exist so they get clicks too.
		ClickSounds(r.gui);
	}

	// A chequered flag over the start line that waves as a car drives through it.
	static void FinishFlag(Transform track, SmoothedPath path)
	{
		GameObject flag = Build.Obj("flag", track, Vector3.zero);
		// The flag sits 2 units above the path's first control point and takes that point's
		// rotation.
		flag.transform.position = path.controlPoints[0].position + Vector3.up * 2;
		flag.transform.rotation = path.controlPoints[0].rotation;
		BoxCollider box = flag.AddComponent<BoxCollider>();
		box.size = new Vector3(16, 3, 1);
		// A trigger box 16 wide, 3 high and 1 deep lets cars pass through, and entering it plays
		// the 1 s wave.
		box.isTrigger = true;
		Build.Add<AnimateOnTriggerEnter>(Animated(flag, "wave", 1f).gameObject);
	}
}
