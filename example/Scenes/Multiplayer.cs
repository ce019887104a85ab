// The multiplayer job: the Menu's multiplayer page (track, players, matchmaking), the `syncing` lobby and the
// `multiplayer_race` scene. Peers address the objects `MatchTracker`, `lobby`, `MatchWorldBuilder`, `MatchOverMonitor`.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	// Match data numbers the garage's track slots from 2 (LobbyOnSelection: id + 2): the scene-side tables by that number.
	static string[] MatchTracks => new[] { "", "" }.Concat(TrackSlots).ToArray();

	static partial void RegisterMultiplayer()
	{
		Host.RegisterScene("syncing", Syncing);
		Host.RegisterScene("multiplayer_race", MultiplayerRace);
	}

	static partial void MultiplayerPage(Transform page, Transform back)
	{
		// The MatchTracker object must already exist when this page is built, since its component
		// is used without a check; the null test means its three connections are made only the
		// first time the page is built for that tracker.
		MatchTracker tracker = GameObject.Find("MatchTracker").GetComponent<MatchTracker>();
		if (tracker.players == null)
		{
			// children: a message to `MatchTracker` must not reach their methods of the same names
			tracker.players = Enumerable.Range(0, 3).Select(i => Build.Obj("connection" + i, tracker.transform, Vector3.zero).AddComponent<PlayerConnection>()).ToArray();
		}
		Build.Add<LobbyOnSelection>(Swipe("match_tracks", page, new Vector3(0, 20, 0), Tracks).gameObject);
		// Built before the player editor so the editor can be handed this button at the end.
		MatchmakingOnButton matchmaking = Build.Button<MatchmakingOnButton>("matchmaking", page, new Vector3(0, -130, 0), "matchmaking");
		// The player-count editor keeps its count text and its fewer and more buttons under one
		// object, the buttons 120 to either side of the count.
		EditPlayers players = Build.Obj("players", page, new Vector3(0, 90, 0)).AddComponent<EditPlayers>();
		players.text = Build.Text("players_count", players.transform, Vector3.zero, "2");
		players.decrement = Build.Button<BSGUIButton>("fewer_players", players.transform, new Vector3(-120, 0, 0), "fewer");
		players.increment = Build.Button<BSGUIButton>("more_players", players.transform, new Vector3(120, 0, 0), "more");
		players.matchmaking = matchmaking;
	}

	// A CustomFont with an empty pool: its text is kept (and printed), no glyphs are drawn.
	static CustomFont Font(string name, Transform parent, Vector3 position)
	{
		CustomFont font = Build.Obj(name, parent, position).AddComponent<CustomFont>();
		font.pool = Build.Obj(name + "_glyphs", font.transform, Vector3.zero).AddComponent<FontPool>();
		return font;
	}

	// Texts named prefix + i, all at one place, only the first shown.
	static GameObject[] Choices(string prefix, Transform parent, Vector3 position, string[] texts)
	{
		// Every text is placed at the same position and only index 0 starts active, so one choice
		// shows at a time; for example CarNames gives car_0, car_1 and so on, with car_0 shown.
		return texts.Select((t, i) =>
		{
			GameObject go = Build.Text(prefix + i, parent, position, t).gameObject;
			go.active = i == 0;
			return go;
		}).ToArray();
	}

	static GameObject Mark(string name, Transform parent, Vector3 position, string text, bool shown)
	{
		GameObject go = Build.Text(name, parent, position, text).gameObject;
		// SetActiveRecursively switches the text's object and any children it has together.
		go.SetActiveRecursively(shown);
		return go;
	}

	// The lobby: the local car and lock on the left, the other players' names, cars and ready marks on the right.
	static void Syncing()
	{
		// The whole lobby hangs under gui on the GUI layer, and the lobby camera is made for that
		// same layer.
		GameObject gui = Build.Obj("gui", null, Vector3.zero);
		gui.layer = Build.GuiLayer;
		Build.GuiCamera("lobby_camera", null, new Vector3(0, 0, -10), gui.layer, 1);
		// The object keeps the name lobby because peers reach it by name: a received msg line
		// finds its receiver with GameObject.Find.
		Lobby lobby = Build.Obj("lobby", gui.transform, Vector3.zero).AddComponent<Lobby>();
		lobby.gameObject.AddComponent<SyncMatchData>();
		lobby.gameObject.AddComponent<DisconnectMatch>();
		lobby.gameObject.AddComponent<MultiplayerLoseFocusPolicy>();
		lobby.countdownText = Font("countdown", gui.transform, new Vector3(0, 140, 0));
		// Given MatchTracks rather than Tracks, so a match track number, which starts at 2,
		// indexes straight into it.
		lobby.trackName = MatchTracks;
		// One text per match track, all at one place with track_0 shown; the first two entries
		// have empty track names, so they read just "track ".
		Build.Obj("lobby_track", gui.transform, Vector3.zero).AddComponent<SyncTrack>().tracks = Choices("track_", gui.transform, new Vector3(0, 110, 0), MatchTracks.Select(t => "track " + t).ToArray());
		Transform local = Build.Obj("local", gui.transform, new Vector3(-120, 0, 0)).transform;
		TextMesh localName = Build.Text("local_name", local, new Vector3(0, 70, 0), "");
		localName.gameObject.AddComponent<SyncLocalPlayerName>().text = localName;
		SelectCar select = local.gameObject.AddComponent<SelectCar>();
		select.icons = Choices("car_", local, new Vector3(0, 40, 0), CarNames);
		// One empty text per car keeps the small icons' indices aligned with the icons.
		select.smallIcons = Choices("small_car_", local, new Vector3(0, -20, 0), CarNames.Select(c => "").ToArray());
		select.previous = Build.Button<BSGUIButton>("previous_car", local, new Vector3(-60, 0, 0), "<");
		select.next = Build.Button<BSGUIButton>("next_car", local, new Vector3(60, 0, 0), ">");
		select.previous.gameObject.SetActiveRecursively(false);
		LockLocalOnButton lockIn = Build.Button<LockLocalOnButton>("lock", local, new Vector3(0, -60, 0), "lock in");
		lockIn.lobby = lobby;
		// The locked mark sits where the lock button is and starts hidden; the two lists name the
		// mark to show and the button and both car arrows to hide on locking in.
		lockIn.toActivate = new[] { Mark("locked", local, new Vector3(0, -60, 0), "locked in", false) };
		lockIn.toDeactivate = new[] { lockIn.gameObject, select.previous.gameObject, select.next.gameObject };
		// DisconnectOnButtonAction and LoadSceneOnAction share the leave button's object, the
		// scene load going to Menu through the fade screen.
		LoadSceneOnAction toMenu = Build.Add<LoadSceneOnAction>(Build.Button<DisconnectOnButtonAction>("leave", local, new Vector3(0, -120, 0), "leave").gameObject);
		toMenu.scene = "Menu";
		toMenu.screen = "fade";
		GameObject[] slots = new GameObject[3];
		for (int i = 0; i < slots.Length; i++)
		{
			string name = "player" + (i + 1);
			// Slots stand on the right at y 70, -20 and -110 (70 - 90i); they are named player1 to
			// player3 while their index runs 0 to 2.
			slots[i] = Build.Obj(name, gui.transform, new Vector3(120, 70 - 90 * i, 0));
			SyncNameAndCar sync = slots[i].AddComponent<SyncNameAndCar>();
			sync.index = i;
			sync.text = Build.Text(name + "_name", slots[i].transform, Vector3.zero, "");
			sync.icons = Choices(name + "_car", slots[i].transform, new Vector3(0, -25, 0), CarNames);
			// Ready and choosing share one spot, ready hidden and choosing shown, so every slot
			// starts as still choosing.
			sync.ready = new[] { Mark(name + "_ready", slots[i].transform, new Vector3(80, 0, 0), "ready", false), Mark(name + "_waiting", slots[i].transform, new Vector3(80, 0, 0), "choosing", true) };
		}
		// after the slots, so each slot's Start has run when the unused ones are switched off
		Build.Obj("active_players", gui.transform, Vector3.zero).AddComponent<ActivePlayers>().icons = slots;
	}
}

public static partial class Scenes
{
	// The race between phones: the shared race parts, the match's world builder, the local and remote controllers, the results.
	static void MultiplayerRace()
	{
		RaceParts r = RaceHud();
		// The shared race parts come with their own lose-focus object; it is destroyed and a
		// MultiplayerLoseFocusPolicy is added under the race root in its place.
		Object.Destroy(r.loseFocus.gameObject);
		Build.Obj("lose_focus_policy", r.root.transform, Vector3.zero).AddComponent<MultiplayerLoseFocusPolicy>();
		// A root object named MatchWorldBuilder, the name peers address; it gets MatchTracks so
		// match track numbers index it the same way as in the lobby.
		MatchWorldBuilder world = Build.Obj("MatchWorldBuilder", null, Vector3.zero).AddComponent<MatchWorldBuilder>();
		world.tracks = MatchTracks;
		world.cars = r.cars;
		world.carContainer = r.carContainer;
		world.carToId = r.carToId;
		world.hud = r.hud;
		world.aiAfterRace = r.aiAfterRace;
		world.toggleCam = r.toggleCam;
		// The local controller is given the shared accelerometer, on-screen controls, timer and
		// countdown, and starts inactive like the remotes.
		world.local = Build.Obj("local_player", r.root.transform, Vector3.zero).AddComponent<LocalPlayerController>();
		world.local.accelerometer = r.accelerometer;
		world.local.onScreen = r.screenControls;
		world.local.timer = r.timer;
		world.local.countdown = r.countdown;
		world.local.boostCurve = MakeCurve(0, 100, 1, 1.2f, 0, 1);
		world.local.gameObject.active = false;
		// Three remote controllers, as many as the lobby's player slots, all sharing the race
		// timer and starting inactive.
		world.remotes = Enumerable.Range(0, 3).Select(i =>
		{
			RemotePlayerController remote = Build.Obj("remote_player" + i, r.root.transform, Vector3.zero).AddComponent<RemotePlayerController>();
			remote.timer = r.timer;
			remote.velocityScaleCurve = MakeCurve(0, 10, 0.2f, 1, 0, 1);
			remote.orientationScaleCurve = MakeCurve(0, 1, 0, 1, 0, 1);
			remote.gameObject.active = false;
			return remote;
		}).ToArray();
		// The object is named MatchOverMonitor, the name peers address, even though its component
		// is MultiplayerRaceOverMonitor.
		MultiplayerRaceOverMonitor monitor = Build.Obj("MatchOverMonitor", null, Vector3.zero).AddComponent<MultiplayerRaceOverMonitor>();
		monitor.countdown = r.countdown;
		monitor.placedScreen = r.placedScreen;
		monitor.resultsScreen = r.resultsScreen;
		monitor.timeoutScreen = r.timeoutScreen;
		monitor.nothingScreen = r.hudPoint;
		monitor.guiCamera = r.guiCamera;
		monitor.carToId = r.carToId;
		monitor.local = world.local;
		monitor.placed = r.placed;
		monitor.results = r.results;
		monitor.timeOutClip = Clip("time_out");
		monitor.youPlacedClip = Clip("you_placed");
		// Clips follow finishing place: index 0 is first, 3 is fourth.
		monitor.positionClips = new[] { "first", "second", "third", "fourth" }.Select(Clip).ToArray();
		// A separate OneShot holds the time-out clip and starts disabled.
		monitor.timeOutOneShot = Build.Obj("time_out_sound", r.root.transform, Vector3.zero).AddComponent<OneShot>();
		monitor.timeOutOneShot.clip = monitor.timeOutClip;
		monitor.timeOutOneShot.enabled = false;
		// The menu button sits on the results screen, and the disconnect action is added to the
		// same object after it.
		LoadSceneOnButtonAction menu = Build.Button<LoadSceneOnButtonAction>("menu", r.resultsScreen, new Vector3(0, -130, 10), "menu");
		menu.scene = "Menu";
		menu.screen = "fade";
		Build.Add<DisconnectOnButtonAction>(menu.gameObject);
	}
}
