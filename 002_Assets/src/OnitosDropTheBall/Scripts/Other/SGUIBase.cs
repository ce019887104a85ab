/*
 * Positions an immediate-mode GUI rectangle from the component's transform: position gives its
 * centre in GUI pixels and localScale its width and height. Subclasses implement DoGUI and wrap
 * their drawing in BeginDraw and EndDraw, which apply the transform's local rotation to GUI.matrix
 * and then restore it.
 */
using UnityEngine;

using Melrera;

/// <summary>
/// Simple GUI Base
/// This is a base class for wrappers around unity's GUI classes.
/// </summary>
public abstract class SGUIBase : MonoBehaviour
{
	public GUISkin skin = null;
	public string style = string.Empty;

	Matrix4x4 previousMatrix = Matrix4x4.identity;

	public virtual Rect CalculateRegion()
	{
		// Example: position (100,50) and scale (40,20) give Rect(80,40,40,20).
		return new Rect(
			transform.position.x - (transform.localScale.x * 0.5f),
			transform.position.y - (transform.localScale.y * 0.5f),
			transform.localScale.x,
			transform.localScale.y);
	}
	public Vector3 ToWorldPosition(Vector3 screenSpacePosition)
	{
		Vector3 camPos = screenSpacePosition;
		camPos.z = 0.5f;
		// GUI y grows downward but screen y grows upward, so y is flipped before converting.
		camPos.y = Camera.mainCamera.GetScreenHeight()-camPos.y;
		return Camera.mainCamera.ScreenToWorldPoint(camPos);
	}
	public abstract void DoGUI();
	public void DoGizmo()
	{
		Vector3 o = ToWorldPosition(transform.position);
		Vector3 s = transform.localScale;
		Gizmos.DrawCube(o + Vector3.forward, s);
	}
	protected void BeginDraw()
	{
		// Only one matrix is saved, so each BeginDraw must be matched by EndDraw before the next
		// BeginDraw on this component.
		previousMatrix = GUI.matrix;
		Matrix4x4 offset = Matrix4x4.TRS(Vector3.zero, transform.localRotation, Vector3.one);
		GUI.matrix = offset * previousMatrix;
	}
	protected void EndDraw()
	{
		GUI.matrix = previousMatrix;
	}
}
