/*
 * At start, applies the skybox material and the fog colour and distance range to the scene's
 * render settings, leaving fog itself switched off.
 */
using UnityEngine;
using System;

[AddComponentMenu("Racer/Track/Sky Shape")]
public class Skyshape : MonoBehaviour
{
	public Material skyboxMaterial;
	public Color fogColour = Color.white;
	public Mathfx.Range fogRange = new Mathfx.Range(25, 300);

	public void Start()
	{
		RenderSettings.fog = false;
		RenderSettings.fogColor = fogColour;
		RenderSettings.fogStartDistance = fogRange.min;
		RenderSettings.fogEndDistance = fogRange.max;
		RenderSettings.skybox = skyboxMaterial;
	}
}
