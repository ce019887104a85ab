/*
 * Keeps the listed track meshes hidden until a cull region holding the player car asks for them.
 * Every half second each region checks the player and adds or removes one reference per mesh, and
 * a mesh renders while its count is above zero. Begin starts the timer and registers the meshes;
 * AddRef and SubRef ignore renderers not registered there.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Racer/Track/Cull Handler")]
public class CullHandler : MonoBehaviour
{
	public MeshRenderer[] cullableMeshes;
	public SmoothedPath path;
	public GameObject playerCar;
	public List<CullRegion> regions = new List<CullRegion>();
	public float padding = 300f;

	public Vector3 center = Vector3.zero;
	public Vector3 size = Vector3.zero;
	
	Dictionary<MeshRenderer, int> references = new Dictionary<MeshRenderer, int>();

	public void Reset()
	{
		path = FindObjectOfType(typeof(SmoothedPath)) as SmoothedPath;
	}

	public void Begin()
	{
		InvokeRepeating("Step", 0, 0.5f);

		foreach(MeshRenderer mesh in cullableMeshes)
		{
			mesh.enabled = false;
			
			// Dictionary.Add throws if the same renderer appears twice in cullableMeshes.
			references.Add(mesh, 0);
		}
	}
	
	public void AddRef(MeshRenderer mesh)
	{
		if(references.ContainsKey(mesh))
		{
			references[mesh]++;
			
			if(!mesh.enabled)
			{
				mesh.enabled = true;
			}
		}
	}
	
	public void SubRef(MeshRenderer mesh)
	{
		if(references.ContainsKey(mesh))
		{
			// Clamped at zero, so extra SubRef calls cannot leave a negative count.
			int value = Mathf.Max(0, references[mesh] - 1);
			references[mesh] = value;
			
			if(value == 0 && mesh.enabled)
			{
				mesh.enabled = false;
			}
		}
	}
	
	public void Step()
	{
		if(playerCar == null) return;

		foreach(CullRegion region in regions)
		{
			region.Step(this, playerCar);
		}
	}

	public void OnDrawGizmos()
	{
		Gizmos.color = new Color(0.75f, 0.75f, 1.00f, 1.0f);
		Gizmos.DrawWireCube(center, size);
	}

}
