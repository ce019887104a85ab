// The Menu scene: the persistent managers (made once), the GUI camera and the garage's main page, whose buttons
// move the camera to the other pages or load the other scenes. Each job's scenes and pages are in their own file.
using UnityEngine;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Melrera;

public static partial class Scenes
{
	public static readonly string[] Tracks = { "oval", "alpine" };
	public const float PageWidth = 1200;

	public static void Register()
	{
		Host.RegisterScene("Menu", Menu);
		// Each Register* call goes to a partial method; C# drops the call where no file implements
		// one, so a job's file can be left out without editing this list.
		RegisterRaces();
		RegisterCareer();
		RegisterRecords();
		RegisterMultiplayer();
		RegisterLibrary();
		RegisterMenus();
	}
	static partial void RegisterRaces();
	static partial void RegisterCareer();
	static partial void RegisterRecords();
	static partial void RegisterMultiplayer();
	static partial void RegisterLibrary();
	static partial void RegisterMenus();
	static partial void MenuExtras(Transform gui, Transform main, Camera cam);
	static partial void SinglePlayerPage(Transform page, Transform back);
	static partial void CareerPage(Transform page, Transform back);
	static partial void MultiplayerPage(Transform page, Transform back);
	static partial void OptionsPage(Transform page, Transform back);

	static void Menu()
	{
		// Managers runs only while no LoadingScreen instance exists, and the LoadingManager step
		// inside Managers creates that instance on an AutoDontDestroyOnLoad object, so a later
		// return to Menu skips building a second set.
		if (LoadingScreen.Instance == null)
		{
			Managers();
		}
		GameObject gui = Build.Obj("gui", null, Vector3.zero);
		gui.layer = Build.GuiLayer;
		Camera cam = Build.GuiCamera("gui_camera", null, new Vector3(0, 0, -10), gui.layer, 1);
		Transform main = Build.Obj("main_page", gui.transform, Vector3.zero).transform;
		Build.Text("title", main, new Vector3(0, 120, 0), "RACER");
		string[] pages = { "singleplayer", "career", "multiplayer", "options" };
		for (int i = 0; i < pages.Length; i++)
		{
			// Page i sits at x = PageWidth * (i + 1): singleplayer at 1200, career 2400,
			// multiplayer 3600, options 4800. Its camera point at z = -10 matches the GUI camera's
			// own z, so moving there frames the page as the main page is framed.
			Transform page = Build.Obj(pages[i] + "_page", gui.transform, new Vector3(PageWidth * (i + 1), 0, 0)).transform;
			Transform point = Build.Obj("camera_point", page, new Vector3(0, 0, -10)).transform;
			// The page buttons stack down the main page at y = 60 - 40 * i, giving 60, 20, -20 and
			// -60; the records button below continues the sequence at -100.
			MoveCameraOnButtonAction open = Build.Button<MoveCameraOnButtonAction>(pages[i], main, new Vector3(0, 60 - 40 * i, 0), pages[i]);
			open.target = cam.gameObject;
			open.newTransform = point;
			MoveCameraOnButtonAction back = Build.Button<MoveCameraOnButtonAction>(pages[i] + "_back", page, new Vector3(-180, 130, 0), "back");
			back.target = cam.gameObject;
			// Each back button gets its own main_point object at the main page's camera position,
			// so four identical points are made.
			back.newTransform = Build.Obj("main_point", gui.transform, new Vector3(0, 0, -10)).transform;
			// Cases are matched to the order of the pages array; reordering one without the other
			// hands a page to the wrong builder.
			switch (i)
			{
				case 0: SinglePlayerPage(page, back.transform); break;
				case 1: CareerPage(page, back.transform); break;
				case 2: MultiplayerPage(page, back.transform); break;
				case 3: OptionsPage(page, back.transform); break;
			}
		}
		Build.Button<GlobalHighscoresOnButtonAction>("records", main, new Vector3(0, 60 - 40 * pages.Length, 0), "records");
		// MenuExtras runs after every page is built, so work it does over all of the GUI's
		// children sees the finished pages.
		MenuExtras(gui.transform, main, cam);
	}

	static GameObject Manager(string name)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<AutoDontDestroyOnLoad>();
		return go;
	}

	// The managers that live through every scene, as the game's first scene made them.
	static void Managers()
	{
		Manager("TouchTracker").AddComponent<TouchTracker>();
		Manager("LevelTracker").AddComponent<LevelTracker>();
		GameObject gc = Manager("GameCenter");
		gc.AddComponent<GameCenterManager>();
		gc.AddComponent<GameCenterMultiplayerManager>();
		gc.AddComponent<AuthenticateGameCenter>();
		Manager("SinglePlayerTracker").AddComponent<SinglePlayerTracker>();
		Manager("SynchronisedClock").AddComponent<SynchronisedClock>();
		Manager("MatchTracker").AddComponent<MatchTracker>();
		Manager("LocalPlayer").AddComponent<LocalPlayer>();
		LoadingManager();
		AudioManager();
		// RecordsManager finds the GameCenter object by name, so it must run after that object is
		// created above.
		RecordsManager();
		CareerManagers();
	}

	static void LoadingManager()
	{
		GameObject go = Manager("LoadingScreen");
		// The screens live on the Loading layer, which the loading camera renders, keeping them
		// apart from the menu's GUI layer.
		go.layer = LayerMask.NameToLayer("Loading");
		Build.GuiCamera("loading_camera", go.transform, new Vector3(0, 0, -10), go.layer, 10);
		System.Collections.Generic.List<FadeMultipleObjectsRecursive> screens = new System.Collections.Generic.List<FadeMultipleObjectsRecursive>();
		// Array order is fade, black, lobby, none, then each track; these names are what scene
		// loads ask for, such as black for the credits and fade for quitting a race. Only fade and
		// none get an empty text; the others read as "Loading black", "Loading oval" and so on.
		foreach (string name in new[] { "fade", "black", "lobby", "none" }.Concat(Tracks))
		{
			GameObject screen = Build.Box(name, go.transform, Vector3.zero, new Vector3(480, 320, 1));
			Build.Text(name + "_text", screen.transform, Vector3.back, name == "fade" || name == "none" ? "" : "Loading " + name);
			screens.Add(screen.AddComponent<FadeMultipleObjectsRecursive>());
			// Every screen starts inactive before LoadingScreen receives them all as one array.
			screen.SetActiveRecursively(false);
		}
		LoadingScreen loading = go.AddComponent<LoadingScreen>();
		loading.screens = screens.ToArray();
	}

	// The sounds the game plays, by name, each in a category whose volume is a PlayerPrefsFloat.
	public static readonly Dictionary<string, AudioClip> Clips = new Dictionary<string, AudioClip>();
	/// <summary>
	/// Each row is a category name followed by pairs of clip name and length; the lengths are
	/// strings parsed with the invariant culture.
	/// </summary>
	static readonly string[][] Sounds =
	{
		new[] { "effects", "click", "0.3", "you_placed", "1", "first", "0.6", "second", "0.6", "third", "0.6", "fourth", "0.6", "time_out", "1.5", "crash", "0.5", "gear", "0.3", "screech", "0.8" },
		new[] { "engine", "engine", "1", "offroad", "1" },
		new[] { "music", "menu_music", "60" },
	};

	static void AudioManager()
	{
		GameObject go = Manager("AudioPool");
		// The pool gets 48 handles, each pairing an AudioSource with an AudioHandle, all created
		// before the AudioPool component is added.
		for (int i = 0; i < 48; i++)
		{
			GameObject handle = Build.Obj("handle" + i, go.transform, Vector3.zero);
			handle.AddComponent<AudioSource>();
			Build.Add<AudioHandle>(handle);
		}
		AudioPool pool = Build.Add<AudioPool>(go);
		pool.masterVolume = new PlayerPrefsFloat { keyname = "master_volume", defaultValue = 1f };
		// Volume keys are the category name plus _volume, the same keys the options sliders write.
		// The clip count s.Length / 2 uses integer division to skip the name: engine's 5 entries
		// give 2 clips from indexes 1–2 and 3–4, music's 3 give one. Each clip is also stored in
		// Clips through the indexer, so a repeated name overwrites instead of throwing.
		pool.categories = Sounds.Select(s => new AudioPool.Category
		{
			name = s[0],
			volumeControl = new PlayerPrefsFloat { keyname = s[0] + "_volume", defaultValue = 1f },
			clips = Enumerable.Range(0, s.Length / 2).Select(i => Clips[s[1 + 2 * i]] = new AudioClip { name = s[1 + 2 * i], length = float.Parse(s[2 + 2 * i], CultureInfo.InvariantCulture) }).ToArray(),
		}).ToArray();
	}

	// The records: a local store named "local" and a Game Center store.
	static void RecordsManager()
	{
		GameObject go = Manager("RecordHolder");
		RecordHolder holder = go.AddComponent<RecordHolder>();
		LocalStore local = Build.Obj("local", go.transform, Vector3.zero).AddComponent<LocalStore>();
		GameCenterStore gameCenter = Build.Obj("gamecenter", go.transform, Vector3.zero).AddComponent<GameCenterStore>();
		// GameObject.Find needs the GameCenter object made in Managers; without it Find returns
		// null and GetComponent throws.
		gameCenter.authenticate = GameObject.Find("GameCenter").GetComponent<AuthenticateGameCenter>();
		gameCenter.tablePrefix = "racer.";
		holder.stores = new Racer.Records.BaseStoreType[] { local, gameCenter };
	}

	// Two seasons of the example's tracks; three profile slots in PlayerPrefs.
	static void CareerManagers()
	{
		CareerManager career = Manager("CareerManager").AddComponent<CareerManager>();
		career.seasons = new[]
		{
			new CareerManager.SeasonData { car = 0, tracks = new[] { 0, 1 }, ai = 3, difficulty = 0.8f, positionToAdvance = 3 },
			new CareerManager.SeasonData { car = 1, tracks = new[] { 1, 0 }, ai = CareerAI, difficulty = 0.9f, positionToAdvance = 1 },
		};
		// Points by finishing place: first scores 10, second 6, third 4, down to 1 for sixth.
		career.pointsForPosition = new[] { 10, 6, 4, 3, 2, 1 };
		career.trophyScreens = new[] { "trophy_gold", "trophy_silver", "trophy_bronze", "trophy_none" };
		// The loop length comes from CareerManager's own profileStorage array; slot i uses key
		// career_profile_i with "{}" as its default.
		for (int i = 0; i < career.profileStorage.Length; i++)
		{
			career.profileStorage[i] = new PlayerPrefsString { keyname = "career_profile_" + i, defaultValue = "{}" };
		}
	}
}
