/*
 * Activates only the control object whose index equals the stored scheme preference and
 * deactivates the rest. An out-of-range value leaves all of them inactive.
 */
using UnityEngine;
using Melrera;
[AddComponentMenu("Racer/Controls/Sync Controller Type")]
public class SyncControllerType : MonoBehaviour 
{
	public GameObject[] controlTypes;
	public PlayerPrefsInt scheme;
	
	// Use this for initialization
	public void Start () 
	{
		Sync();
	}
	public void Sync()
	{
		int value = scheme.Value;
		for(int i=0; i<controlTypes.Length; i++)
		{
			controlTypes[i].SetActiveRecursively(i == value);
		}
	}
}
