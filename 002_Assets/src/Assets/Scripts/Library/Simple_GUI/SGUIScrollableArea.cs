/*
 * Wraps the inherited child drawing in a scroll view. The visible window is size, centred on the
 * transform. The content rect grows until it encloses every active SGUIBase beneath this object.
 */
using UnityEngine;

[AddComponentMenu("Melrera/Simple GUI/Scrollable Area")]
public class SGUIScrollableArea : SGUIParent
{
	public Vector2 size = Vector2.zero;
	private Vector2 scrollPositions = Vector2.zero;
	
	override public void DoGUI()
	{
		BeginDraw();
	
		// Get all the child objects to clamp the positions.
		SGUIBase[] children = GetComponentsInChildren<SGUIBase>(false);
	
		// Calculate the windows size
		Rect view = CalculateRegion();
		
		// Calcualte the scrollable area.
		Rect fill = CalculateRegion();
		
		// Each pass sets fill to the union of itself and one child's region. For example, view
		// (0,0,100,100) and a child at (50,80,60,40) give fill (0,0,110,120). The list also holds
		// this object's own component, whose region equals view.
		foreach (SGUIBase child in children)
		{
			// Calcualte the children's dimensions.
			Rect childBounds = child.CalculateRegion();
		
			float left = Mathf.Min(childBounds.xMin, fill.xMin);
			float right = Mathf.Max(childBounds.xMax, fill.xMax);
			float top = Mathf.Min(childBounds.yMin, fill.yMin);
			float bottom = Mathf.Max(childBounds.yMax, fill.yMax);
			
			fill.x = left;
			fill.y = top;
			fill.width = right - left;
			fill.height = bottom - top;
		}
		
		string s = (string.IsNullOrEmpty(style)) ? "scrollview" : style;
		scrollPositions = GUI.BeginScrollView(view, scrollPositions, fill, false, false, s, s);
		base.DoGUI();
		GUI.EndScrollView();
		
		EndDraw();
	}
	
	public void OnDrawGizmos()
	{
		Gizmos.color = Color.black;
		Vector3 world = ToWorldPosition(transform.position);
		Gizmos.DrawWireCube(world + Vector3.forward, new Vector3(size.x, size.y, 1.0f));
	}
	
	override public Rect CalculateRegion()
	{
		// Position (100,50) with size (40,20) gives Rect(80,40,40,20).
		return new Rect(transform.position.x - (size.x * 0.5f), transform.position.y - (size.y * 0.5f), size.x, size.y);
	}
}
