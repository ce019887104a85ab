/*
 * Copies the radial selection into the control scheme setting and, two frames later, tells the
 * sync controller to apply it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Synchronise controllers from radial.
/// </summary>
[AddComponentMenu("Racer/BSGUI/Actions/Radial/Sync Controller")]
public class SyncControllerFromRadial : MonoBehaviour 
{
	public BSGUIRadialButtons radial;
	public SyncControllerType sync;
	
	
	public void Reset()
	{
		radial = GetComponent<BSGUIRadialButtons>();
		sync = FindObjectOfType(typeof(SyncControllerType)) as SyncControllerType;
	}
	
	public void OnEnable()
	{
		radial.selectionChanged += HandleRadialselectionChanged;
	}
	public void OnDisable()
	{
		radial.selectionChanged -= HandleRadialselectionChanged;
	}
	void HandleRadialselectionChanged (BSGUIRadialButtons sender, int newValue)
	{
		sync.scheme.Value = newValue;
		// Each selection change starts its own coroutine, so quick changes queue several Sync
		// calls, each two frames after its own write.
		StartCoroutine(DelayedSync());
	}
	
	IEnumerator DelayedSync()
	{
		yield return null;
		yield return null;
		sync.Sync();
		yield break;
	}
}
