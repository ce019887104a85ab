/*
 * Toggles groups of objects from saved preferences. The first component checks once, at Start,
 * whether a key exists. The second compares a stored integer with its target on every frame, so it
 * follows changes made elsewhere at runtime.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;
[AddComponentMenu("Melrera/Utilities/Activation/Sync with HasKey")]
public class SyncActivationWithPlayerPrefsHasKey : MonoBehaviour 
{
	public GameObject[] targets;
	public bool recursive;
	/// <summary>
	/// When false, the targets are active only while the key is absent.
	/// </summary>
	public bool keyExists = true;
	public string key = string.Empty;
	// Use this for initialization
	public void Start () 
	{
		bool hasKey = PlayerPrefs.HasKey(key);
		if(recursive)
		{
			foreach(GameObject o in targets)
			{
				o.SetActiveRecursively(keyExists == hasKey);
			}
		}
		else
		{
			foreach(GameObject o in targets)
			{
				o.active = keyExists == hasKey;
			}
		}
	}
}
[AddComponentMenu("Melrera/Utilities/Activation/Sync with Int")]
public class SyncActivationWithPlayerPrefsInt : MonoBehaviour 
{
	public GameObject[] targets;
	public bool recursive;
	/// <summary>
	/// Stored as an int rather than a bool so it can be set in the inspector.
	/// </summary>
	public int target = 1;//boolean doesnt work in editor
	public string key = string.Empty;
	
	public void Update()
	{
		// A missing key reads as 1, so the default target shows the objects until the key is saved
		// with another value.
		bool areActive = PlayerPrefs.GetInt(key, 1) == target;
		if(recursive)
		{
			foreach(GameObject o in targets)
			{
				o.SetActiveRecursively(areActive);
			}
		}
		else
		{
			foreach(GameObject o in targets)
			{
				o.active = areActive;
			}
		}
	}
}
