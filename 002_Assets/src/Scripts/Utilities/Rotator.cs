using UnityEngine;

using Melrera;

/// <summary>
/// Constantly rotates the target object by the target euler over each duration.
/// </summary>
[AddComponentMenu("Melrera/Utilities/Rotator")]
public class Rotator : MonoBehaviour
{
	public Vector3 targetEuler = Vector3.zero;
	public float duration = 1.0f;
	Vector3 rotationPerSecond = Vector3.zero;

	public void OnEnable()
	{
		// Computed only on enable, so later changes apply after re-enabling. For example, (0, 360,
		// 0) over 2 seconds gives 180 degrees per second.
		rotationPerSecond = targetEuler / duration;
	}
	public void Update()
	{
		transform.Rotate(rotationPerSecond * Time.deltaTime);
	}
}
