/*
 * Shows one of two objects. Setting Value activates activeObject's hierarchy and deactivates
 * deactiveObject's, or the reverse. Start applies the serialized value.
 */
using UnityEngine;

[AddComponentMenu("Melrera/Utilities/Toggleable")]
public class Toggleable : MonoBehaviour
{
	public GameObject activeObject;
	public GameObject deactiveObject;
	
	[SerializeField]
	private bool activated = true;
	public bool Value
	{
		get { return activated; }
		set
		{
			activated = value;
			if (activeObject != null)
			{
				activeObject.SetActiveRecursively(activated);
			}

			if (deactiveObject != null)
			{
				deactiveObject.SetActiveRecursively(!activated);
			}
		}
	}

	public void Start()
	{
		Value = activated;
	}
}
