/*
 * Copies a slider's position into the accelerometer sensitivity setting and asks the accelerometer
 * to apply it two frames later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Synchronise sensitivity from slider.
/// </summary>
[AddComponentMenu("Racer/BSGUI/Actions/Slider/Sync Sensitivity")]
public class SyncSensitivityFromSlider : MonoBehaviour 
{
	public BSGUIStraightSlider slider;
	public AccelerometerControls accelerometer;
	
	
	public void Reset()
	{
		slider = GetComponent<BSGUIStraightSlider>();
		accelerometer = FindObjectOfType(typeof(AccelerometerControls)) as AccelerometerControls;
	}
	
	public void OnEnable()
	{
		slider.changed += HandleSliderchanged;
	}
	public void OnDisable()
	{
		slider.changed -= HandleSliderchanged;
	}
	void HandleSliderchanged (BSGUIStraightSlider sender, float oldPercentageAlong, float percentageAlong)
	{
		// percentageAlong is stored exactly as the slider reports it, with no rescaling.
		accelerometer.sensitivity.Value = percentageAlong;
		StartCoroutine(DelayedSync());
	}
	
	IEnumerator DelayedSync()
	{
		// The two null yields skip two frames before SyncSensitivity runs, and a new coroutine
		// starts on every slider change.
		yield return null;
		yield return null;
		accelerometer.SyncSensitivity();
		yield break;
	}
}
