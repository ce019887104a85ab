/*
 * Draws a box over the SGUIBase rectangle and then asks each child GameObject to run its DoGUI.
 * The children draw while this group's rotated GUI.matrix and skin are still applied. A hidden
 * group hides all of its children.
 */
using System.Collections.Generic;

using UnityEngine;

using Melrera;

/// <summary>
/// Simple GUI wrapper for a GUI.Box
/// </summary>
[AddComponentMenu("Melrera/Simple GUI/Group")]
public class SGUIGroup : SGUIBase
{
	public string text = string.Empty;
	public Texture image;
	public GUIContent content;
	public Type type = Type.Text;
	public bool visible = true;

	public enum Type { Text, Image, Content };

	public override void DoGUI()
	{
		BeginDraw();
		if (visible)
		{
			if (skin != null)
			{
				GUI.skin = skin;
			}
			GUIStyle s = (string.IsNullOrEmpty(style) ? "box" : style);
			Rect r = CalculateRegion();
			switch (type)
			{
				case Type.Text:
					GUI.Box(r, text, s);
					break;
				case Type.Image:
					GUI.Box(r, image, s);
					break;
				case Type.Content:
					GUI.Box(r, content, s);
					break;
			}
			List<GameObject> objects = new List<GameObject>();
			for (int i = 0, n = transform.GetChildCount(); i < n; ++i)
			{
				objects.Add(transform.GetChild(i).gameObject);
			}
			// Sorting by world z, lowest first, sets the draw order: lower z is drawn earlier and
			// appears underneath. Hierarchy order has no effect.
			objects.Sort((GameObject a, GameObject b) => { return a.transform.position.z.CompareTo(b.transform.position.z); });
			foreach (GameObject go in objects)
			{
				// Children with no DoGUI receiver are skipped without error.
				go.SendMessage("DoGUI", SendMessageOptions.DontRequireReceiver);
			}
		}
		EndDraw();
	}
	public void OnDrawGizmos()
	{
		Gizmos.color = Color.grey;
		DoGizmo();
	}
}
