// The start: the phone. It registers the scenes, loads one (the Menu unless named) and turns typed commands into
// touches, tilt, keyboard text and time, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.Register();
		Host.Load(args.Length > 0 ? args[0] : "Menu");
		Host.Frame();
		string line;
		while ((line = Console.ReadLine()) != null && Phone.Run(line)) { }
		Host.Quit();
	}
}

public static class Phone
{
	const int Finger = 1, Pedal = 2;
	static Touch? pedal;

	// Runs one command; false when the app quits.
	public static bool Run(string line)
	{
		string[] w = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return true;
		string rest = w.Length > 1 ? w[1] : "";
		switch (w[0])
		{
			case "tap": Swipe(rest, Vector2.zero); break;
			case "swipe":
				string[] s = rest.Split(' ');
				Swipe(string.Join(" ", s.Take(s.Length - 2)), new Vector2(F(s[s.Length - 2]), F(s[s.Length - 1])));
				break;
			case "press":
				Vector2? at = Where(rest);
				if (at == null) break;
				pedal = new Touch(Pedal, at.Value, TouchPhase.Began);
				Touches();
				Host.Frame();
				pedal = new Touch(Pedal, at.Value, TouchPhase.Stationary);
				break;
			case "lift":
				if (pedal == null) break;
				Touch up = new Touch(Pedal, pedal.Value.position, TouchPhase.Ended);
				pedal = null;
				Touches(up);
				Host.Frame();
				break;
			case "tilt":
				string[] t = rest.Split(' ');
				Host.SetAcceleration(new Vector3(F(t[0]), F(t[1]), F(t[2])));
				Host.Frame();
				break;
			case "type": Host.SetKeyboardText(rest); Host.Frame(); break;
			case "wait": Wait(F(rest)); break;
			case "screen": Console.Write(Screen()); break;
			case "pause": Host.Pause(); break;
			case "resume": Host.Resume(); Host.Frame(); break;
			case "quit": return false;
			default: Console.WriteLine("unknown command: " + w[0]); break;
		}
		return true;
	}

	// S seconds of frames; online (GAMECENTER_PORT set) in real time, so the relay's messages come between them as on a phone.
	static void Wait(float seconds)
	{
		if (Environment.GetEnvironmentVariable("GAMECENTER_PORT") == null)
		{
			Host.RunSeconds(seconds);
			return;
		}
		System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 1; i <= Math.Ceiling(seconds * 30 - 1e-3); i++)
		{
			Host.Frame();
			int ahead = (int)(i * 1000 / 30 - clock.ElapsedMilliseconds);
			if (ahead > 0) System.Threading.Thread.Sleep(ahead);
		}
	}

	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static void Touches(params Touch[] extra)
	{
		List<Touch> all = new List<Touch>(extra);
		if (pedal != null) all.Add(pedal.Value);
		Host.SetTouches(all.ToArray());
	}

	// A finger lands on NAME, moves by `by` over a few frames (a tap rests one frame, as a real one does) and lifts.
	static void Swipe(string name, Vector2 by)
	{
		Vector2? at = Where(name);
		if (at == null) return;
		Touches(new Touch(Finger, at.Value, TouchPhase.Began));
		Host.Frame();
		int steps = by == Vector2.zero ? 1 : 5;
		for (int i = 1; i <= steps; i++)
		{
			Touches(new Touch(Finger, at.Value + by * ((float)i / steps), TouchPhase.Moved));
			Host.Frame();
		}
		Touches(new Touch(Finger, at.Value + by, TouchPhase.Ended));
		Host.Frame();
	}

	// Where the camera that shows the active object NAME puts it on screen, else the centre of a GUI item drawn with text or owner NAME.
	static Vector2? Where(string name)
	{
		GameObject go = GameObject.Find(name);
		Vector2? at = go == null ? null : OnScreen(go, go.collider != null ? go.collider.bounds.center : go.transform.position);
		GUI.Drawn d = GUI.record.Where(g => g.text == name || g.owner == name).OrderBy(g => g.kind.EndsWith("Button") ? 0 : 1).FirstOrDefault();
		if (at == null && d != null) at = new Vector2(d.rect.center.x, UnityEngine.Screen.height - d.rect.center.y);
		if (at == null) Console.WriteLine("no " + name + " on screen");
		return at;
	}

	static Vector2? OnScreen(GameObject go, Vector3 point)
	{
		foreach (Camera c in Camera.allCameras.OrderByDescending(c => c.depth))
		{
			if ((c.cullingMask & (1 << go.layer)) == 0) continue;
			Vector3 p = c.WorldToScreenPoint(point);
			if (p.z > 0 && p.x >= 0 && p.x <= UnityEngine.Screen.width && p.y >= 0 && p.y <= UnityEngine.Screen.height) return new Vector2(p.x, p.y);
		}
		return null;
	}

	// The loaded scene and every text in view: TextMesh, CustomFont, GUI labels, buttons and scrollbar values, with its object's name.
	public static string Screen()
	{
		List<KeyValuePair<Vector2, string>> texts = new List<KeyValuePair<Vector2, string>>();
		foreach (TextMesh t in Object.FindObjectsOfType(typeof(TextMesh)))
			Add(texts, t.gameObject, t.text, t.renderer == null || t.renderer.enabled);
		foreach (CustomFont f in Object.FindObjectsOfType(typeof(CustomFont)))
			Add(texts, f.gameObject, f.Text, f.enabled);
		foreach (GUI.Drawn d in GUI.record)
			if (!string.IsNullOrEmpty(d.text))
				texts.Add(new KeyValuePair<Vector2, string>(new Vector2(d.rect.x, UnityEngine.Screen.height - d.rect.y), d.owner + " [" + d.kind + "]: " + d.text + " at " + d.rect));
		string s = "scene " + Application.loadedLevelName + "\n";
		foreach (var t in texts.OrderByDescending(t => Mathf.Round(t.Key.y)).ThenBy(t => t.Key.x)) s += "  " + t.Value + "\n";
		RaceTimer clock = Object.FindObjectOfType(typeof(RaceTimer)) as RaceTimer;
		if (clock != null) s += string.Format(CultureInfo.InvariantCulture, "  race clock: {0:0.00}\n", clock.TimeNow);
		foreach (AudioHandle h in Object.FindObjectsOfType(typeof(AudioHandle)))
			if (h.audio.isPlaying) s += string.Format(CultureInfo.InvariantCulture, "  sound {0}: {1} volume {2:0.##} pitch {3:0.##}{4}\n", h.name, h.audio.clip.name, h.audio.volume, h.audio.pitch, h.Looped ? " looped" : "");
		return s;
	}

	static void Add(List<KeyValuePair<Vector2, string>> texts, GameObject go, string text, bool shown)
	{
		if (!shown || string.IsNullOrEmpty(text)) return;
		Vector2? at = OnScreen(go, go.transform.position);
		if (at != null) texts.Add(new KeyValuePair<Vector2, string>(at.Value, go.name + ": " + text));
	}
}
