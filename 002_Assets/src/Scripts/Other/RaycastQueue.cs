using System.Collections.Generic;

using UnityEngine;

using Melrera;

/// <summary>
/// This script cotains a queue of <see cref="Raycaster"/> objects and issues a cast on them.
/// The first raycast to return true stops the rest of the queue being cast.
/// </summary>
[AddComponentMenu("Melrera/Raycast/Queue")]
public class RaycastQueue : MonoBehaviour
{
	public Raycaster[] casters;

	public void Update()
	{
		foreach (Raycaster r in casters)
		{
			// Inactive or disabled casters are skipped. Array order is priority, and the first
			// successful cast ends this frame's casts.
			if (r.gameObject.active && r.enabled)
			{
				if (r.Cast()) { break; }
			}
		}
	}
}
