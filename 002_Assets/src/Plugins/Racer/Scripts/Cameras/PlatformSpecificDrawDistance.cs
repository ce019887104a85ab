using UnityEngine;

[AddComponentMenu("Racer/Camera/Platform Specific Draw Distance")]
public class PlatformSpecificDrawDistance : MonoBehaviour
{	
	public void OnEnable()
	{
		//keep our screen on all the time in betas
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		if(GetComponent<FlareLayer>() == null)
		{
			// Adds a FlareLayer only when this object has none yet.
			gameObject.AddComponent("FlareLayer");
		}
	}
	public void OnDisable()
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}
}
