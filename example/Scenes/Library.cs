// The library scene: the Simple GUI under an SGUIRoot, a StateManager, a RaycastQueue and a TimeLord, with the
// example as their caller (the Caller* classes below).
using System.Linq;
using Melrera;
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterLibrary()
	{
		Host.RegisterScene("library", Library);
	}

	static void Library()
	{
		GameObject root = Build.Obj("library_gui", null, Vector3.zero);
		root.AddComponent<SGUIRoot>().targetResolution = new Vector2(960, 640);
		Transform group = Sgui<SGUIGroup>("group", root.transform, 480, 320, 920, 600).transform;
		group.GetComponent<SGUIGroup>().text = "library";
		Sgui<SGUILabel>("title", group, 480, 60, 400, 40).text = "Simple GUI";

		GameObject states = Build.Obj("states", null, Vector3.zero);
		CallerState idle = Build.Obj("idle", states.transform, Vector3.zero).AddComponent<CallerState>();
		CallerState running = Build.Obj("running", states.transform, Vector3.zero).AddComponent<CallerState>();
		idle.next = running;
		running.next = idle;
		StateManager manager = states.AddComponent<StateManager>();
		manager.current = idle;
		foreach (string name in new[] { "switch", "hold" })
		{
			SGUIButton button = Sgui<SGUIButton>(name, group, name == "switch" ? 250 : 710, 140, 200, 60);
			button.text = name;
			button.canBeHeld = name == "hold";
			button.gameObject.AddComponent<CallerReceiver>().states = name == "switch" ? manager : null;
		}

		string[] labels = { "state", "first ray", "second ray", "slow clock" };
		SGUITable table = Sgui<SGUITable>("table", group, 180, 200, 1, 1);
		table.columnWidths = new[] { 300, 300 };
		table.rowHeights = labels.Select(l => 40).ToArray();
		table.data = labels.Select(l => new SGUITable.RowData { data = new[] { new SGUITable.RowData.CellData { data = l }, new SGUITable.RowData.CellData() } }).ToArray();

		SGUIScrollbar bar = Sgui<SGUIScrollbar>("scrollbar", group, 480, 400, 600, 30);
		bar.bounds = new Mathfx.Range(0, 100);
		bar.size = 10;
		SGUIScrollableArea area = Sgui<SGUIScrollableArea>("area", group, 480, 470, 1, 1);
		area.size = new Vector2(600, 60);
		Sgui<SGUILabel>("area_label", area.transform, 480, 480, 580, 40).text = "inside the scrollable area";
		SGUITextBox box = Sgui<SGUITextBox>("textbox", group, 480, 540, 400, 40);
		box.value = "edit me";
		box.gameObject.AddComponent<CallerReceiver>();
		Sgui<SGUITexture>("texture", group, 850, 560, 80, 80).texture = new Texture { name = "blank", width = 64, height = 64 };

		Build.Box("wall", null, new Vector3(0, 0, 10), new Vector3(4, 4, 1));
		RaycastQueue queue = Build.Obj("raycasts", null, Vector3.zero).AddComponent<RaycastQueue>();
		queue.casters = new Raycaster[] { Build.Obj("first", queue.transform, Vector3.zero).AddComponent<CallerRaycaster>(), Build.Obj("second", queue.transform, Vector3.zero).AddComponent<CallerRaycaster>() };

		GameObject clock = Build.Obj("clock", null, Vector3.zero);
		clock.tag = "Clock";
		clock.AddComponent<TimeLord>();
		Timer game = Build.Obj("game", clock.transform, Vector3.zero).AddComponent<Timer>();
		game.scale = 0.5f;
		Build.Obj("slow", game.transform, Vector3.zero).AddComponent<Timer>().scale = 0.5f;

		CallerStatus status = table.gameObject.AddComponent<CallerStatus>();
		status.states = manager;
		status.rays = queue.casters.Cast<CallerRaycaster>().ToArray();
	}

	// A Simple GUI item at (x, y) in the root's target resolution, w by h (its scale, as the library reads it).
	static T Sgui<T>(string name, Transform parent, float x, float y, float w, float h) where T : SGUIBase
	{
		GameObject go = Build.Obj(name, parent, Vector3.zero);
		go.transform.position = new Vector3(x, y, 0);
		go.transform.localScale = new Vector3(w, h, 1);
		return go.AddComponent<T>();
	}
}

// The caller's part: the Simple GUI's messages; the switch button moves the state manager to the next state.
public class CallerReceiver : MonoBehaviour
{
	public StateManager states;

	void OnButtonDown(SGUIButton button)
	{
		Debug.Log("OnButtonDown " + button.text);
		if (states != null)
		{
			states.SwitchState(((CallerState)states.current).next);
		}
	}

	void OnButtonHeld(SGUIButton button) { Debug.Log("OnButtonHeld " + button.text); }
	void OnButtonUp(SGUIButton button) { Debug.Log("OnButtonUp " + button.text); }
	void OnTextBoxChanged(SGUITextBox box) { Debug.Log("OnTextBoxChanged " + box.value); }
}

// The caller's part: a state that says when it is entered and left.
public class CallerState : BaseState
{
	public CallerState next;

	public override void OnEnterState() { Debug.Log("OnEnterState " + name); }
	public override void OnExitState() { Debug.Log("OnExitState " + name); }
}

// The caller's part: a ray along the object's forward that counts its casts and hits.
public class CallerRaycaster : Raycaster
{
	public int casts, hits;

	public override bool Cast()
	{
		casts++;
		bool hit = Physics.Raycast(transform.position, transform.forward, 100);
		hits += hit ? 1 : 0;
		return hit;
	}
}

// The caller's part: the table shows the current state, the rays' counts and a clock run by the slow timer.
public class CallerStatus : MonoBehaviour
{
	public StateManager states;
	public CallerRaycaster[] rays;
	float slow;

	void Update()
	{
		slow += TimeLord.Instance("Clock")["slow"].DeltaTime;
		SGUITable.RowData[] rows = GetComponent<SGUITable>().data;
		rows[0].data[1].data = states.current.name;
		for (int i = 0; i < rays.Length; i++)
		{
			rows[1 + i].data[1].data = rays[i].casts + " casts, " + rays[i].hits + " hits";
		}
		rows[3].data[1].data = slow.ToString("F2") + " s of " + Time.time.ToString("F2");
	}
}
