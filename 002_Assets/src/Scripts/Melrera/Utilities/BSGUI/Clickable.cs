/*
 * Turns touches from the scene's TouchTracker into press, hold, release, enter and exit events for
 * this object's collider. While nothing is pressed, the first touch beginning over the collider
 * becomes the press. After that, the same finger is followed by id, and events are raised in
 * order: enter/exit as it crosses the collider, held while it is down, then released (plus exited
 * if still over) once it ends, is cancelled or disappears.
 */
using UnityEngine;

[AddComponentMenu("Melrera/BSGUI/Clickable")]
public class Clickable : MonoBehaviour
{
	public delegate void ClickHandler(Clickable sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type);
	public event ClickHandler clickChanged;
	public event ClickHandler enterChanged;
	
	TouchTracker tracker;
	Camera cam;
	TouchTracker.TouchData pressing;
	bool entered;
	Vector3 hitPoint;
	
	public bool Pressed
	{
		get { return pressing != null; }
	}
	public bool Entered
	{
		get { return entered; }
	}
	
	public void Update()
	{
		if (tracker == null)
		{
			tracker = FindObjectOfType(typeof(TouchTracker)) as TouchTracker;
			if (tracker == null)
			{
				return;
			}
		}
		if (pressing == null)
		{
			for (int i = 0; i < tracker.TouchCount; i++)
			{
				if (tracker[i].state == TouchPhase.Began)
				{
					// The camera is picked at each began touch and kept for the rest of that drag.
					cam = FindCamera();
					if (Cast(tracker[i]))
					{
						pressing = tracker[i];
						entered = true;
						Raise(clickChanged, pressing, ClickedEvent.pressed);
						Raise(enterChanged, pressing, ClickedEvent.entered);
						// Only one touch can become the press in a frame; other began touches are
						// ignored.
						return;
					}
				}
			}
			return;
		}
		TouchTracker.TouchData touch = Find(pressing.fingerId);
		// A finger that disappears counts as lifted, and its last known data is reported.
		bool lifted = touch == null || touch.state == TouchPhase.Ended || touch.state == TouchPhase.Canceled;
		if (touch == null)
		{
			touch = pressing;
		}
		pressing = touch;
		bool over = Cast(touch);
		if (over != entered)
		{
			entered = over;
			Raise(enterChanged, touch, over ? ClickedEvent.entered : ClickedEvent.exited);
		}
		if (!lifted)
		{
			Raise(clickChanged, touch, ClickedEvent.held);
			return;
		}
		pressing = null;
		entered = false;
		Raise(clickChanged, touch, ClickedEvent.released);
		if (over)
		{
			Raise(enterChanged, touch, ClickedEvent.exited);
		}
	}
	
	public void OnDisable()
	{
		// Disabling drops the press without raising released or exited.
		pressing = null;
		entered = false;
	}
	
	TouchTracker.TouchData Find(int fingerId)
	{
		for (int i = 0; i < tracker.TouchCount; i++)
		{
			if (tracker[i].fingerId == fingerId)
			{
				return tracker[i];
			}
		}
		return null;
	}
	
	Camera FindCamera()
	{
		Camera found = null;
		foreach (Camera c in Camera.allCameras)
		{
			// Picks the deepest camera that renders this layer. On equal depth the first one found
			// stays, and with none, Camera.main is used.
			if ((c.cullingMask & (1 << gameObject.layer)) != 0 && (found == null || c.depth > found.depth))
			{
				found = c;
			}
		}
		return found != null ? found : Camera.main;
	}
	
	// Off the collider, the hit point slides on the plane facing the camera through the last one, so drags go on.
	bool Cast(TouchTracker.TouchData touch)
	{
		Ray ray = cam.ScreenPointToRay(touch.position);
		RaycastHit hit;
		if (collider.Raycast(ray, out hit, cam.farClipPlane))
		{
			hitPoint = hit.point;
			return true;
		}
		Vector3 facing = cam.transform.forward;
		hitPoint = ray.origin + ray.direction * (Vector3.Dot(hitPoint - ray.origin, facing) / Vector3.Dot(ray.direction, facing));
		return false;
	}
	
	void Raise(ClickHandler handler, TouchTracker.TouchData touch, ClickedEvent type)
	{
		if (handler != null)
		{
			handler(this, touch, hitPoint, type);
		}
	}
}
