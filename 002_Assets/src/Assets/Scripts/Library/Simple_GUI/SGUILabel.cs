/*
 * Draws one label, as plain text, a texture or a GUIContent, inside the region the base class
 * computes, with the optional skin and the built-in "label" style when none is named.
 */
using UnityEngine;

[AddComponentMenu("Melrera/Simple GUI/Label")]
public class SGUILabel : SGUIBase
{
	public enum Type
	{
		Text,
		Image,
		Content
	}
	
	public Texture image;
	public GUIContent content;
	public Type type = Type.Text;
	public bool visible = true;
	public string text = string.Empty;
	
	override public void DoGUI()
	{
		BeginDraw();
	
		if (visible)
		{
			if (skin != null)
			{
				GUI.skin = skin;
			}
		
			string s = (string.IsNullOrEmpty(style)) ? "label" : style;
			Rect r = CalculateRegion();
			// Only the field that matches type is read, so the other two may stay unset.
			switch (type)
			{
			case Type.Text:
				GUI.Label(r, text, s);
				break;
			case Type.Image:
				GUI.Label(r, image, s);
				break;
			case Type.Content:
				GUI.Label(r, content, s);
				break;
			}
		}
		
		EndDraw();
	}
	
	public void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		DoGizmo();
	}
}
