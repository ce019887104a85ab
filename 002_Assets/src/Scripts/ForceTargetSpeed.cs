/*
 * Each frame, lowers the forced top speed of every registered AI whose car is within range of this
 * object to at most targetMPH. Min means it never raises a lower limit. The range is drawn as a
 * wire sphere.
 */
using UnityEngine;

public class ForceTargetSpeed : MonoBehaviour
{
	public float targetMPH = 60;
	public float range = 500;

	// Update is called once per frame
	void Update ()
	{
		foreach(IntelligentAI ai in Director.Instance.RegisteredAI)
		{
			if (ai.car != null && Vector3.Distance(ai.car.transform.position, transform.position) < range)
			{
				ai.ForcedTopSpeed = Mathf.Min(targetMPH, ai.ForcedTopSpeed);
			}
		}
	}

	public void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(transform.position, range);
	}
}
