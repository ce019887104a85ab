// Starts the game as the example does, on a fresh PlayerPrefs file, for each test.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	/// <summary>
	/// One file per process, so separate test runs don't share PlayerPrefs.
	/// </summary>
	static readonly string prefs = Path.Combine(Path.GetTempPath(), "racer-tests-" + Environment.ProcessId + ".json");
	static bool registered;

	// Everything gone, PlayerPrefs empty unless `keepPrefs`, signed in to Game Center as `player` (else signed out),
	// then `scene` loaded and one frame run.
	public static void Start(string scene, bool keepPrefs = false, string player = null)
	{
		// Set before Reset, so PlayerPrefs is re-read from this file on its next use.
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		Environment.SetEnvironmentVariable("GAMECENTER_PLAYER", player);
		Host.Reset();
		if (!keepPrefs && File.Exists(prefs))
		{
			File.Delete(prefs);
		}
		if (!registered)
		{
			// Scenes stay registered through Reset, so this is done only once per process.
			Scenes.Register();
			registered = true;
		}
		Host.Load(scene);
		Host.Frame();
	}

	// The app quits (prefs saved) and starts again at `scene`.
	public static void Restart(string scene)
	{
		Host.Quit();
		Start(scene, true);
	}
}
