/*
 * Each OnGUI scales the GUI matrix so that targetResolution fills the screen, then draws the tree.
 * For example, an 800x600 target on a 1600x1200 screen gives a scale of 2.
 */
using UnityEngine;

[AddComponentMenu("Melrera/Simple GUI/Root")]
public class SGUIRoot : SGUIParent
{
	public Vector2 targetResolution = Vector2.zero;

	public void OnGUI()
	{
		float xScale = Screen.width / targetResolution.x;
		float yScale = Screen.height / targetResolution.y;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(xScale, yScale, 1.0f));

		DoGUI();
	}
}
