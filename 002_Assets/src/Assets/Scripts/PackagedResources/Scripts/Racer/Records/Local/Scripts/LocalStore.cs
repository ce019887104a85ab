/*
 * Keeps a top-N list of records for each table in memory and persists all of it as one JSON string
 * in PlayerPrefs. Load fills the tables in Start. Each Store call saves right away, and the tables
 * are saved again on quit. Query answers one frame later through the record holder's DataReady. It
 * reports under this component's game object name, which is also the name the record holder uses
 * to look the store up.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;

[AddComponentMenu("Racer/Records/Local Store")]
public class LocalStore : Racer.Records.BaseStoreType
{
    public string keyname = "record_holder_local_store";
    public int tableSize = 10;
    /// <summary>
    /// Maps each table name to its records, sorted by ascending score and capped at tableSize
    /// entries.
    /// </summary>
    Dictionary<string, List<RecordHolder.RecordData>> tables = new Dictionary<string, List<RecordHolder.RecordData>>();

    public void Start()
    {
        Load();
    }
    public void OnApplicationQuit()
    {
        Save();
    }

    public override bool Available(RuntimePlatform platform)
    {
        return true;
    }

    public override void Store(RecordHolder.RecordData record)
    {
        List<RecordHolder.RecordData> table = null;
        if (tables.TryGetValue(record.table, out table) == false)
        {
            table = new List<RecordHolder.RecordData>();
            tables.Add(record.table, table);
        }

        // A clone is stored, so later changes to the caller's record or its metadata do not change
        // the saved entry.
        table.Add(record.Clone());
        // The sort is ascending, so the lowest scores are kept. For example, with tableSize 10, an
        // 11th entry causes the highest score, at index 10, to be dropped.
        table.Sort( delegate(RecordHolder.RecordData a, RecordHolder.RecordData b){ return a.score.CompareTo(b.score); });
        if (table.Count > tableSize)
        {
            table.RemoveRange(tableSize, table.Count - tableSize);
        }

        Save();
    }

    public override void Query(string table)
    {
        StartCoroutine(DelayedReturn(table));
    }

    IEnumerator DelayedReturn(string tableName)
    {
        // Waiting one frame makes the answer asynchronous, just as a remote store's would be.
        // Listeners therefore always receive it after Query returns.
        yield return null;

        List<RecordHolder.RecordData> table = null;
        if (tables.TryGetValue(tableName, out table) == true)
        {
            RecordHolder.Instance.DataReady(name, tableName, table.ToArray());
        }
        else
        {
            // A table that has never been stored reports null data, not an empty array.
            RecordHolder.Instance.DataReady(name, tableName, null);
        }
    }

    void Load()
    {
        if (PlayerPrefs.HasKey(keyname) == false)
        {
            return;
        }

        // The expected layout is a JSON object that maps each table name to an array of record
        // objects, which is the layout Save writes.
        Hashtable root = MiniJSON.JsonDecode(PlayerPrefs.GetString(keyname)) as Hashtable;
        foreach (DictionaryEntry de in root)
        {
            string tableName = de.Key as string;

            List<RecordHolder.RecordData> table = new List<RecordHolder.RecordData>();

            ArrayList list = de.Value as ArrayList;
            foreach (Hashtable hash in list)
            {
                table.Add(RecordHolder.RecordData.FromJSON(hash));
            }
            tables.Add(tableName, table);
        }
    }

    /// <summary>
    /// Writes every table under the single keyname entry, replacing whatever was stored there
    /// before.
    /// </summary>
    void Save()
    {
        Hashtable root = new Hashtable();
        foreach (var kvp in tables)
        {
            ArrayList list = new ArrayList();
            foreach (var record in kvp.Value)
            {
                list.Add(record.ToJSON());
            }
            root.Add(kvp.Key, list);
        }
        PlayerPrefs.SetString(keyname, MiniJSON.JsonEncode(root));
    }
}
