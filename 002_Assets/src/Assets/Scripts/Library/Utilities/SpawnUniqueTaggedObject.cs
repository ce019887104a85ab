/*
 * In Start, spawns the prefab only if no active object has its name plus the "(Clone)" suffix. The
 * copy is placed under this object's parent.
 */
using UnityEngine;

[AddComponentMenu("Melrera/Utilities/Spawn Unique Tagged Object")]
public class SpawnUniqueTaggedObject : MonoBehaviour
{
	public GameObject prefab;

	public void Start()
	{
		GameObject s = GameObject.Find(prefab.name + "(Clone)");
		
		Debug.Log(prefab.tag);
		
		if (s == null)
		{
			GameObject clone = Instantiate(prefab) as GameObject;
			if (transform.parent != null)
			{
				clone.transform.parent = transform.parent;
			}
		}
	}
}
