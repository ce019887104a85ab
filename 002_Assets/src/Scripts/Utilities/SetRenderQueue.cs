using UnityEngine;

using Melrera;

/// <summary>
/// Sets the material's sorting render queue.
/// This can be used to work around transparency sorting issues.
/// </summary>
[RequireComponent(typeof(Renderer))]
[AddComponentMenu("Melrera/Utilities/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{
	public int[] queues;
	public int queue = 3000;

	protected void Start()
	{
		// A null queues skips everything, including queue.
		if (!renderer || !renderer.sharedMaterial || queues == null) { return; }
		// Shared materials affect every renderer using them, and in the editor the change is
		// written to the asset.
		renderer.sharedMaterial.renderQueue = queue;
		// Per-index overrides after queue. Extra entries on either side are ignored.
		for (int i = 0; i < queues.Length && i < renderer.sharedMaterials.Length; ++i)
		{
			renderer.sharedMaterials[i].renderQueue = queues[i];
		}
	}
}
