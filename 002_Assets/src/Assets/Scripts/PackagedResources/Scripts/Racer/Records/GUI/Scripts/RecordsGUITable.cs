/*
 * Shows one page-scrolled table of best times from the local record store. Start hides every row
 * and asks the record holder for this table's data. The answer comes back through the record
 * holder's event, which is subscribed in OnEnable, so the subscription is already in place before
 * Start runs. The handler fills the rows in order and cuts the row list down to the number of
 * results. After that, FirstVisibleRow moves a window of resultsPerPage rows. It does this by
 * toggling which rows are active and sliding the table upward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("Racer/Records/GUI/Table")]
public class RecordsGUITable : MonoBehaviour
{
    public string tableName = string.Empty;
    public List<RecordsGUIRow> rows;
    public int resultsPerPage = 8;
    public float distanceBetweenRows = 30;

    public int maxLength = 11;
    [HideInInspector]
    public string[] carNames = {"EASY - STINGER", "NORMAL - DUKE", "HARD - GOLIATH" };

    int offset;

    /// <summary>
    /// Setting this clamps the value to 0..LastRow+1 and then re-lays out the rows through
    /// SetOffset. The input component changes it by one, so each click scrolls one row.
    /// </summary>
    public int FirstVisibleRow {
        get {
            return offset;
        }
        set {
            SetOffset(Mathf.Clamp(value, 0, LastRow + 1));
        }
    }

    /// <summary>
    /// This is the end of the visible window, capped at the last row. For example, with offset 3,
    /// resultsPerPage 8 and 20 rows, it gives min(10, 19) = 10.
    /// </summary>
    public int LastVisibleRow {
        get {
            return Mathf.Min(offset + resultsPerPage - 1, LastRow);
        }
    }
    public int LastRow {
        get {
            return rows.Count - 1;
        }
    }

    /// <summary>
    /// The editor calls this when the component is reset. It collects the row children, including
    /// inactive ones. It sorts them by their object names read as integers, so every row object
    /// must be named with a number or int.Parse throws.
    /// </summary>
    public void Reset()
    {
        tableName = transform.parent.name;
        rows = new List<RecordsGUIRow>(GetComponentsInChildren<RecordsGUIRow>(true));
        rows.Sort( delegate(RecordsGUIRow a , RecordsGUIRow b) { return int.Parse(a.name).CompareTo(int.Parse(b.name)); });
    }
	
	public void Start ()
    {
        foreach(RecordsGUIRow row in rows)
        {
            row.gameObject.SetActiveRecursively(false);
        }
        // "local" must match the game object name of a store, because the record holder looks
        // stores up by that name.
        RecordHolder.Instance.Query("local", tableName);
	}
	
	public void OnEnable ()
    {
        RecordHolder.Instance.OnQueriedDataReady += HandleRecordHolderInstanceOnQueriedDataReady;
    }
	
	public void OnDisable ()
    {
        RecordHolder.Instance.OnQueriedDataReady -= HandleRecordHolderInstanceOnQueriedDataReady;
	}
    /// <summary>
    /// Hides the rows before the new offset, shows the window, and hides the rows after it. It then
    /// raises the table by offset rows, so that the first visible row sits where row 0 was drawn.
    /// </summary>
    void SetOffset(int newOffset)
    {
        for (int i = 0; i < newOffset; ++i)
        {
            rows[i].gameObject.SetActiveRecursively(false);
        }

        offset = newOffset;
        
        for (int i = FirstVisibleRow; i <= LastVisibleRow; ++i)
        {
            rows[i].gameObject.SetActiveRecursively(true);
        }

        for (int i = LastVisibleRow + 1; i <= LastRow; ++i)
        {
            rows[i].gameObject.SetActiveRecursively(false);
        }

        transform.localPosition = Vector3.up * offset * distanceBetweenRows;
    }

    void HandleRecordHolderInstanceOnQueriedDataReady(string store, string table, RecordHolder.RecordData[] data)
    {
        if (table == tableName && store == "local")
        {
            // With a null result, or an empty table, the count is 0 and every row is dropped from
            // the list. Dropped rows stay hidden because Start deactivated them.
            int resultCount = data != null ? Mathf.Min(rows.Count, data.Length) : 0;
            // Example: 10 rows and 4 records give resultCount 4, so the last 6 rows leave the
            // list. This stops paging from ever reaching rows that hold no data.
            rows.RemoveRange(resultCount, rows.Count - resultCount);

            for (int i = 0; i < resultCount; i++)
            {
                RecordsGUIRow row = rows[i];
                RecordHolder.RecordData record = data[i];

                if (record.name.Length > maxLength)
                {
                    // Keeps only the first maxLength characters. With maxLength 11, a 15-character
                    // name loses its last 4.
                    record.name = record.name.Remove(maxLength, Mathf.Max(record.name.Length - maxLength, 0));
                }

                row.nameMesh.text = (i + 1).ToString() + ". " + record.name.ToUpper();
                // The stored "car" value is read as an index into carNames, so it must be 0, 1 or
                // 2.
                row.car.text = carNames[int.Parse(record.metadata["car"])];                
                row.bestLap.text = record.metadata["fastest_lap"];
                row.totalTime.text = record.metadata["overall_time"];
                
                // Only the first page starts visible. Later rows wait for FirstVisibleRow to
                // scroll them in.
                row.gameObject.SetActiveRecursively(i < resultsPerPage);
            }
        }
    }
}
