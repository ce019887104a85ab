/*
 * Plays a timed sequence of preview cameras around a car. Assigning Car starts it, each camera is
 * shown for a few seconds, and each switch happens behind a black loading screen. After the last
 * camera, the object deactivates itself.
 */
using UnityEngine;

[AddComponentMenu("Racer/Camera/Preview")]
public class PreviewCamera : MonoBehaviour 
{
	public Camera[] cameras;
	
	public SmoothedPathFollower[] followers;
	
	private CarV3 car;
	
	private int next = 0;
	
	private float direction = 1;
	
	public CarV3 Car
	{
		get{ return car; }
		set
		{
			car = value;
			StartSequence();
		}
	}
	
	
	public void Update()
	{
		// next > 1 means the second or a later camera is live; the rig then follows the car and
		// turns that camera's grandparent at 5 degrees per second.
		if(next > 1)
		{
			transform.position = car.transform.position;
			transform.rotation = car.transform.rotation;
			cameras[next-1].transform.parent.parent.localRotation *= Quaternion.Euler(0,5f*Time.deltaTime*direction,0);
		}
	}
	
	private void StartSequence()
	{
		foreach(SmoothedPathFollower spf in followers)
		{
			spf.path = TrackData.Instance.path;
		}
		gameObject.SetActiveRecursively(true);
		transform.position = car.transform.position;
		transform.rotation = car.transform.rotation;
		next = 0;
		cameras[next].enabled = true;
		next++;
		// Example: Random.value 0.3 lerps to -0.4, giving direction -1; values above 0.5 give 1.
		direction = (Mathf.Lerp(-1, 1, Random.value) > 0) ? 1 : -1;
		// Subtracting fadeTime makes the first camera last 4 seconds, including the fade to black.
		Invoke("TransitionToNext", 4 - LoadingScreen.Instance.fadeTime);
	}
	private void TransitionToNext()
	{
		// If the object has been deactivated or the black screen is not shown, no further camera
		// is scheduled and the sequence stops here.
		if(gameObject.active && LoadingScreen.Instance.ShowScreen("black"))
		{
			Invoke("NextCamera", LoadingScreen.Instance.fadeTime);
		}
	}
	private void NextCamera()
	{
		if(gameObject.active)
		{
			LoadingScreen.Instance.Hide();
			Debug.Log("Disabling " + (next-1));
			cameras[next-1].enabled = false;
			if(next < cameras.Length)
			{
				direction = (Mathf.Lerp(-1, 1, Random.value) > 0) ? 1 : -1;
				Debug.Log("Enabling " + next);
				cameras[next].enabled = true;
				next ++;
				Invoke("TransitionToNext", 2.5f - LoadingScreen.Instance.fadeTime);
			}
			else
			{
				gameObject.SetActiveRecursively(false);
			}
		}
	}
}
