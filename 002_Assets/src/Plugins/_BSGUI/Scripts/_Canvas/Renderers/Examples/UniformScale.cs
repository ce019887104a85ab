/*
 * Scales the object uniformly by the screen aspect divided by the target aspect; for example,
 * 1136x640 over 960x640 gives about 1.18.
 */
using UnityEngine;

[AddComponentMenu("Racer/BSGUI/Resolution Adaption/Uniform Scale")]
public class UniformScale : MonoBehaviour 
{
	public void Start()
	{
		float actualAspect = (float)Screen.width/Screen.height;
		float target = TargetResolution.AspectRatio;
		float scaleFactor = actualAspect/target;
		transform.localScale = Vector3.one * scaleFactor;
	}
}
