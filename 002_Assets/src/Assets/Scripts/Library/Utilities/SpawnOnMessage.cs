/*
 * Spawn, which can be called by message, instantiates the prefab at the prefab's own position and
 * rotation, unparented.
 */
using UnityEngine;

[AddComponentMenu("Melrera/Utilities/Spawn")]
public class SpawnOnMessage : MonoBehaviour
{
	public GameObject prefab;
	
	public void Spawn()
	{
		Instantiate(prefab);
	}
}
