/*
 * Draws a texture into the computed region with the chosen scale mode. By default the aspect ratio
 * comes from the texture's own pixel size.
 */
using UnityEngine;

[AddComponentMenu("Melrera/Simple GUI/Texture")]
public class SGUITexture : SGUIBase
{
	public Texture texture;
	public bool alphaBlend = false;
	public bool visible = true;
	public ScaleMode scaleMode = ScaleMode.ScaleAndCrop;
	public float aspect = 1.0f;
	public bool autoCalculateAspect = true;
	
	override public void DoGUI()
	{
		if (visible)
		{
			Rect r = CalculateRegion();
			if (autoCalculateAspect)
			{
				// A 256x128 texture gives an aspect of 2.
				aspect = (float)texture.width / texture.height;
			}
			GUI.DrawTexture(r, texture, scaleMode, alphaBlend, aspect);
		}
	}
	
	public void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		DoGizmo();
	}
}
