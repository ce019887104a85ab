/*
 * A tile node that only draws gizmos. It draws a square at 90% of its room's tileSize, yellow when
 * walkable and red otherwise. When selected, it fills the square and draws blue lines, one unit
 * up, to each neighbour.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Melrera/Tile Engine/Tile")]
public class Tile : MonoBehaviour
{
	public TiledRoom room;
	public bool walkable = true;
	public List<Tile> neighbours = new List<Tile>();
	
	public void OnDrawGizmos()
	{
		// room must be set, since its tileSize sizes every gizmo.
		float width = room.tileSize * 0.9f;
		
		Gizmos.color = (walkable) ? new Color(1.0f, 0.9f, 0.0f) : Color.red;
		Gizmos.DrawWireCube(transform.position, new Vector3(width, 0.1f, width));
		Gizmos.DrawCube(transform.position, new Vector3(width * 0.1f, 0.1f, width * 0.1f));
	}
	
	public void OnDrawGizmosSelected()
	{
		float width = room.tileSize * 0.9f;
	
		Gizmos.color = (walkable) ? new Color(1.0f, 0.9f, 0.0f) : Color.red;
		Gizmos.DrawCube(transform.position, new Vector3(width, 0.1f, width));
		
		Gizmos.color = Color.blue;
		foreach (Tile t in neighbours)
		{
			Gizmos.DrawLine(transform.position + Vector3.up, t.transform.position + Vector3.up);
		}
	}
}
