/*
 * Follows a car from behind at a speed-dependent distance and a fixed height, easing both its
 * offset and its up vector over time.
 */
using UnityEngine;

[AddComponentMenu("Racer/Camera/ChaseCamera")]
public class ChaseCamera : BaseCamera 
{
	public BaseCar car;

	public Melrera.Curve targetDistance;
	
	public float heightOffset = 5f;

	public float upSmoothing = 1f;
	
	public float offsetSmoothing = 5f;
	
	[HideInInspector]
	public Vector3 up = Vector3.up;
	
	private Vector3 smoothedUp = Vector3.up;
	
	private Vector3 lastOffset = Vector3.forward;
	
	public override float FoV
	{
		get{ return 60;}
	}
	
	public void Update()
	{
		if(car == null)
			return;

		Camera.main.fieldOfView = 85f;
		
		float goalDistance = targetDistance.Evaluate(car.SpeedForwards * BaseCar.mpsToMph);
		
		// When forward speed is above half the curve's minimum x value, the offset follows the
		// velocity direction; below it, the car's facing direction is used instead.
		Vector3 goalOffset = ((Mathf.Abs(car.SpeedForwards) > (targetDistance.xAxis.min*0.5f)) ? car.Velocity.normalized : car.transform.forward) * goalDistance;
		
		// Example: offsetSmoothing 5 at 0.02 s per frame moves 10% of the way from last frame's
		// offset toward the new one.
		goalOffset = Vector3.Lerp(lastOffset, goalOffset, offsetSmoothing * Time.deltaTime);
		
		Vector3 goalPosition = car.cameraFocus.position - goalOffset + (Vector3.up * heightOffset);

		transform.position = goalPosition;		
		
		transform.LookAt(car.cameraFocus, smoothedUp);
		
		// smoothedUp is updated after LookAt, so the camera always uses the previous frame's
		// smoothed up vector.
		smoothedUp = Vector3.Lerp(smoothedUp, up, upSmoothing * Time.deltaTime).normalized;
		
		lastOffset = goalOffset;
	}
}
