/*
 * Each SwitchMaterial call moves the renderer to the next material, wrapping after the last, so
 * the first call shows index 1.
 */
using UnityEngine;

[AddComponentMenu("Melrera/Utilities/Material Switcher")]
[RequireComponent(typeof(Renderer))]
public class MaterialSwitcher : MonoBehaviour
{
	public Material[] materials;
	private int current = 0;
	
	public void SwitchMaterial()
	{
		current = (current + 1) % materials.Length;
		renderer.material = materials[current];
	}
}
