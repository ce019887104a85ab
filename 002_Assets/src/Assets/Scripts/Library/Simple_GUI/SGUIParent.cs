/*
 * Draws its direct child GameObjects in order of their z position, lowest first, by sending each a
 * DoGUI message. When visible is false, no descendant is drawn.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Melrera/Simple GUI/Parent")]
public class SGUIParent : SGUIBase
{
	public bool visible = true;
	
	override public void DoGUI()
	{
		BeginDraw();
	
		if (visible)
		{
			if (skin != null)
			{
				GUI.skin = skin;
			}
		
			List<GameObject> children = new List<GameObject>();
			int count = transform.GetChildCount();
			for (int childIndex = 0; childIndex < count; childIndex++)
			{
				children.Add(transform.GetChild(childIndex).gameObject);
			}
			
			// Later GUI calls draw on top, so a child at z 1 draws over a child at z 0.
			children.Sort(delegate(GameObject a, GameObject b)
			{
				return a.transform.position.z.CompareTo(b.transform.position.z);
			});
			
			foreach (GameObject child in children)
			{
				// Children with no DoGUI receiver are passed over instead of raising an error.
				child.SendMessage("DoGUI", SendMessageOptions.DontRequireReceiver);
			}
		}
		
		EndDraw();
	}
}
