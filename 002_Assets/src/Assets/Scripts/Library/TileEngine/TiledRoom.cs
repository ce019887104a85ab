/*
 * Describes a room's footprint as min and max offsets from the transform on x and z. Its tiles are
 * stored in a flat row-major array. Gizmos draw the footprint's four edges as bars.
 */
using UnityEngine;

[AddComponentMenu("Melrera/Tile Engine/Room")]
public class TiledRoom : MonoBehaviour
{
	public Tile[] tiles;
	public int tilesWide, tilesHigh;
	public LayerMask mask;
	public int wallLayer;
	public GameObject walls;

	public Vector3 minOffset = Vector3.zero;
	public Vector3 maxOffset = Vector3.zero;
	public float tileSize = 5.0f;
	public float wallHeight = 5.0f;
	
	public float Width
	{
		get
		{
			return maxOffset.x - minOffset.x;
		}
	}
	
	public float Hight
	{
		get
		{
			return maxOffset.z - minOffset.z;
		}
	}
	
	public int PotentialTilesWide
	{
		get
		{
			// Partial tiles are dropped, so a width of 23 with tileSize 5 gives 4.
			return Mathf.FloorToInt(Width / tileSize);
		}
	}
	
	public int PotentialTilesHigh
	{
		get
		{
			return Mathf.FloorToInt(Hight / tileSize);
		}
	}
	
	public Tile this[int x, int z]
	{
		get
		{
			// Row-major: with tilesWide 4, tile (1,2) sits at index 1 + 2*4 = 9.
			return tiles[x + z * tilesWide];
		}
		set
		{
			tiles[x + z * tilesWide] = value;
		}
	}
	
	public void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Vector3 a = transform.position + minOffset;
		Vector3 c = transform.position + maxOffset;
		// Bars lie at the min y, along the min-x and max-x edges here and the max-z and min-z
		// edges below.
		Gizmos.DrawCube(new Vector3(a.x, a.y, Mathf.Lerp(a.z, c.z, 0.5f)), new Vector3(1.0f, 1.0f, c.z - a.z));
		Gizmos.DrawCube(new Vector3(c.x, a.y, Mathf.Lerp(a.z, c.z, 0.5f)), new Vector3(1.0f, 1.0f, c.z - a.z));
		Gizmos.DrawCube(new Vector3(Mathf.Lerp(a.x, c.x, 0.5f), a.y, c.z), new Vector3(c.x - a.x, 1.0f, 1.0f));
		Gizmos.DrawCube(new Vector3(Mathf.Lerp(a.x, c.x, 0.5f), a.y, a.z), new Vector3(c.x - a.x, 1.0f, 1.0f));
	}
}
