/*
 * Abstract base for record storage components: reports platform support, stores a record and
 * queries a table.
 */
using UnityEngine;

namespace Racer.Records {
  public abstract class BaseStoreType : MonoBehaviour {
    public abstract bool Available(RuntimePlatform platform);

    public abstract void Store(RecordHolder.RecordData record);
    public abstract void Query(string table);
  }
}
