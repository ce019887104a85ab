/*
 * Copies every current touch from Input into a fresh list of TouchData on each Update. Entries
 * therefore last one frame, and their index follows Input.GetTouch order, not the finger id.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Melrera/Touch/Tracker")]
public class TouchTracker : MonoBehaviour
{
	public class TouchData
	{
		public bool active = false;
		public int fingerId = -1;
		public Vector2 position = Vector2.zero;
		public TouchPhase state = TouchPhase.Began;
	}
	
	private List<TouchData> touches; 
	
	public int TouchCount
	{
		get
		{
			return touches.Count;
		}
	}
	
	public TouchData this[int index]
	{
		get
		{
			// An out-of-range index gives null instead of throwing.
			if (index >= 0 && index < TouchCount)
			{
				return touches[index];
			}
			
			return null;
		}
	}
	
	public void Awake()
	{
		touches = new List<TouchData>();
	}
	
	public void Update()
	{
		touches.Clear();
		
		// Raising the capacity once avoids growing the list touch by touch.
		if (touches.Capacity < Input.touchCount)
		{
			touches.Capacity = Input.touchCount;
		}
		
		for (int index = 0; index < Input.touchCount; index++)
		{
			Touch t = Input.GetTouch(index);
			
			TouchData mt = new TouchData();
			mt.active = true;
			mt.fingerId = t.fingerId;
			mt.position = t.position;
			mt.state = t.phase;
			
			touches.Add(mt);
		}
	}
}
