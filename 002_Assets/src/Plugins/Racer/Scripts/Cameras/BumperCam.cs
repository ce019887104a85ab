/*
 * Each frame snaps to the car's bumper camera pose and moves 0.35 units along its own forward
 * axis; it stays idle when no car is set.
 */
using UnityEngine;

[AddComponentMenu("Racer/Camera/Bumper")]
public class BumperCam : BaseCamera 
{
	public BaseCar car;
	
	public override float FoV
	{
		get{ return 60; }
	}
	
	public void Update()
	{
		if(car == null)
			return;
		transform.position = car.bumperCamera.position;
		transform.rotation = car.bumperCamera.rotation;
		transform.Translate(0,0,0.35f);
	}
}
