/*
 * Keeps the attached Rigidbody awake by waking it each frame and applying zero force on each
 * physics step.
 */
using UnityEngine;

[AddComponentMenu("Melrera/Utilities/Stay Awake")]
public class StayAwake : MonoBehaviour
{
	public void Update()
	{
		if (rigidbody.IsSleeping())
		{
			rigidbody.WakeUp();
		}
	}
	
	public void FixedUpdate()
	{
		rigidbody.AddForce(Vector3.zero, ForceMode.Force);
	}
}
