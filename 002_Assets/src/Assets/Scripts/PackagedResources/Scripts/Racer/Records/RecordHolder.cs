/*
 * Acts as a scene-wide hub between game code and the record stores. Start disables any store that
 * is unavailable on the running platform and registers the remaining ones by game object name.
 * Submit sends a record to every active store. Query sends a request to one named store. Stores
 * hand their results back through DataReady, which raises OnQueriedDataReady for all listeners.
 * Listeners then pick out the store and table they care about.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Racer/Records/RecordHolder")]
public class RecordHolder : MonoBehaviour {

    private static RecordHolder instance = null;

    public static RecordHolder Instance { get
    {
        return instance;
    }}
    public Racer.Records.BaseStoreType[] stores;
    Dictionary<string, Racer.Records.BaseStoreType> lookup = new Dictionary<string, Racer.Records.BaseStoreType>();

    public void Awake()
    {
        // The instance is set in Awake, so other components can use it from their own Start or
        // OnEnable. If more than one holder exists, the last one to awake wins.
        instance = this;
    }

    public void Start()
    {
        foreach (Racer.Records.BaseStoreType store in stores)
        {
            if (store.Available(Application.platform) == false)
            {
                // A store that cannot run here is switched off. Submit then skips it, and Query
                // cannot find it because it is never added to the lookup.
                store.gameObject.active = false;
                continue;
            }

            // Stores are keyed by game object name. Two available stores with the same name make
            // Dictionary.Add throw.
            lookup.Add(store.name, store);
        }
    }

    public void Submit(RecordData record)
    {
        foreach (Racer.Records.BaseStoreType store in stores)
        {
            if (store.gameObject.active)
            { 
                store.Store(record);
            }
        }
    }

    public void Query(string storeName, string table)
    {
        Debug.Log("Query: " + storeName +  " - " + table);
        Racer.Records.BaseStoreType store = null;
        // An unknown or unavailable store name is only logged, so no DataReady ever follows.
        if (lookup.TryGetValue(storeName, out store) == true)
        {
            Debug.Log("Store name, " + storeName + ", found.");
            store.Query(table);
        }
        return;
    }

    public delegate void QueriedDataReady(string store, string table, RecordData[] data);
    public event QueriedDataReady OnQueriedDataReady;

    public void DataReady(string store, string table, RecordData[] data)
    {
        Debug.Log("Data ready: " + store + " - " + table);
        // Every subscriber gets every result. Each one filters by store and table.
        if (OnQueriedDataReady != null)
        {
            OnQueriedDataReady(store, table, data);
        }
    }

    /// <summary>
    /// A single scored entry: the player name, the table it belongs to, an integer score, and
    /// free-form string metadata. The race code stores display strings in the metadata.
    /// </summary>
    public class RecordData
    {
        public string name = string.Empty;
        public string table = string.Empty;
        public long score;
        public Dictionary<string, string> metadata = new Dictionary<string, string>();
        public Hashtable ToJSON()
        {
            Hashtable hash = new Hashtable();
            hash.Add("name", name);
            hash.Add("table", table);
            hash.Add("score", score);
            Hashtable metad = new Hashtable();
            foreach (var kvp in metadata)
            {
                metad.Add(kvp.Key, kvp.Value);
            }
            hash.Add("metadata", metad);

            return hash;
        }
        public RecordData Clone()
        {
            RecordData data = new RecordData();
            data.name = name;
            data.table = table;
            data.score = score;
            // The metadata is copied into a new dictionary, so the clone and the original can be
            // edited independently.
            data.metadata = new Dictionary<string, string>(metadata);
            return data;
        }

        public static RecordData FromJSON(Hashtable root)
        {
            if (root == null) return null;

            RecordData data = new RecordData();
            data.name = root["name"] as string;
            data.table = root["table"] as string;
            // Convert.ToInt64 accepts whatever numeric type the JSON decoder produced for the
            // score.
            data.score = System.Convert.ToInt64(root["score"]);

            Hashtable metadata = root["metadata"] as Hashtable;
            foreach (System.Collections.DictionaryEntry de in metadata)
            {
                data.metadata.Add(de.Key as string, de.Value as string);
            }

            return data;
        }
    }
}
