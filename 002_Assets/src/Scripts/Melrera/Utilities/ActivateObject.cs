/*
 * When Activate is called, sets the target's active state to the activate flag, either on the
 * whole hierarchy or on the object alone.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;
using Melrera;
[AddComponentMenu("Melrera/Utilities/ActivateObject")]
public class ActivateObject : MonoBehaviour
{
	public GameObject target;
	public bool recursive;
	public bool activate = true;
	public void Reset()
	{
		target = gameObject;
	}
	public void Activate()
	{
		if(recursive)
		{
			target.SetActiveRecursively(activate);
		}
		else
		{
			target.active = activate;
		}
	}
}
