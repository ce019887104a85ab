/*
 * Keeps four camera rigs on the car and copies the pose of whichever one is active onto the real
 * camera after every Update. A button release steps to the next rig in a fixed cycle and stores
 * the new index in current. The Car setter hands one car to all four rigs and flags it as the
 * player car.
 */
using UnityEngine;

[AddComponentMenu("Racer/Camera/Toggle")]
public class ToggleCam : BaseCamera
{
	public ChaseCamera chase;
	public ChaseCamera farChase;
	public BonnetCam bonnet;
	public BumperCam bumper;
	
	public Melrera.PlayerPrefsInt current = default(Melrera.PlayerPrefsInt);
	
	public BSGUIButton button;
	
	public Camera source;
	
	/// <summary>
	/// The order is 0 far chase, 1 chase, 2 bonnet, 3 bumper, filled in OnEnable. FoV and
	/// currentCamera index into this array, so both rely on OnEnable having run first.
	/// </summary>
	BaseCamera[] cameras = new BaseCamera[4];
	BaseCamera currentCamera;
	
	public override float FoV
	{
		get
		{
			return cameras[current.Value].FoV;
		}
	}
	
	public BaseCar Car
	{
		set
		{
			chase.car = value;
			farChase.car = value;
			bonnet.car = value;
			bumper.car = value;
			
			CarV3 c = value as CarV3;
			c.isPlayer = true;
		}
		
		get
		{
			return chase.car;
		}
	}

	public void OnEnable()
	{
		button.changed += HandleButtonchanged;
		
		cameras[0] = farChase;
		cameras[1] = chase;
		cameras[2] = bonnet;
		cameras[3] = bumper;
		
		currentCamera = cameras[current.Value];
	}
	
	public void OnDisable()
	{
		button.changed -= HandleButtonchanged;
	}
	
	public void LateUpdate()
	{
		// LateUpdate runs after every Update, so the real camera takes each rig's pose as it
		// stands late in the frame.
		source.transform.position = currentCamera.transform.position;
		source.transform.rotation = currentCamera.transform.rotation;
	}
	
	void HandleButtonchanged (BSGUIButton sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		// Presses and other event types are ignored, so each tap advances the view exactly once.
		if(type != ClickedEvent.released)
		{
			return;
		}
			
		// The index wraps around, for example 3 goes to (3 + 1) % 4 = 0, the far chase rig.
		current.Value = (current.Value + 1) % cameras.Length;
		
		currentCamera = cameras[current.Value];
	}
}
