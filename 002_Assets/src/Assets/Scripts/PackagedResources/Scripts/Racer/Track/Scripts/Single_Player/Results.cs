/*
 * Collects one RacerData per racer and shows them a page at a time in the table's name and time
 * rows. ShowPage sorts by position before each fill. Shrinking TableSize hides and removes the
 * extra rows, so the page size follows.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Racer/HUD/Results")]
public class Results : MonoBehaviour
{
    public class RacerData
    {
        public int position;
        public string name;
        public string time;
    }

    [System.Serializable]
    public class Row
    {
        public CustomFont name;
        public CustomFont time;
    }

    public List<Row> table;

    private List<RacerData> results = new List<RacerData>();

    // Rows beyond the size are hidden and dropped, so that the table holds only rows that get a result.
    public int TableSize
    {
        get { return table.Count; }
        set
        {
            // Setting a size at or above the count changes nothing.
            for (int i = value; i < table.Count; i++)
            {
                table[i].name.gameObject.active = false;
                table[i].time.gameObject.active = false;
            }
            if (value < table.Count)
            {
                table.RemoveRange(value, table.Count - value);
            }
        }
    }

    public void AddResult(RacerData data)
    {
        results.Add(data);
    }

    public void ShowPage(int page)
    {
        // List.Sort is not stable, so racers with equal positions may swap between calls.
        results.Sort((a, b) => a.position.CompareTo(b.position));
        for (int i = 0; i < table.Count; i++)
        {
            // With four rows, page 1 shows results 4 to 7. Rows past the last result get empty
            // text.
            int index = page * table.Count + i;
            table[i].name.Text = index < results.Count ? results[index].name : string.Empty;
            table[i].time.Text = index < results.Count ? results[index].time : string.Empty;
        }
    }
}
