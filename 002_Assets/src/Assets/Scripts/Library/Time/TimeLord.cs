/*
 * Finds Timer components under this object by GameObject name. Instance returns the TimeLord on
 * the object with the given tag, or null.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Melrera/Time/TimeLord")]
public class TimeLord : MonoBehaviour
{
	public static TimeLord Instance(string tag)
	{
		GameObject g = GameObject.FindGameObjectWithTag(tag);
		return (g != null) ? g.GetComponent<TimeLord>() : null;
	}

	Dictionary<string, Timer> timers = new Dictionary<string, Timer>();
	
	public Timer this[string name]
	{
		get
		{
			return (timers.ContainsKey(name)) ? timers[name] : null;
		}
	}

	public void Start()
	{
		// Inactive timers are included, and the first one found wins when names repeat. Lookups
		// made before Start return null.
		foreach (Timer t in GetComponentsInChildren<Timer>(true))
		{
			if (!timers.ContainsKey(t.name))
			{
				timers.Add(t.gameObject.name, t);
			}
		}
	}
}
