/*
 * Holds the design resolution that other layout scripts read through static properties.
 */
using UnityEngine;

[AddComponentMenu("Racer/BSGUI/Resolution Adaption/Target Resolution")]
public class TargetResolution : MonoBehaviour {

	private static TargetResolution instance = null;
	[SerializeField]
	private Vector2 target = Vector2.zero;
	
	public static Vector2 Resolution
	{
		// Reads the first instance to run Awake, so one must exist in the scene before any of
		// these properties are used.
		get { return instance.target; }
	}
	public static float AspectRatio
	{
		get { return Resolution.x/Resolution.y; }
	}
	public void Reset()
	{
		target = new Vector2(Screen.width,Screen.height);
	}
	public void Awake()
	{
		if(instance == null)
			instance = this;
	}
}
