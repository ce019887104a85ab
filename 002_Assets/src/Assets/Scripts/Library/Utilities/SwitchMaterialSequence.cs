/*
 * Cycles the renderer's material through the list, holding each one for its duration and wrapping
 * around after the last.
 */
using System;
using UnityEngine;

[AddComponentMenu("Melrera/Utilities/Material Sequence")]
[RequireComponent(typeof(Renderer))]
public class SwitchMaterialSequence : MonoBehaviour
{
	[Serializable]
	public class MaterialAndTime
	{
		public float duration;
		public Material materialToSwitchTo;
	}
	
	public MaterialAndTime[] materials;
	private float timer = 0.0f;
	private int current = 0;
	
	public void Update()
	{
		timer += Time.deltaTime;
		
		if (timer >= materials[current].duration)
		{
			// Subtracting keeps the overshoot: a duration of 1 and a timer of 1.2 carry 0.2 toward
			// the next entry.
			timer -= materials[current].duration;
			current = (current + 1) % materials.Length;
		}
		
		renderer.material = materials[current].materialToSwitchTo;
	}
}
