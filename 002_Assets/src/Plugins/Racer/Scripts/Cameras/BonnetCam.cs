/*
 * Each frame copies the car's bonnet camera pose, then moves 0.35 units forward along its own z
 * axis; it does nothing without a car.
 */
using UnityEngine;

[AddComponentMenu("Racer/Camera/Bonnet")]
public class BonnetCam : BaseCamera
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
		transform.position = car.bonetCamera.position;
		transform.rotation = car.bonetCamera.rotation;
		transform.Translate(0,0,0.35f);
	}
	
	
}
