/*
 * Each time this object is enabled, another copy of the prefab is spawned at its position and
 * rotation as a child.
 */
using UnityEngine;

[AddComponentMenu("Melrera/Utilities/Spawn On Enable")]
public class SpawnOnEnable : MonoBehaviour
{
	public GameObject prefab;
	
	public void OnEnable()
	{
		GameObject o = Instantiate(prefab, transform.position, transform.rotation) as GameObject;
		o.transform.parent = transform;
	}
}
