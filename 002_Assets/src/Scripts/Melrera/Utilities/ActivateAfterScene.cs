/*
 * On every enable, activates the target with its children only when the previously loaded level's
 * name equals previousSceneName, and deactivates it otherwise.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;
[AddComponentMenu("Melrera/Utilities/ActivateAfterScene")]
public class ActivateAfterScene : MonoBehaviour 
{
	public GameObject target;
	public string previousSceneName = string.Empty;
	public void Reset()
	{
		// By default the component acts on its own object.
		target = gameObject;
	}
	public void OnEnable()
	{
		target.SetActiveRecursively(LevelTracker.PreviousLevelName == previousSceneName);
	}
}
