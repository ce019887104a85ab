/*
 * Keeps a knob on the straight line from start to end, following the press point.
 */
using UnityEngine;

[RequireComponent(typeof(Clickable))]
[AddComponentMenu("Melrera/BSGUI/Straight Slider")]
public class BSGUIStraightSlider : MonoBehaviour
{
	public delegate void ChangedHandler(BSGUIStraightSlider sender, float oldPercentageAlong, float percentageAlong);
	public event ChangedHandler changed;
	public Clickable clickable;
	public Transform knob;
	public Transform start;
	public Transform end;
	public float percentageAlong = 0.5f;
	
	public void Reset()
	{
		// Reset runs when the component is added, defaulting to this object's Clickable and
		// transform.
		clickable = GetComponent<Clickable>();
		knob = transform;
	}
	public void OnEnable()
	{
		clickable.clickChanged += HandleClickableclickChanged;
		// Places the knob from the stored fraction each time the slider is enabled.
		knob.position = Vector3.Lerp(start.position, end.position, percentageAlong);
	}
	public void OnDisable()
	{
		clickable.clickChanged -= HandleClickableclickChanged;
	}
	void HandleClickableclickChanged (Clickable sender, TouchTracker.TouchData touch, Vector3 hitPoint, ClickedEvent type)
	{
		if (type == ClickedEvent.released)
		{
			return;
		}
		Vector3 line = end.position - start.position;
		float old = percentageAlong;
		// Projects the hit point onto the line. With start (0,0,0), end (10,0,0) and a hit at
		// (4,3,0), this gives 40/100 = 0.4, while a hit at x = -2 clamps to 0.
		percentageAlong = Mathf.Clamp01(Vector3.Dot(hitPoint - start.position, line) / line.sqrMagnitude);
		knob.position = Vector3.Lerp(start.position, end.position, percentageAlong);
		// changed fires only when the clamped value moves, not on every held frame.
		if (percentageAlong != old && changed != null)
		{
			changed(this, old, percentageAlong);
		}
	}
}
