// The career (issue 5): the Menu's career page, new_game, load_game, career_lobby, the trophy screens and career_race.
using UnityEngine;
using System.Linq;
using Melrera;

public static partial class Scenes
{
	/// <summary>
	/// This order gives both the trophy scene names and the order of the option texts in each
	/// trophy row.
	/// </summary>
	static readonly string[] Medals = { "gold", "silver", "bronze" };

	static partial void RegisterCareer()
	{
		Host.RegisterScene("new_game", NewGame);
		Host.RegisterScene("load_game", LoadGame);
		Host.RegisterScene("career_lobby", CareerLobby);
		Host.RegisterScene("career_race", CareerRace);
		// Registers four trophy scenes: gold, silver, bronze and none.
		foreach (string medal in Medals.Concat(new[] { "none" }))
		{
			// foreach gives a fresh medal variable each pass, so each lambda builds its own
			// medal's scene.
			Host.RegisterScene("trophy_" + medal, () => Trophy(medal));
		}
	}

	// New game when a slot is free, load game when a profile is valid.
	static partial void CareerPage(Transform page, Transform back)
	{
		GameObject create = CareerLoad("new_game", page, new Vector3(0, 40, 0), "new game", "new_game");
		GameObject load = CareerLoad("load_game", page, new Vector3(0, 0, 0), "load game", "load_game");
		// Each Sync script gets its button as its only object, with recursive set so the button's
		// label follows.
		SyncWithhasFreeSlots free = Build.Add<SyncWithhasFreeSlots>(Build.Obj("career_free", page, Vector3.zero));
		free.objects = new[] { create };
		free.recursive = true;
		SyncWithHasActiveProfile valid = Build.Add<SyncWithHasActiveProfile>(Build.Obj("career_valid", page, Vector3.zero));
		valid.objects = new[] { load };
		valid.recursive = true;
	}

	static GameObject CareerLoad(string name, Transform parent, Vector3 position, string label, string scene)
	{
		// Build.Add finds the BSGUIButton already added by Button, so no second one is created; it
		// only calls Reset on it again.
		GameObject go = Build.Button<BSGUIButton>(name, parent, position, label).gameObject;
		Build.Add<LoadSceneOnButtonAction>(go).scene = scene;
		return go;
	}

	// A scene's GUI root (GUI layer) with its camera, title and a font pool for its CustomFonts (their text is what the screen prints).
	static Transform CareerGui(string title, out FontPool pool)
	{
		// Set before any child is made, so every object built under it through Build.Obj inherits
		// the GUI layer its camera shows.
		GameObject gui = Build.Obj("gui", null, Vector3.zero);
		gui.layer = Build.GuiLayer;
		Build.GuiCamera("gui_camera", null, new Vector3(0, 0, -10), gui.layer, 1);
		Build.Text("title", gui.transform, new Vector3(0, 135, 0), title);
		pool = Build.Obj("font", gui.transform, Vector3.zero).AddComponent<FontPool>();
		pool.prefabs = new GameObject[0];
		return gui.transform;
	}

	// One inactive text per name: what a Sync... script switches on.
	static GameObject[] CareerOptions(string prefix, Transform parent, Vector3 position, string label, string[] names)
	{
		// ToArray creates every text now rather than lazily. For example, prefix "car" with label
		// "car: " gives car0 holding "car: " plus the first name, inactive.
		return names.Select((n, i) =>
		{
			GameObject go = Build.Text(prefix + i, parent, position, label + n).gameObject;
			go.active = false;
			return go;
		}).ToArray();
	}

	// The name field (tap, type) and the create button, shown while a slot is free.
	static void NewGame()
	{
		FontPool pool;
		Transform gui = CareerGui("new career", out pool);
		EnterDefaultname enter = Build.Button<EnterDefaultname>("name", gui, new Vector3(0, 60, 0), "name:");
		enter.button = enter.GetComponent<BSGUIButton>();
		// The name text sits at z -1, nearer the camera at z -10 than the button.
		enter.text = FontText("name_text", enter.transform, new Vector3(0, -20, -1), "", pool);
		SyncDefaultName name = Build.Add<SyncDefaultName>(enter.text.gameObject);
		// The default name is read from the same PlayerPrefs key the name field uses, falling back
		// to "player".
		name.defaultName = new PlayerPrefsString { keyname = enter.keyname, defaultValue = "player" };
		name.text = enter.text;
		NewProfileOnButtonAction create = Build.Button<NewProfileOnButtonAction>("create", gui, new Vector3(0, 0, 0), "create");
		create.text = enter.text;
		Build.Add<LoadSceneOnButtonAction>(create.gameObject).scene = "career_lobby";
		GameObject full = Build.Text("full", gui, new Vector3(0, -40, 0), "all three slots are taken").gameObject;
		// Two syncs: when hasSlots is true the create button shows, and when it is false the
		// "full" text shows.
		foreach (bool slots in new[] { true, false })
		{
			SyncWithhasFreeSlots sync = Build.Add<SyncWithhasFreeSlots>(Build.Obj("free_" + slots, gui, Vector3.zero));
			sync.objects = new[] { slots ? create.gameObject : full };
			sync.recursive = true;
			sync.hasSlots = slots;
		}
		CareerLoad("back", gui, new Vector3(-180, 130, 0), "back", "Menu");
	}

	// A row per profile slot: its name (loads it into the lobby) and its erase button.
	static void LoadGame()
	{
		FontPool pool;
		Transform gui = CareerGui("load career", out pool);
		// One row per profile slot, 50 apart from y 70, so slots 0, 1 and 2 sit at 70, 20 and -30.
		// CareerManager.Instance must already exist when the scene is built.
		for (int i = 0; i < CareerManager.Instance.profileStorage.Length; i++)
		{
			Transform row = Build.Obj("row" + i, gui, new Vector3(0, 70 - 50 * i, 0)).transform;
			SetActiveOnbuttonAction slot = Build.Button<SetActiveOnbuttonAction>("slot" + i, row, new Vector3(-40, 0, 0), "load");
			slot.index = i;
			Build.Add<LoadSceneOnButtonAction>(slot.gameObject).scene = "career_lobby";
			EraseOnButtonAction erase = Build.Button<EraseOnButtonAction>("erase" + i, row, new Vector3(110, 0, 0), "erase");
			erase.index = i;
			CustomFont name = FontText("slot" + i + "_name", slot.transform, new Vector3(0, -20, -1), "", pool);
			// The sync gets the row's index, both buttons and the name text, under its field names
			// as they stand.
			SyncProfileWithCareer sync = Build.Add<SyncProfileWithCareer>(row.gameObject);
			sync.index = i;
			sync.button = slot.gameObject;
			sync.delateButton = erase.gameObject;
			sync.text = name;
		}
		CareerLoad("back", gui, new Vector3(-180, 130, 0), "back", "Menu");
	}

	// The active profile's name, season car, next track and leaderboard (three rows a page), and the race button.
	static void CareerLobby()
	{
		FontPool pool;
		Transform gui = CareerGui("career", out pool);
		Build.Add<SyncActiveCareerName>(gui.gameObject).text = FontText("career_name", gui, new Vector3(-200, 100, 0), "", pool);
		Build.Add<SyncCarWithActiveCareer>(gui.gameObject).options = CareerOptions("car", gui, new Vector3(-200, 70, 0), "car: ", CarNames);
		Build.Add<SyncTrackWithActiveCareer>(gui.gameObject).options = CareerOptions("track", gui, new Vector3(-200, 40, 0), "next: ", Tracks);
		LobbyLeaderBoard board = Build.Add<LobbyLeaderBoard>(Build.Obj("leaderboard", gui, new Vector3(0, 100, 0)));
		board.resultsPerPage = 3;
		board.columnSeparationMarker = Build.Obj("column", board.transform, new Vector3(140, 0, 0)).transform;
		// Rows are placed at y = -25 × (i % 3), so rows 0, 3 and 6 share a spot. The board pages
		// three at a time, and every row starts inactive.
		board.rows = Enumerable.Range(0, 1 + CareerAI).Select(i => new LobbyLeaderBoard.Row
		{
			alias = Build.Text("rank" + i, board.transform, new Vector3(0, -25 * (i % 3), 0), ""),
			score = Build.Text("points" + i, board.transform, new Vector3(160, -25 * (i % 3), 0), ""),
		}).ToList();
		board.rows.ForEach(r => r.alias.gameObject.active = r.score.gameObject.active = false);
		board.up = Build.Button<BSGUIButton>("up", board.transform, new Vector3(220, 0, 0), "up");
		// Scaling x by 0.4 narrows the 100-wide button box to 40.
		board.up.transform.localScale = new Vector3(0.4f, 1, 1);
		board.down = Build.Button<BSGUIButton>("down", board.transform, new Vector3(220, -50, 0), "down");
		board.down.transform.localScale = new Vector3(0.4f, 1, 1);
		Build.Button<StartCareerRaceOnButton>("race", gui, new Vector3(0, -100, 0), "race").trackNames = Tracks;
		CareerLoad("menu", gui, new Vector3(-180, 130, 0), "menu", "Menu");
	}

	// A season's end: the medal of each race of each season, the next season's car, and continue.
	static void Trophy(string medal)
	{
		// The font pool is discarded, since these rows use plain text meshes.
		Transform gui = CareerGui(medal == "none" ? "season over" : medal + " trophy", out _);
		CareerManager.SeasonData[] seasons = CareerManager.Instance.seasons;
		for (int s = 0; s < seasons.Length; s++)
		{
			for (int r = 0; r < seasons[s].tracks.Length; r++)
			{
				// Rows are placed at y = 90 - 25 × (2s + r). For example, season 1 race 2 sits at
				// 65 and season 2 race 1 at 40.
				Transform row = Build.Obj("season" + (s + 1) + "_race" + (r + 1), gui, new Vector3(-100, 90 - 25 * (2 * s + r), 0)).transform;
				Build.Text(row.name + "_label", row, Vector3.zero, "season " + (s + 1) + " race " + (r + 1));
				SyncTrophyWithRaceResult sync = Build.Add<SyncTrophyWithRaceResult>(row.gameObject);
				sync.season = s;
				sync.race = r;
				sync.options = CareerOptions(row.name + "_", row, new Vector3(160, 0, 0), "", Medals);
			}
		}
		if (medal != "none")
		{
			SyncCarWithSeason car = Build.Add<SyncCarWithSeason>(Build.Obj("new_car", gui, Vector3.zero));
			// The new car shown is the one for the last season's index.
			car.season = seasons.Length - 1;
			car.options = CareerOptions("car", gui, new Vector3(0, -60, 0), "new car: ", CarNames);
		}
		Build.Button<LeaveTrophyScreenOnButton>("continue", gui, new Vector3(0, -110, 0), "continue");
	}

	// The race's parts with the season's world; results, this race's points and the running leaderboard side by side.
	static void CareerRace()
	{
		RaceParts r = RaceHud();
		CareerMarkers(r);
		// The world builder is wired to the race parts from RaceHud.
		CareerWorldBuilder world = Build.Obj("world", r.root.transform, Vector3.zero).AddComponent<CareerWorldBuilder>();
		world.tracks = Tracks;
		world.cars = r.cars;
		world.carContainer = r.carContainer;
		world.carToId = r.carToId;
		world.hud = r.hud;
		world.aiAfterRace = r.aiAfterRace;
		world.toggleCam = r.toggleCam;
		world.accelerometer = r.accelerometer;
		world.screenControls = r.screenControls;
		world.countdown = r.countdown;
		// The race-over monitor shares the same screens, camera, car-id map and world.
		CareerRaceOverMonitor monitor = Build.Obj("race_over", r.root.transform, Vector3.zero).AddComponent<CareerRaceOverMonitor>();
		monitor.countdown = r.countdown;
		monitor.placedScreen = r.placedScreen;
		monitor.resultsScreen = r.resultsScreen;
		monitor.timeoutScreen = r.timeoutScreen;
		monitor.guiCamera = r.guiCamera;
		monitor.carToId = r.carToId;
		monitor.world = world;
		monitor.placed = r.placed;
		monitor.results = r.results;
		// Two more result tables on the results screen: this race's points with names at x 10, and
		// the running total with names at x 110.
		monitor.points = CareerTable(r, "race_", 10);
		monitor.leaderboard = CareerTable(r, "total_", 110);
		// Shifts only the race's own result rows left, names by 80 and times by 140, so the three
		// tables sit side by side.
		r.results.table.ForEach(row => { row.name.transform.localPosition += Vector3.left * 80; row.time.transform.localPosition += Vector3.left * 140; });
		monitor.timeOutClip = Clip("time_out");
		monitor.youPlacedClip = Clip("you_placed");
		monitor.positionClips = new[] { "first", "second", "third", "fourth" }.Select(Clip).ToArray();
		monitor.timeOutOneShot = Build.Add<OneShot>(r.timeoutScreen.gameObject);
		monitor.timeOutOneShot.clip = monitor.timeOutClip;
		// Starts disabled, with the time-out clip set ready for the timeout screen.
		monitor.timeOutOneShot.enabled = false;
		// Completing the race hands over the points table, not the running total.
		Build.Button<CompleteCareerRaceOnButtonAction>("continue", r.resultsScreen, new Vector3(120, -130, 10), "continue").leaderboard = monitor.points;
		Build.Button<RestartCareerraceOnButton>("retry", r.timeoutScreen, new Vector3(-120, -130, 10), "retry");
		Build.Button<LeaveGameOverOnButtonAction>("leave", r.timeoutScreen, new Vector3(120, -130, 10), "leave");
	}

	static Results CareerTable(RaceParts r, string prefix, float x)
	{
		Results table = Build.Obj(prefix + "table", r.resultsScreen, Vector3.zero).AddComponent<Results>();
		// GridSlots rows, each 12 below the last from y 115, with points 80 right of the name. In
		// the race table, row 1 has its name at (10, 103) and its points at (90, 103).
		table.table = Enumerable.Range(0, GridSlots).Select(i => new Results.Row
		{
			name = FontText(prefix + "name" + i, r.resultsScreen, new Vector3(x, 115 - 12 * i, 10), "", r.font),
			time = FontText(prefix + "points" + i, r.resultsScreen, new Vector3(x + 80, 115 - 12 * i, 10), "", r.font),
		}).ToList();
		return table;
	}
}
