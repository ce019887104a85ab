/*
 * At Start, sets each listed object active or inactive according to its entry, either across its
 * whole hierarchy or on the object alone.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;
[AddComponentMenu("Melrera/Utilities/AutoActivateDeactivate")]
public class AutoActivateDeactivate : MonoBehaviour 
{
	[System.Serializable]
	public class ObjectActivatable
	{
		/// <summary>
		/// m_recursive chooses between SetActiveRecursively and setting only the object's own
		/// active flag.
		/// </summary>
		public GameObject m_object;
		public bool m_active;
		public bool m_recursive;
	}
	public ObjectActivatable[] m_objects;
	// Use this for initialization
	void Start () 
	{
		foreach (ObjectActivatable oa in m_objects)
		{
			if (oa.m_active)
			{
				if (oa.m_recursive)
				{
					oa.m_object.SetActiveRecursively(true);
				}
				else
				{
					oa.m_object.active = true;
				}
			}
			else if (oa.m_recursive)
			{
				oa.m_object.SetActiveRecursively(false);
			}
			else
			{
				oa.m_object.active = false;
			}
		}	
	}
}
