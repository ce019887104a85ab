/*
 * Holds a box around one stretch of the smoothed path and the meshes that box overlaps, and tells
 * a CullHandler when the player car enters or leaves it. CalculateBounds sets the box from the
 * path range. FindMeshes must follow it, because it tests renderers against the stored box. Step
 * is driven by the handler's repeating timer.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[AddComponentMenu("Racer/Track/Cull Region")]
public class CullRegion : MonoBehaviour
{
	public SmoothedPath path;
	public Mathfx.Range range = new Mathfx.Range(0, 0);
	public Vector3 center = Vector3.zero;
	public Vector3 size = Vector3.zero;
	
	public List<MeshRenderer> meshes = new List<MeshRenderer>();
	
	private bool containsPlayer = false;

	/// <summary>
	/// Samples 100 points from range.min up to, but not including, range.max along the path and
	/// grows a box around them. It then pads the box horizontally by a tenth of padding on each
	/// side and replaces its height with minY..maxY. E.g. padding 300 widens each side by 30.
	/// </summary>
	public void CalculateBounds(float minY, float maxY, float padding)
	{
		Melrera.Path.DistanceAlongCache cache = new Melrera.Path.DistanceAlongCache();
		int steps = 100;

		float increment = (range.max - range.min) / steps;

		Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
		for(int i = 0; i < steps; i++)
		{
			Debug.Log(name + " : " + i);
			float position = range.min + i * increment;
			Vector3 closest = path.PositionAtDistanceAlong(position, ref cache);
			
			// Starting the box at the first sample keeps the world origin out of the bounds.
			if(i == 0)
			{
				bounds.center = closest;
			}
			else
			{
				bounds.Encapsulate(closest);
			}
		}
		
		bounds.min = new Vector3(bounds.min.x - padding * 0.1f, minY, bounds.min.z - padding * 0.1f);
		bounds.max = new Vector3(bounds.max.x + padding * 0.1f, maxY, bounds.max.z + padding * 0.1f);
		
		center = bounds.center;
		size = bounds.size;
	}

	public void FindMeshes(MeshRenderer[] meshes)
	{
		this.meshes.Clear();

		Bounds bounds = new Bounds(center, size);
		foreach(MeshRenderer mesh in meshes)
		{
			if(bounds.Intersects(mesh.bounds))
			{
				this.meshes.Add(mesh);
			}
		}
	}

	public void Step(CullHandler handler, GameObject playerCar)
	{
		bool wasContained = containsPlayer;
		
		Bounds bounds = new Bounds(center, size);
		containsPlayer = bounds.Contains(playerCar.transform.position);
		
		// Only transitions change the counts, so each region holds at most one reference per mesh
		// and releases it on exit.
		if(containsPlayer != wasContained)
		{
			foreach(MeshRenderer mesh in meshes)
			{
				if(containsPlayer)
				{
					handler.AddRef(mesh);
				}
				else
				{
					handler.SubRef(mesh);
				}
			}
		}
		
	}
	
	public void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.blue;
		Melrera.Path.DistanceAlongCache cache = new Melrera.Path.DistanceAlongCache();
		Gizmos.DrawCube(path.PositionAtDistanceAlong(range.min, ref cache), Vector3.one * 100);
		Gizmos.DrawCube(path.PositionAtDistanceAlong(range.max, ref cache), Vector3.one * 100);
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(center, size);
	}
}
