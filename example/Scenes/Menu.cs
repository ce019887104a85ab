// The Menu scene: the persistent managers (made once), the GUI camera and the garage's main page, whose buttons
// move the camera to the other pages or load the other scenes. Each job's scenes and pages are in their own file.
using UnityEngine;
using System.Linq;
using Melrera;

public static partial class Scenes
{
	public static readonly string[] Tracks = { "oval", "alpine" };
	public const float PageWidth = 480;

	public static void Register()
	{
		Host.RegisterScene("Menu", Menu);
		RegisterRaces();
		RegisterCareer();
		RegisterRecords();
		RegisterMultiplayer();
		RegisterLibrary();
	}
	static partial void RegisterRaces();
	static partial void RegisterCareer();
	static partial void RegisterRecords();
	static partial void RegisterMultiplayer();
	static partial void RegisterLibrary();
	static partial void SinglePlayerPage(Transform page, Transform back);
	static partial void CareerPage(Transform page, Transform back);
	static partial void MultiplayerPage(Transform page, Transform back);
	static partial void OptionsPage(Transform page, Transform back);

	static void Menu()
	{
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
			Transform page = Build.Obj(pages[i] + "_page", gui.transform, new Vector3(PageWidth * (i + 1), 0, 0)).transform;
			Transform point = Build.Obj("camera_point", page, new Vector3(0, 0, -10)).transform;
			MoveCameraOnButtonAction open = Build.Button<MoveCameraOnButtonAction>(pages[i], main, new Vector3(0, 60 - 40 * i, 0), pages[i]);
			open.target = cam.gameObject;
			open.newTransform = point;
			MoveCameraOnButtonAction back = Build.Button<MoveCameraOnButtonAction>(pages[i] + "_back", page, new Vector3(-180, 130, 0), "back");
			back.target = cam.gameObject;
			back.newTransform = Build.Obj("main_point", gui.transform, new Vector3(0, 0, -10)).transform;
			switch (i)
			{
				case 0: SinglePlayerPage(page, back.transform); break;
				case 1: CareerPage(page, back.transform); break;
				case 2: MultiplayerPage(page, back.transform); break;
				case 3: OptionsPage(page, back.transform); break;
			}
		}
		Build.Button<GlobalHighscoresOnButtonAction>("records", main, new Vector3(0, 60 - 40 * pages.Length, 0), "records");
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
		RecordsManager();
		CareerManagers();
	}

	static void LoadingManager()
	{
		GameObject go = Manager("LoadingScreen");
		go.layer = LayerMask.NameToLayer("Loading");
		Build.GuiCamera("loading_camera", go.transform, new Vector3(0, 0, -10), go.layer, 10);
		System.Collections.Generic.List<FadeMultipleObjectsRecursive> screens = new System.Collections.Generic.List<FadeMultipleObjectsRecursive>();
		foreach (string name in new[] { "fade", "black", "lobby", "none" }.Concat(Tracks))
		{
			GameObject screen = Build.Box(name, go.transform, Vector3.zero, new Vector3(480, 320, 1));
			Build.Text(name + "_text", screen.transform, Vector3.back, name == "fade" || name == "none" ? "" : "Loading " + name);
			screens.Add(screen.AddComponent<FadeMultipleObjectsRecursive>());
			screen.SetActiveRecursively(false);
		}
		LoadingScreen loading = go.AddComponent<LoadingScreen>();
		loading.screens = screens.ToArray();
	}

	static partial void AudioManager();
	static partial void RecordsManager();
	static partial void CareerManagers();
}
