/*
 * Draws a horizontal or vertical scrollbar and writes the dragged position back into value on each
 * GUI pass, so other code can read value or Percentage.
 */
using UnityEngine;

[AddComponentMenu("Melrera/Simple GUI/Scrollbar")]
public class SGUIScrollbar : SGUIBase
{
	public enum Type
	{
		Horizontal,
		Vertical
	}
	
	public Type type = Type.Horizontal;
	public Mathfx.Range bounds;
	public float value;
	public float size = 1.0f;
	public bool visible = true;
	
	/// <summary>
	/// 0 being the left/top, 1 being the right/bottom.
	/// </summary>
	public float Percentage
	{
		get
		{
			// The upper end is max minus size because the thumb's leading edge stops one thumb
			// length before max.
			return Mathfx.Linstep(value, bounds.min, bounds.max - size);
		}
	}
	
	override public void DoGUI()
	{
		if (visible)
		{
			// Unlike the label, BeginDraw and EndDraw are skipped entirely while the scrollbar is
			// hidden.
			BeginDraw();
			
			switch (type)
			{
			case Type.Horizontal:
				{
					string s = (string.IsNullOrEmpty(style)) ? "horizontalscrollbar" : style;
					value = GUI.HorizontalScrollbar(CalculateRegion(), value, size, bounds.min, bounds.max, s);
				}
				break;
			
			case Type.Vertical:
				{
					string s = (string.IsNullOrEmpty(style)) ? "verticalscrollbar" : style;
					value = GUI.VerticalScrollbar(CalculateRegion(), value, size, bounds.min, bounds.max, s);
				}
				break;
			}
			
			EndDraw();
		}
	}
	
	public void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		DoGizmo();
	}
}
