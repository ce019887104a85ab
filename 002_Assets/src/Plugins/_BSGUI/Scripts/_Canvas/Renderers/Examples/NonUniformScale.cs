/*
 * Stretches the object's x scale toward a factor derived from the screen's aspect ratio relative
 * to the target resolution.
 */
using UnityEngine;

[AddComponentMenu("Racer/BSGUI/Resolution Adaption/Non-Uniform Scale")]
public class NonUniformScale : MonoBehaviour 
{
	public Vector2 axisScale = Vector2.one;
	
	public void Start()
	{
		float width = Camera.main.pixelWidth;
		float height = Camera.main.pixelHeight;
		// Using the larger and smaller screen sides gives the same result in portrait and
		// landscape.
		width = Mathf.Max(Screen.width,Screen.height);
		height = Mathf.Min(Screen.width,Screen.height);
		float aspect = width/height;
		float targetHeight = TargetResolution.Resolution.y * aspect;
		float scaleFactor = targetHeight/TargetResolution.Resolution.x + 0.19f;
		Vector3 scale = transform.localScale;
		// An axisScale.x of 0 keeps the current x scale and 1 applies the factor fully; only x is
		// changed.
		scale.x = Mathf.Lerp(scale.x, scaleFactor, axisScale.x);
		transform.localScale = scale;
	}
}
