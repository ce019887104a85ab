/*
 * Moves the object horizontally away from the target resolution's centre line, in proportion to
 * how much wider the screen is than the target.
 */
using UnityEngine;

[AddComponentMenu("Racer/BSGUI/Resolution Adaption/Reposition Horizontally")]
public class RepositionHorizontally : MonoBehaviour 
{
	// Use this for initialization
	public void Start()
	{
		float actualAspect = (float)Screen.width/Screen.height;
		float targetHeight = TargetResolution.Resolution.y * actualAspect;
		float scaleFactor = targetHeight/TargetResolution.Resolution.x + 0.155f; //calculate correct scale
		float halfway = TargetResolution.Resolution.x*0.5f;
		// Example: target 960x640, screen 1136x640 and x 100 give a factor of 1136/960 + 0.155 ≈
		// 1.338, a delta of -380 and a new x of about -28.6.
		float delta = transform.localPosition.x - halfway;
		float movement = delta * scaleFactor;
		Vector3 localPos = transform.localPosition;
		localPos.x = halfway + movement;
		transform.localPosition = localPos;   
	}
}
