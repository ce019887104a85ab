// The records scene: a page per track (its table of the local store's best times), tabs that slide the pages,
// next/previous buttons paging the rows of the page in view.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Page i sits at x = -i * 1000 inside pages and its tab's point at +i * 1000, so moving pages
	/// to that point brings page i to x 0; for example the third track's page at -2000 lands on 0
	/// when pages moves to 2000.
	/// </summary>
	public const float RecordsPageDistance = 1000;
	static readonly string[] RowColumns = { "name", "car", "best_lap", "total_time" };
	static readonly float[] RowX = { -170, -50, 70, 170 };
	const int RecordRows = 10; // the local store's tableSize

	static partial void RegisterRecords()
	{
		Host.RegisterScene("records", Records);
	}

	static void Records()
	{
		// When the scene is opened before any LoadingScreen exists, it builds the managers itself.
		if (LoadingScreen.Instance == null)
		{
			Managers();
		}
		GameObject gui = Build.Obj("gui", null, Vector3.zero);
		gui.layer = Build.GuiLayer;
		Build.GuiCamera("records_camera", null, new Vector3(0, 0, -10), gui.layer, 1);
		Build.Text("title", gui.transform, new Vector3(0, 140, 0), "RECORDS");
		Build.Button<LoadSceneOnButtonAction>("back", gui.transform, new Vector3(-180, 140, 0), "back").scene = "Menu";
		// Headings show the display words but name their objects by the column names, and RowX
		// places both headings and row cells.
		string[] headings = { "name", "car", "best lap", "total" };
		for (int c = 0; c < headings.Length; c++)
		{
			Build.Text("heading_" + RowColumns[c], gui.transform, new Vector3(RowX[c], 110, 0), headings[c]);
		}
		GameObject pages = Build.Obj("pages", gui.transform, Vector3.zero);
		for (int i = 0; i < Tracks.Length; i++)
		{
			// Each track's page and tab are made together, so the order of Tracks sets both the
			// page's x and the tab's x (-180 + 110i).
			RecordsPage(pages.transform, Tracks[i], -i * RecordsPageDistance);
			MoveCameraOnButtonAction tab = Build.Button<MoveCameraOnButtonAction>(Tracks[i] + "_tab", gui.transform, new Vector3(-180 + 110 * i, -140, 0), Tracks[i]);
			tab.target = pages;
			tab.newTransform = Build.Obj(Tracks[i] + "_point", gui.transform, new Vector3(i * RecordsPageDistance, 0, 0)).transform;
		}
		// Given the same page spacing the tabs use; Reset runs only after both buttons are
		// assigned.
		RecordsGUITableInput input = pages.AddComponent<RecordsGUITableInput>();
		input.distanceBetweenPages = RecordsPageDistance;
		input.previous = Build.Button<BSGUIButton>("previous", gui.transform, new Vector3(70, -140, 0), "previous");
		input.next = Build.Button<BSGUIButton>("next", gui.transform, new Vector3(180, -140, 0), "next");
		input.Reset();
	}

	// A page named as the track's record table: its title and a table of rows 0, 1, ...
	static void RecordsPage(Transform pages, string table, float x)
	{
		Transform page = Build.Obj(table, pages, new Vector3(x, 0, 0)).transform;
		Build.Text("page_title", page, new Vector3(0, 125, 0), table.ToUpper());
		GameObject tableObject = Build.Obj("table", page, Vector3.zero);
		RecordsGUITable records = tableObject.AddComponent<RecordsGUITable>();
		// Row r stands at y 85 - 25r, so the ten rows run from 85 down to -140.
		records.distanceBetweenRows = 25;
		for (int r = 0; r < RecordRows; r++)
		{
			GameObject row = Build.Obj(r.ToString(), tableObject.transform, new Vector3(0, 85 - r * records.distanceBetweenRows, 0));
			for (int c = 0; c < RowColumns.Length; c++)
			{
				// Each row holds one empty text per column, named from RowColumns and placed by
				// RowX.
				Build.Text(RowColumns[c], row.transform, new Vector3(RowX[c], 0, 0), "");
			}
			Build.Add<RecordsGUIRow>(row);
		}
		// Reset runs once all RecordRows rows exist under the table.
		records.Reset();
	}
}
